/*
 * Runs the slot machine window as a singleton that StartSpin moves from READY to SPIN. Update then
 * scrolls three reels, each a real and a fake CasinoSlotController strip chasing each other
 * downward, started 0.3 s apart and looping SPIN_COUNT times. When the third reel finishes,
 * StopSpin returns to READY, consumes a free spin and calls CheckWin, which scores line_1 to
 * line_3 through CasinoGameLogic and shows the result in the last-win cells, line highlights,
 * lamps and sounds. The visible property opens and closes the window, disabling global Control
 * while it is open.
 */
using UnityEngine;

public class CasinoWindow : MonoBehaviour {
    public static CasinoWindow instance;
    public CasinoSpinButton spinButton;
    public UILabel playTableBtn;
    public UILabel lastWin;
    public UILabel windowName;
    public UILabel windowText; 
    public CasinoStuff[] line_1;
    public CasinoStuff[] line_2;
    public CasinoStuff[] line_3;
    public CasinoStuff lastWinStuff_1;
    public CasinoStuff lastWinStuff_2;
    public CasinoStuff lastWinStuff_3;
    public float spinAnimationLength;
    public CasinoLampsController lamps;
    public GameObject motivationContainer;
    public GameObject lastWinContainer;
    public GameObject dropContainer;

    public CasinoSlotController slot_1;
    public CasinoSlotController slot_1_fake;
    public CasinoSlotController slot_2;
    public CasinoSlotController slot_2_fake;
    public CasinoSlotController slot_3;
    public CasinoSlotController slot_3_fake;


    /// <summary>
    /// Static, so every instance shares it; Awake and OnHide set it back to READY.
    /// </summary>
    private static CASINO_STATE _casinoState = CASINO_STATE.READY;
    /// <summary>
    /// Applied through AddToPosition, so strips move down 1500 units per second.
    /// </summary>
    private Vector3 SPIN_SPEED = new Vector3(0, -1500, 0);
    /// <summary>
    /// Real strips rest at START_POINT and fake strips at UP_POINT; a strip passing ZERO_POINT on
    /// the way down wraps back up.
    /// </summary>
    private const float START_POINT = 383.1875f;    
    private const float ZERO_POINT = -361.309f;
    private const float UP_POINT = 1127.684f;
    private const int SPIN_COUNT = 3;
    private float _animationStartTime = 0;
    private float _lastSwichDelay = 0;
    private float _swichDelay = 0.3f;
    private bool isFreeSpin = false;
    private int _currentSpinCount_1;
    private int _currentSpinCount_2;
    private int _currentSpinCount_3;
    private UITweener[] _dropTweens;

    public AudioClip buttonSound;
    public AudioClip winSound;
    public AudioClip looseSound;

    public void Awake()
    {
        _dropTweens = dropContainer.GetComponentsInChildren<UITweener>();
        DisableDropTweens();
        instance = this;
        _casinoState = CASINO_STATE.READY;
    }

    private void ShowDrop()
    {
        dropContainer.SetActive(true);
        foreach (UITweener tween in _dropTweens)
        {
            tween.Reset();
            tween.Play(true);
        }
    }

    private void DisableDropTweens()
    {
        foreach (UITweener tween in _dropTweens)
        {
            dropContainer.SetActive(false);
            tween.enabled = false;
        }
    }

    /// <summary>
    /// Turns the scale highlight on or off for every cell of a line; false also restores full alpha
    /// through StopTween.
    /// </summary>
    public void SelectWiningLine(CasinoStuff[] line, bool enable)
    {
        for (int i = 0; i < line.Length; i++)
        {
            if (enable)
            {
                line[i].StartTween();
            }
            else
            {
                line[i].StopTween();
            }
        }
    }

    /// <summary>
    /// Dims every cell of a line to half alpha, or with false restores it through StopTween.
    /// </summary>
    public void SelectLooseLine(CasinoStuff[] line, bool enable)
    {
        for (int i = 0; i < line.Length; i++)
        {
            if (enable)
            {
                line[i].StartLooseTween();
            }
            else
            {
                line[i].StopTween();
            }
        }
    }

    /// <summary>
    /// Clearing through SelectWiningLine also undoes dimming from SelectLooseLine, since both end
    /// in StopTween; then every strip returns to its resting height.
    /// </summary>
    private void StopAllTweens()
    {
        SelectWiningLine(line_1, false);
        SelectWiningLine(line_2, false);
        SelectWiningLine(line_3, false);
        slot_1.SetPositionY(START_POINT);
        slot_1_fake.SetPositionY(UP_POINT);
        slot_2.SetPositionY(START_POINT);
        slot_2_fake.SetPositionY(UP_POINT);
        slot_3.SetPositionY(START_POINT);
        slot_3_fake.SetPositionY(UP_POINT);
    }

