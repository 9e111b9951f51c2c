/*
 * Animates an array of lamps in one of three modes set through AnimationType: off, alternating
 * halves every 0.5 s, or all lamps blinking together every 0.25 s. FixedUpdate compares Time.time
 * with the last toggle time and flips a shared on/off state, which both switch methods record
 * along with the time.
 */
using UnityEngine;

public class CasinoLampsController : MonoBehaviour {
    public CasinoLamp[] lamps;

    private float lastTimeFlicker;
    private bool _isAnimate = false;
    private float _FLICKER_TIME_NORM = 0.5f;
    private float _FLICKER_TIME_FAST = 0.25f;
    /// <summary>
    /// Both modes share this state, so changing AnimationType continues the alternation from its
    /// current value.
    /// </summary>
    private bool _lastLampState;

    private FlickeringType _animationType;

    /// <summary>
    /// Setting NONE only stops further toggles, and the lamps keep whatever state they last had.
    /// </summary>
    void FixedUpdate() {
        if (_animationType != FlickeringType.NONE)
        {
            if (_animationType == FlickeringType.HALF_NORMAL)
            {
                if (Time.time - lastTimeFlicker > _FLICKER_TIME_NORM)
                {
                    SwitchHalfLamps(!_lastLampState);
                }
            }
            else if (_animationType == FlickeringType.FULL_FAST)
            {
                if (Time.time - lastTimeFlicker > _FLICKER_TIME_FAST)
                {
                    SwitchAllLamps(!_lastLampState);
                }
            }
        }
    }

    public FlickeringType AnimationType
    {
        get { return _animationType; }
        set { _animationType = value; }
    }

    private void SwitchAllLamps(bool b)
    {
        _lastLampState = b;        
        lastTimeFlicker = Time.time;

        foreach(CasinoLamp lmp in lamps) {
            lmp.enabled = b;
        }
    }

    private void SwitchHalfLamps(bool b)
    {
        _lastLampState = b;
        lastTimeFlicker = Time.time;

        for (int i = 0; i < lamps.Length; i++)
        {
            // Even indices follow b and odd ones get the opposite, so with four lamps and b true,
            // lamps 0 and 2 light while 1 and 3 go dark.
            if (i % 2 == 0)
            {
                lamps[i].enabled = b;
            }
            else
            {
                lamps[i].enabled = !b;
            }

        }
    }

    public enum FlickeringType : int
    {
        NONE,
        HALF_NORMAL,
        FULL_FAST
    }
}
