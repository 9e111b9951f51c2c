/*
 * One slot symbol cell: StuffType sets its sprite and count label, and the static GetRandomStuff
 * draws a symbol from one of the three slot tables in CasinoGameLogic. CasinoWindow highlights
 * winning cells with the scale tween and dims losing ones by halving alpha, while StopTween undoes
 * both.
 */
using UnityEngine;

public class CasinoStuff : MonoBehaviour {
    public UISprite sprite;
    public UILabel count;
    private UITweener _tweenScale;
    private UITweener _tweenAlpha;

    public enum STUFF_TYPE : int {
        COIN_0,
        COIN_100,
        COIN_200,
        COIN_500,
        COIN_1000,
        RUBY_1,
        RUBY_5,
        NAIL_1,
        NOTHING
    }

    private string _rubySpriteName = "casino_item_08";
    private string _coinSpriteName = "casino_item_06";
    private string _coinsSpriteName = "casino_item_07";
    private string _nailSpriteName = "casino_item_04";

    private STUFF_TYPE _stuffType;

    /// <summary>
    /// Both tweens start disabled so a cell stays still until StartTween; cells without them are
    /// allowed here, but StartTween and StopTween need a TweenScale.
    /// </summary>
    void Awake () {
        _tweenScale = GetComponent<TweenScale>();
        _tweenAlpha = GetComponent<TweenAlpha>();
        if (_tweenScale != null)
        {
            _tweenScale.enabled = false;
        }

        if (_tweenAlpha != null)
        {
            _tweenAlpha.enabled = false;
        }
    }

    public void StopTween()
    {
        // Only a running scale tween is reset, toggled and disabled; alpha returns to 1 either
        // way, undoing StartLooseTween.
        if (_tweenScale.enabled)
        {
            _tweenScale.Reset();
            _tweenScale.Toggle();
            _tweenScale.enabled = false;
        }
        sprite.alpha = 1.0f;
        count.alpha = 1.0f;
    }

    public void StartTween()
    {
        _tweenScale.Toggle();
    }

    /// <summary>
    /// Losing cells are dimmed to half alpha rather than animated.
    /// </summary>
    public void StartLooseTween()
    {
        sprite.alpha = 0.5f;
        count.alpha = 0.5f;
    }

    public STUFF_TYPE StuffType
    {
        get
        {
            return _stuffType;
        }

        set
        {
            _stuffType = value;
            // Re-enabled on every set because only the NOTHING branch hides the sprite.
            sprite.enabled = true;
            switch (value)
            {
                case STUFF_TYPE.COIN_0:
                    count.text = "0";
                    sprite.spriteName = _coinSpriteName;
                    break;
                case STUFF_TYPE.COIN_100:
                    count.text = "100";
                    sprite.spriteName = _coinSpriteName;
                    break;
                case STUFF_TYPE.COIN_200:
                    count.text = "200";
                    sprite.spriteName = _coinSpriteName;
                    break;
                case STUFF_TYPE.COIN_500:
                    count.text = "500";
                    sprite.spriteName = _coinSpriteName;
                    break;
                // COIN_1000 uses a different sprite from the smaller coin amounts, while RUBY_1
                // and NAIL_1 share the label 1 and differ only by sprite.
                case STUFF_TYPE.COIN_1000:
                    count.text = "1000";
                    sprite.spriteName = _coinsSpriteName;
                    break;
                case STUFF_TYPE.RUBY_1:
                    count.text = "1";
                    sprite.spriteName = _rubySpriteName;
                    break;
                case STUFF_TYPE.RUBY_5:
                    count.text = "5";
                    sprite.spriteName = _rubySpriteName;
                    break;
                case STUFF_TYPE.NAIL_1:
                    count.text = "1";
                    sprite.spriteName = _nailSpriteName;
                    break;
                // NOTHING, and any other value, clears the label and hides the sprite.
                default:
                    count.text = string.Empty;
                    sprite.spriteName = _coinSpriteName;
                    sprite.enabled = false;
                    break;
            }
        }
    }

    public static STUFF_TYPE GetRandomStuff(int slotsIndex)
    {
        // A float from Random.Range is truncated to an index, so 2.7 becomes 2; slot indexes other
        // than 1 to 3 return NOTHING without using it.
        int index = (int)Random.Range(0f, CasinoGameLogic.MAX_SLOTS_NUM);

        switch (slotsIndex)
        {
            case 1:
                return CasinoGameLogic.SlotsStuff_1[index];
            case 2:
                return CasinoGameLogic.SlotsStuff_2[index];
            case 3:
                return CasinoGameLogic.SlotsStuff_3[index];         
            default:
                return STUFF_TYPE.NOTHING;
        }
    }
    
    void Start()
    {
        
    }

    void Update()
    {
    }
}