    public void StartSpin()
    {
        if (_casinoState != CASINO_STATE.READY)
            return;

        // Lamps switch to alternating flicker even when MakeSpin below refuses the spin.
        lamps.AnimationType = CasinoLampsController.FlickeringType.HALF_NORMAL;
        StopAllTweens();
        this._currentSpinCount_1 = 0;
        this._currentSpinCount_2 = 0;
        this._currentSpinCount_3 = 0;

        // Only when CasinoGameLogic.MakeSpin returns true does the machine enter SPIN and record
        // the start time that Update uses to stagger the reels.
        if(CasinoGameLogic.MakeSpin(isFreeSpin))  {
	        this.audio.Play();
            SoundControl.instance.PlaySound(buttonSound);
            _casinoState = CASINO_STATE.SPIN;
            _animationStartTime = Time.time;

            // The drop animation plays only for paid spins.
            if (!isFreeSpin)
            {
                ShowDrop();
            }
        }

    }

    private void SpinAnimationSimple()
    {
        UpdateLine(line_1);
        UpdateLine(line_2);
        UpdateLine(line_3);
    }

    /// <summary>
    /// Column i draws from the table of slot i + 1, so columns past the third get NOTHING.
    /// </summary>
    private void UpdateLine(CasinoStuff[] line)
    {
        for (int i = 0; i < line.Length; i++)
        {
            line[i].StuffType = CasinoStuff.GetRandomStuff(i + 1);
        }
    }


    private void ClearLastwinStuff()
    {
        lastWinStuff_1.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
        lastWinStuff_2.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
        lastWinStuff_3.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
    }

    /// <summary>
    /// Fake strips get random symbols, and each column of the three lines copies one symbol drawn
    /// from slot 1's table, so line_2 and line_3 must be at least as long as line_1.
    /// </summary>
    private void FillLinesOnStart()
    {
        slot_1_fake.UpdateSlot();
        slot_2_fake.UpdateSlot();
        slot_3_fake.UpdateSlot();

        for (int i = 0; i < line_1.Length; i++)
        {
            line_1[i].StuffType = CasinoStuff.GetRandomStuff(1);
            line_2[i].StuffType = line_1[i].StuffType;
            line_3[i].StuffType = line_1[i].StuffType;
        }
    }

    private void CheckWin()
    {
        CasinoStuff.STUFF_TYPE prize_1 = CasinoGameLogic.CheckStuffLine(line_1);
        CasinoStuff.STUFF_TYPE prize_2 = CasinoGameLogic.CheckStuffLine(line_2);
        CasinoStuff.STUFF_TYPE prize_3 = CasinoGameLogic.CheckStuffLine(line_3);
        ShowLastWin(prize_1, prize_2, prize_3);
    }

