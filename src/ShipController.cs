/*
 * Moves a ship sprite through a four-state cycle: it enters at x 6.4, slows into the stop point at
 * -7.3, and later sails off until it passes -24, where it is hidden. SetShipState applies each
 * transition's side effects. Update drives ARRIVING and DEPARTURE through MoveShip and switches
 * state once a threshold is crossed. The wharf entity is told when the ship stops.
 */
using UnityEngine;

public class ShipController : MonoBehaviour {

    public enum ShipState
    {
        AWAY,
        ARRIVING,
        STOP,
        DEPARTURE,
    };

    private static ShipController instance = null;

    public static ShipController Instance
    {
		get { return instance; } 
	}

    private ShipState shipState;

    /// <summary>
    /// Negative, so every move goes toward lower x; arrival and departure both travel leftward.
    /// </summary>
    private const float SHIP_MAX_SPEED = -1.0f;
	private const float SHIP_STAY_POS_X = -7.3f;
	private const float SHIP_IN_POS_X =  6.4f;
	private const float SHIP_OUT_POS_X = -24.0f;
    private const float SHIP_ACC_DISTANCE = 3.0f;
    private const float SHIP_MIN_ACC = 0.2f;
	
    private StatePlayer animationPlayer;
    private SpriteSheetMovieClipBehaviour sprite;

    public GameObject shipSprite;
    public PercentView swimAnimation;

    private float shipSpeed = SHIP_MAX_SPEED;
    private float speedMultiplier = 1.0f;

    void Awake()
    {
        // Only the first controller to wake becomes the instance; later ones still run but are not
        // reachable through it.
        if (instance == null) {
            instance = this;
        }

        // Takes the first sprite clip among the children, inactive ones included.
        sprite = gameObject.GetComponentsInChildren<SpriteSheetMovieClipBehaviour>(true)[0];
    }

    public ShipState GetShipState()
    {
        return shipState;
    }

	public void SetShipState(ShipState state) {

        switch (state)
        {
            case ShipState.AWAY:
                PlaySpriteAnimation(false);
                shipState = ShipState.AWAY;
                shipSprite.SetActive(false);
                break;
            case ShipState.ARRIVING:
                PlaySpriteAnimation(true);
                shipState = ShipState.ARRIVING;
                shipSprite.SetActive(true);
                // Arrival always restarts from the entry point at x 6.4.
                transform.localPosition = new Vector3(SHIP_IN_POS_X, transform.position.y, transform.position.z);
                break;
            case ShipState.STOP:
                PlaySpriteAnimation(false);
                shipSprite.SetActive(true);
                shipState = ShipState.STOP;
                // Snapping to the exact stop position removes any overshoot from the last frame's
                // move.
                transform.localPosition = new Vector3(SHIP_STAY_POS_X, transform.position.y, transform.position.z);
                EntityWharf.instance.OnShipStop();
                break;
            // Nothing is repositioned here, so departure begins from wherever the ship currently
            // is, normally the stop point.
            case ShipState.DEPARTURE:
                PlaySpriteAnimation(true);
                shipSprite.SetActive(true);
                shipState = ShipState.DEPARTURE;
                break;
        }
    }

    private void PlaySpriteAnimation(bool play)
    {
        if (sprite == null)
        {
            return;
        }

        if (play)
        {
            sprite.gotoAndStopFrame = 2;
            sprite.playing = true;
        }
        else
        {
            sprite.gotoAndStopFrame = 0;
            sprite.playing = false;
        }

        sprite.Awake();
    }

    private void MoveShip()
    {
        // Within 3 units of the stop point on either side, speed scales with distance, clamped to
        // 0.2..1. For example, x -5.8 gives 1.5 / 3 = 0.5. At x -7.2 the ratio is 0.033, which is
        // raised to 0.2, so departure also starts slowly and then speeds up.
        float difPosition = transform.localPosition.x - SHIP_STAY_POS_X;

        if ((difPosition >= -SHIP_ACC_DISTANCE 
            && transform.localPosition.x <= SHIP_STAY_POS_X) 
            || (difPosition <= SHIP_ACC_DISTANCE
            && transform.localPosition.x >= SHIP_STAY_POS_X))
        {
            EntityWharf.instance.showArrivalNotification = true;

            if (difPosition < 0)
            {
                difPosition = -difPosition;
            }

            speedMultiplier = difPosition / SHIP_ACC_DISTANCE;

            if (speedMultiplier < SHIP_MIN_ACC)
            {
                speedMultiplier = SHIP_MIN_ACC;
            }

            if (speedMultiplier > 1.0f)
            {
                speedMultiplier = 1.0f;
            }
        } else
        {
            speedMultiplier = 1.0f;
        }

        transform.Translate(speedMultiplier * shipSpeed * Time.deltaTime, 0, 0);
    }

	void Update () {
		
        if (shipState == ShipState.ARRIVING)
        {
            MoveShip();

            if (transform.localPosition.x <= SHIP_STAY_POS_X)
            {
                SetShipState(ShipState.STOP);
                // The audio shortcut plays this object's AudioSource once the ship has docked.
                audio.Play();
            }
        } else if (shipState == ShipState.DEPARTURE)
        {
            MoveShip();

            if (transform.localPosition.x <= SHIP_OUT_POS_X)
            {
                SetShipState(ShipState.AWAY);
            }
        }
	}
}