    private void ShowLastWin(
        CasinoStuff.STUFF_TYPE prize_1,
        CasinoStuff.STUFF_TYPE prize_2,
        CasinoStuff.STUFF_TYPE prize_3)
    {
        // An array initializer with an explicit size needs LINE_COUNT to be a constant equal to 3.
        CasinoStuff.STUFF_TYPE[] prize = new CasinoStuff.STUFF_TYPE[CasinoGameLogic.LINE_COUNT] {prize_1, prize_2, prize_3};
        // Counts winning lines and picks the next last-win cell, so prizes are packed left:
        // NOTHING, COIN_500, RUBY_5 fills cell 1 with COIN_500 and cell 2 with RUBY_5.
        int index = 0;
        motivationContainer.SetActive(false);
        for (int i = 0; i < prize.Length; i++)
        {
            bool isWin = prize[i] != CasinoStuff.STUFF_TYPE.NOTHING;

            if (isWin)
            {
                switch (index)
                {
                    case 0:
                        lastWinStuff_1.StuffType = prize[i];
                        break;
                    case 1:
                        lastWinStuff_2.StuffType = prize[i];
                        break;
                    case 2:
                        lastWinStuff_3.StuffType = prize[i];
                        break;
                }

                switch (i)
                {
                    case 0:
			SelectWiningLine(line_1, isWin);
                        break;
                    case 1:
			SelectWiningLine(line_2, isWin);
                        break;
                    case 2:
			SelectWiningLine(line_3, isWin);
                        break;
                }
                index++;
            }
            else
            {
                // A losing line is dimmed only when some other line won; with no win at all, no
                // line is dimmed.
                if (prize_1 != CasinoStuff.STUFF_TYPE.NOTHING || prize_2 != CasinoStuff.STUFF_TYPE.NOTHING || prize_3 != CasinoStuff.STUFF_TYPE.NOTHING)
                {
                    switch (i)
                    {
                        case 0:
                            SelectLooseLine(line_1, true);
                            break;
                        case 1:
                            SelectLooseLine(line_2, true);
                            break;
                        case 2:
                            SelectLooseLine(line_3, true);
                            break;
                    }
                }
            }

        }

        // With no winning line, an animated zero-coin cell is shown and looseCount rises;
        // SpinAnimationRotatation forces a win once it reaches MAX_LOOSE_COUNT.
        if (index == 0)
        {
            lastWinStuff_1.StuffType = CasinoStuff.STUFF_TYPE.COIN_0;
            lastWinStuff_2.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
            lastWinStuff_3.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
            lastWinStuff_1.StartTween();
            CasinoGameLogic.looseCount++;
            SoundControl.instance.PlaySound(looseSound);
        }
        else
        {
            CasinoGameLogic.looseCount = 0;
            // Cells after the last prize are cleared; index is at least 1 here, so case 0 is never
            // reached.
            for (int i = index; i < prize.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        lastWinStuff_2.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
                        break;
                    case 2:
                        lastWinStuff_3.StuffType = CasinoStuff.STUFF_TYPE.NOTHING;
                        break;
                }
            }
            WinTween();
        }


    }

    private void WinTween()
    {
        SoundControl.instance.PlaySound(winSound);
        lastWinStuff_2.StartTween();
        lastWinStuff_1.StartTween();
        lastWinStuff_3.StartTween();
        lamps.AnimationType = CasinoLampsController.FlickeringType.FULL_FAST;
    }

    private void UpdateCost(bool isFreeSpin)
    {
        this.spinButton.IsFreeButton = isFreeSpin;
    }

    public bool visible
    {
        get
        {
            return this.gameObject.activeSelf;
        }
        set
        {
            ShowHideTweener showHideTweener = GetComponent<ShowHideTweener>();

            // Opening disables Control and activates the window before Prepare fills its labels,
            // then plays the show tween if that component exists.
            if (value)
            {
                Control.Disable();
                this.gameObject.SetActive(true);
                Prepare();

                if (showHideTweener)
                    showHideTweener.Show();
            }
            else
            {
                // Without a ShowHideTweener the window closes at once through OnHide.
                if (showHideTweener)
                {
                    showHideTweener.Hide();
                }
                else
                {
                    OnHide();
                }
            }
        }
    }

    private void Prepare()
    {
        ClearLastwinStuff();
        // The free-spin flag is read from EntityCasino on every opening so the button shows the
        // right price.
        isFreeSpin = EntityCasino.IsFreeGame;
        UpdateCost(isFreeSpin);
        playTableBtn.text = Language.GetValue("PLAY_TABLE", string.Empty, string.Empty);
        lastWin.text = Language.GetValue("LAST_WIN", string.Empty, string.Empty);
        windowName.text = Language.GetValue("CASINO_NAME", string.Empty, string.Empty);
        windowText.text = Language.GetValue("CASINO_TEXT", string.Empty, string.Empty);
        motivationContainer.SetActive(true);
        motivationContainer.GetComponent<UILabel>().text = Language.GetValue("CASINO_MOTIVATION", string.Empty, string.Empty);

    }

    private void OnShow()
    {
        lamps.AnimationType = CasinoLampsController.FlickeringType.HALF_NORMAL;
    }

    private void OnHide()
    {
        this.audio.Stop();
        // Closing clears the first-game flag and shows EntityCasino only if at least one spin
        // happened this session.
        if (CasinoGameLogic.SpinsInSession > 0)
        {
            EntityCasino.IsFirstGame = false;
            EntityCasino.instance.Show();
        }
        // Closing mid-spin resets the state and counters so the next opening starts READY with
        // strips at rest.
        _casinoState = CASINO_STATE.READY;
        this._currentSpinCount_1 = 0;
        this._currentSpinCount_2 = 0;
        this._currentSpinCount_3 = 0;
        StopAllTweens();
        lamps.AnimationType = CasinoLampsController.FlickeringType.NONE;
        this.gameObject.SetActive(false);
        Control.Enable();
    }

    void Start()
    {
        FillLinesOnStart();
    }

    private void StopSpin()
    {
        this.audio.Stop();
        _casinoState = CASINO_STATE.READY;
        this._currentSpinCount_1 = 0;
        this._currentSpinCount_2 = 0;
        this._currentSpinCount_3 = 0;
        // A finished free spin clears the free-game flag so the next spin costs SPIN_PRICE.
        if (isFreeSpin)
        {
            EntityCasino.IsFreeGame = false;
        }

        // After more than six spins in the session, the first-game scripting in
        // SpinAnimationRotatation stops applying.
        if (CasinoGameLogic.SpinsInSession > 6)
        {
            EntityCasino.IsFirstGame = false;
        }

        isFreeSpin = EntityCasino.IsFreeGame;
        UpdateCost(isFreeSpin);
        CheckWin();
    }

    private void SpinAnimationRotatation(
        CasinoSlotController slotReal,
        CasinoSlotController slotFake,
        ref int currentSpinCount,
        bool forceLoose)
    {

        // Each call moves the real strip by one frame's step, and the fake strip stays 744.49646
        // units above or below it, on whichever side it already is.
        if (currentSpinCount < SPIN_COUNT)
        {
            slotReal.AddToPosition(SPIN_SPEED);
            if (slotFake.GetPositionY() > slotReal.GetPositionY())
            {
                slotFake.SetPositionY(slotReal.GetPositionY() + 744.49646f);
            }
            else
            {
                slotFake.SetPositionY(slotReal.GetPositionY() - 744.49646f);
            }

            // When the real strip passes ZERO_POINT it is refilled and wrapped to UP_POINT, and
            // scripted outcomes then overwrite its symbols.
            if (slotReal.GetPositionY() <= ZERO_POINT)
            {
                slotReal.UpdateSlot();
                slotReal.SetPositionY(UP_POINT);
                if (EntityCasino.IsFirstGame)
                {
                    // In a first game, spins up to START_WINNING_COUNT plant COIN_500 on the row
                    // from GetRandomLineIndex, and later spins up to START_LOOSE_COUNT force a
                    // loss on reels called with forceLoose true, which Update does only for reel
                    // 2.
                    if (CasinoGameLogic.SpinsInSession <= CasinoGameLogic.START_WINNING_COUNT)
                    {
                        slotReal.SetSlotWin(CasinoGameLogic.GetRandomLineIndex());
                    }
                    else if (CasinoGameLogic.SpinsInSession <= CasinoGameLogic.START_LOOSE_COUNT && forceLoose)
                    {
                        // Reel 2 is built against slot_1.elements so none of its rows repeats reel
                        // 1's COIN_500.
                        slotReal.SetSlotLoose(slot_1.elements);
                    }
                }
                else
                {
                    // Outside the first game, a win is planted once looseCount reaches
                    // MAX_LOOSE_COUNT.
                    if (CasinoGameLogic.looseCount >= CasinoGameLogic.MAX_LOOSE_COUNT)
                    {
                        slotReal.SetSlotWin(CasinoGameLogic.GetRandomLineIndex());
                    }
                }
            }

            // The fake strip passing ZERO_POINT ends one loop: both strips return to rest, the
            // fake is refilled and the loop count rises.
            if (slotFake.GetPositionY() <= ZERO_POINT)
            {
                slotReal.SetPositionY(START_POINT);
                slotFake.SetPositionY(UP_POINT);
                slotFake.UpdateSlot();
                currentSpinCount++;
            }
        }

    }


    void Update()
    {
        if (_casinoState == CASINO_STATE.SPIN)
        {
            // The spin ends only on reel 3's count; reels 1 and 2 stop advancing on their own once
            // their counts reach SPIN_COUNT.
            if (_currentSpinCount_3 < SPIN_COUNT)
            {

                // Reel 1 moves from the first frame, reel 2 after 0.3 s and reel 3 after 0.6 s
                // with the default _swichDelay.
                SpinAnimationRotatation(slot_1, slot_1_fake, ref _currentSpinCount_1, false);

                if (Time.time >= _animationStartTime + _swichDelay)
                {
                    SpinAnimationRotatation(slot_2, slot_2_fake, ref _currentSpinCount_2, true);
                }

                if (Time.time >= _animationStartTime + (_swichDelay * 2))
                {
                    SpinAnimationRotatation(slot_3, slot_3_fake, ref _currentSpinCount_3, false);
                }
            }
            else
            {
                CasinoGameLogic.UpdateRandomLineIndex();
                StopSpin();
            }

        }
    }
}
