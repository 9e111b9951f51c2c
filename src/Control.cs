/*
 * Turns mouse and touch input into farm actions: a short click picks the object under the cursor
 * and opens its menu or window, a drag past a pixel threshold pans the isometric camera, and a
 * long hold picks the object for moving. Update drives this each frame, with mouseButtonDown,
 * movement, exMousePosition and fWaitForMove as shared gesture state that ChangeCurrentTarget,
 * leaveMenu and Enable also reset. GetCurrentTarget raycasts under the cursor and sends the hit on
 * by component and entity type, and showItemMenu then picks the menu for currentTargetEntity.
 * closeAllInterfaces issues a close call for each window anyWindowOpened checks and ends with
 * Enable, which recomputes enableControl from what is still open.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class Control : MonoBehaviour
{
    /// <summary>
    /// Length of the second hold phase; the rotate bar's progress divides the time past
    /// whaitWhaitForMove by this, so it runs from 0 to 1.
    /// </summary>
    private const float waitForMove = 0.6f;
    /// <summary>
    /// Hold time after which DragRotateBar appears. Because the timer starts at 0.1, that takes 0.2
    /// s of holding.
    /// </summary>
    private const float whaitWhaitForMove = 0.3f;
    /// <summary>
    /// Equals whaitWhaitForMove plus waitForMove (0.3 + 0.6 in float arithmetic). Once fWaitForMove
    /// passes it, the hold selects the object for moving, which is 0.8 s after the press.
    /// </summary>
    private const float sumWhait = 0.90000004f;
    /// <summary>
    /// Tried first in GetCurrentTarget, then clickableMask, then groundMask; the first mask that
    /// hits decides the target, so the ground is only the fallback.
    /// </summary>
    public LayerMask childClickableMask;
    public LayerMask clickableMask;
    public LayerMask groundMask;
    public LayerMask moveMask;
    /// <summary>
    /// Used while a garden item is dragged, to find the entity under the cursor.
    /// </summary>
    public LayerMask catchMask;
    public static GameObject character;
    public static CharacterControl characterManager;
    /// <summary>
    /// Also mirrored into zoom.enabled. While false, Update handles only mouse releases, through
    /// the hidden-object and tutorial path.
    /// </summary>
    public static bool enableControl;
    public static GameObject currentTarget;
    public static EntityBase currentTargetEntity;
    public static Control instance;
    public static IsoCameraZoom zoom;
    private bool mouseButtonDown;
    /// <summary>
    /// Accumulated pixel distance since the press. Setting it to 255, above maxClickDistance, marks
    /// the gesture so its release is not treated as a click.
    /// </summary>
    private float movement;
    private Vector3 exMousePosition;
    /// <summary>
    /// Set when showItemMenu opened the plant or task menu; while set, a press does not start the
    /// hold timer and dragging does not pan.
    /// </summary>
    private bool menuOpened;
    public GameObject plantMenu;
    public TaskMenu taskMenu;
    public GardenBedItem activeItem;
    /// <summary>
    /// -1 means no hold timer is running; positive values are hold time, starting from 0.1 at the
    /// press.
    /// </summary>
    private float fWaitForMove;
    public TimerBar timerBar;
    public static bool enableTargetChange = true;
    /// <summary>
    /// Release with less accumulated movement than this counts as a click; more starts camera
    /// panning.
    /// </summary>
    public static int maxClickDistance = 40;
    /// <summary>
    /// While set, the hold timer does not advance and dragging and clicking are ignored; it is
    /// cleared on every release and whenever control is disabled.
    /// </summary>
    public static bool GUIClick;
    public static bool keepCamera;

    private void Awake()
    {
        instance = this;
        zoom = Camera.main.GetComponent<IsoCameraZoom>();
        // OnDestroy removes this handler again, so the static event does not keep calling a
        // destroyed instance.
        IsoCameraMove.cameraAtPosition += this.camAtPos;
    }

    private void OnDestroy()
    {
        IsoCameraMove.cameraAtPosition -= this.camAtPos;
    }

    public static void Enable()
    {
        // Only when Traning allows CONTROL is enableControl recomputed; otherwise it keeps its
        // previous value, and the hidden-object step below still depends on it.
        if (Traning.isEnabled(EnableAction.CONTROL, string.Empty))
        {
            // anyWindowOpened(true) ignores the timer bar, so control comes back while only that
            // bar is showing. The gesture state is reset so a press made earlier does not turn
            // into a click or hold.
            zoom.enabled = enableControl = !instance.anyWindowOpened(true);
            instance.mouseButtonDown = false;
            instance.fWaitForMove = -1f;
            instance.exMousePosition = Input.mousePosition;
            instance.movement = 0f;
        }

        if (enableControl)
        {
            // Hidden objects are shown again only when no shop is visible.
            if (Shop.instance == null || !Shop.instance.visible)
                HiddenObjectProcessor.instance.Show();
        }
    }

    public static void Disable()
    {
        zoom.enabled = enableControl = false;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (Profile.loaded)
        {
            // Saves on both pause and resume; only on resume (pauseStatus false) is the daily
            // bonus window shown.
            Profile.instance.saveNow(true, false, "applicationPause");
            if (!pauseStatus)
            {
                GUID.instance.showDailyBonusWindow();
            }
        }
    }

    private void Update()
    {
        // No input is handled until the preloader exists and the profile is loaded.
        if (preloader.instance == null || !Profile.loaded)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes open windows unless a tutorial is active; in every other case it saves
            // and quits, even with windows open during a tutorial.
            if (anyWindowOpened(false) && !Traning.Active)
            {
                closeAllInterfaces();
            }
            else
            {
                Profile.instance.saveNow(true, false, "save before quit");
                Application.Quit();
            }
        }

        // While a garden item is dragged, it follows the cursor each frame and is tried on the
        // entity below. A successful sow or harvest attempt ends this frame's handling; a mismatch
        // falls through to normal input.
        if (activeItem)
        {
            activeItem.UpdatePosition();
            // With a factory as the target the rest of Update is skipped; leaveMenu applies the
            // item in that case.
            if (currentTargetEntity.WhoAmI == EntityTypes.FACTORY)
                return;

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, catchMask))
            {
                var entity = hit.collider.gameObject.GetComponent<EntityBase>();
                if (entity != null)
                {
                    // An item bound to one entity through myItem only works on that entity, and
                    // the binding is cleared once it is reached; an unbound item needs an entity
                    // whose type equals whoItem.
                    if (activeItem.myItem != null)
                    {
                        if (activeItem.myItem != entity.gameObject)
                            return;

                        activeItem.myItem = null;
                        GUID.SeedMenu.CheckDrag();
                    }
                    else
                    {
                        if (entity.WhoAmI != activeItem.whoItem)
                            return;
                    }

                    var state = entity.ActionState();
                    // A seed goes onto an empty entity; the harvest needs the item to be meant
                    // for the ready state and a matching icon.
                    if (state == PlaintState.EMPTY && activeItem.useInState == PlaintState.SOW)
                    {
                        if (entity.setJob(activeItem.sowName))
                            Traning.changeState(EnableAction.ENTITY_PLANT, null);
                        return;
                    }

                    if (state == PlaintState.READY && activeItem.useInState == state &&
                        entity.checkIcon(activeItem.icon.spriteName))
                    {
                        // A harvest needs IsReadyForDrop(FIELD) as well as the state and icon
                        // match; otherwise it only logs.
                        if (entity.IsReadyForDrop(DropType.FIELD))
                            entity.harvest();
                        else
                            Debug.Log("not ready");

                        return;
                    }
                }
            }
        }

        // In move mode, a release confirms the placement unless the moved entity collides, in
        // which case the move is cancelled.
        if (Input.GetMouseButtonUp(0) && currentTargetEntity != null && ControlMoveTarget.enable)
        {
            if (currentTargetEntity.collided())
            {
                ControlMoveTarget.OnCancelButton();
            }
            else
            {
                ControlMoveTarget.OnConfirmButton();
            }

            return;
        }

        // A second touch, as in a pinch, cancels click, drag and hold; movement 255 stops the
        // later release from counting as a click.
        if (Input.touchCount > 1)
        {
            mouseButtonDown = false;
            exMousePosition = Input.mousePosition;
            movement = 255;
            fWaitForMove = -1f;
        }

        if (!enableControl)
        {
            GUIClick = false;
            if (Input.GetMouseButtonUp(0))
            {
                if (HiddenObjectProcessor.hit())
                {
                    Traning.changeState(EnableAction.HIDDEN_HIT, null);
                }
                else
                {
                    // With control off, GetCurrentTarget still needs Traning to accept
                    // ENTITY_GET_TARGET before anything is picked.
                    GetCurrentTarget(true, false);
                }
            }

            return;
        }

        // Input is skipped while an immediate-mode GUI control owns the mouse.
        if (GUIUtility.hotControl != 0)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            exMousePosition = Input.mousePosition;
            mouseButtonDown = true;

            // The hold timer starts at 0.1 rather than 0 so the "> 0" check below sees it as
            // running.
            if (!menuOpened)
                fWaitForMove = 0.1f;
        }

        if (mouseButtonDown)
        {
            // Per-frame deltas add up: moves of (10,5) and then (20,10) give 15 and then 45, so
            // panning starts on the second frame. The pan uses only that frame's delta, and
            // starting a pan cancels the hold timer.
            movement += Mathf.Abs(exMousePosition.x - Input.mousePosition.x) +
                        Mathf.Abs(exMousePosition.y - Input.mousePosition.y);
            if (movement > maxClickDistance && !menuOpened && !GUIClick)
            {
                IsoCameraMove.moveBy(exMousePosition.x - Input.mousePosition.x,
                    exMousePosition.y - Input.mousePosition.y);
                fWaitForMove = -1f;
            }

            exMousePosition = Input.mousePosition;
        }

        // Hold-to-move works only on the player's own farm.
        if (Profile.MyFarm)
        {
            if (fWaitForMove > 0f)
            {
                if (!GUIClick)
                    fWaitForMove += Time.deltaTime;

                // When the hold completes, the click is cancelled (movement 255, button released)
                // so the release does nothing more, windows are closed and the target is picked in
                // moving mode.
                if (fWaitForMove > sumWhait)
                {
                    fWaitForMove = -1f;
                    DragRotateBar.instance.HideArrows();
                    movement = 255;
                    mouseButtonDown = false;
                    closeAllInterfaces();
                    GetCurrentTarget(false, true);
                }
                else if (fWaitForMove > whaitWhaitForMove)
                {
                    if (DragRotateBar.instance.isEnabled)
                    {
                        // For example, fWaitForMove 0.6 gives (0.6 - 0.3) / 0.6 = 0.5.
                        DragRotateBar.instance.progress = (fWaitForMove - whaitWhaitForMove) / waitForMove;
                    }
                    else
                    {
                        // On the first frame past the threshold the bar is placed at the cursor;
                        // progress starts on the next frame.
                        DragRotateBar.instance.Enabled(true);
                        DragRotateBar.instance.SetCoord(Input.mousePosition);
                    }
                }
            }
            else
            {
                // Any stopped timer, including one cancelled by panning, hides the bar.
                DragRotateBar.instance.Enabled(false);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (mouseButtonDown)
            {
                // A click counts only with little movement, no GUI click and no hidden-object hit.
                // When windows are open, the click closes them instead of picking a new target.
                if (movement < maxClickDistance && !GUIClick && !HiddenObjectProcessor.hit())
                {
                    if (anyWindowOpened(false))
                    {
                        closeAllInterfaces();
                    }
                    else
                    {
                        GetCurrentTarget(true, false);
                    }
                }

                // The gesture state is reset on every release that follows a tracked press,
                // whether or not it counted as a click.
                fWaitForMove = -1f;
                mouseButtonDown = false;
                movement = 0f;
            }

            GUIClick = false;
        }
    }

    public void doShowMenu()
    {
        // Windows are closed only while control is enabled; showItemMenu then reads
        // currentTargetEntity, so a target must already be set.
        if (enableControl)
            closeAllInterfaces();

        showItemMenu();
    }

    private void camAtPos(GameObject go, bool needShowMenu, bool pMoving)
    {
    }

    /// <summary>
    /// Raycasts from the cursor and acts on the first hit. It returns true for the desk, mailbox,
    /// car, mob, paddock, ordinary entity and closed terrain branches, and returns the section's
    /// own OnClick result. Move-mode picks, chests and every click off the own farm return false.
    /// </summary>
    public bool GetCurrentTarget(bool needShowMenu, bool pMoving)
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (enableControl)
            closeAllInterfaces();

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, childClickableMask) || Physics.Raycast(ray, out hit, 100f, clickableMask) ||
            Physics.Raycast(ray, out hit, 100f, groundMask))
        {
            var newTarget = hit.collider.gameObject;
            var c = newTarget.GetComponent<EntityBase>();
            var TerrainComponent = newTarget.GetComponent<closedTerrain>();
            var Chest = newTarget.GetComponent<chestObject>();

            // With control off, the tutorial decides whether this object may be picked; a refusal
            // stops before any bounce or selection.
            if (!enableControl && !Traning.changeState(EnableAction.ENTITY_GET_TARGET, newTarget))
                return false;

            // Terrain and sections do not bounce. For other objects the collider is off during the
            // scale tween (0.15 s, two yoyo loops) and is turned back on in OnComplete, so the
            // object cannot be hit again mid-animation.
            if (TerrainComponent == null && newTarget.GetComponent<Section>() == null)
            {
                newTarget.collider.enabled = false;
                if (c != null)
                    c.collController = 3;
                HOTween.To(newTarget.transform, 0.15f,
                    new TweenParms().Prop("localScale", new Vector3(1.1f, 1.05f, 1.1f)).Ease(EaseType.EaseOutBack)
                        .Loops(2, LoopType.YoyoInverse).OnComplete(() => { newTarget.collider.enabled = true; }));
            }

            // In move mode, an immovable entity clears the target and the pick ends.
            if (pMoving && c != null && !c.movable)
            {
                ChangeCurrentTarget(null);
                return false;
            }

            // On another player's farm, chests are selected and opened; other entities react only
            // through an active clickMe.
            if (!Profile.MyFarm)
            {
                if (Chest != null)
                {
                    ChangeCurrentTarget(newTarget);
                    Chestprocessor.instance.clickChest(Chest);
                    // The camera aims at the entity's textured object when there is an entity,
                    // else at the hit object itself; later SetTarget calls use the same choice.
                    IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                }
                else if (c != null && c.clickMe != null && c.clickMe.gameObject.activeSelf)
                {
                    c.clickMe.go(c);
                }
            }
            else
            {
                // On the own farm the hit is checked in order: desk, section, chest, entity, and
                // finally ground or terrain.
                if (newTarget.GetComponent<DeskBuilding>())
                {
                    GUID.instance.OpenBoard();
                    return true;
                }
                else if (newTarget.GetComponent<Section>())
                {
                    return newTarget.GetComponent<Section>().OnClick();
                }
                else if (Chest != null)
                {
                    Chestprocessor.instance.clickChest(Chest);
                }
                else if (c)
                {
                    if (c.WhoAmI == EntityTypes.MAILBOX)
                    {
                        GUID.instance.showPresents();
                        IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                        return true;
                    }

                    if (c.WhoAmI == EntityTypes.CAR)
                    {
                        GUID.instance.Car.OnClick();
                        return true;
                    }

                    // A mob shows its quest only when its state is EMPTY, but the click is
                    // consumed either way and the target does not change.
                    if (c.WhoAmI == EntityTypes.MOB)
                    {
                        if (c.ActionState() == PlaintState.EMPTY)
                        {
                            GUID.instance.showMobQuest(c);
                            IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                        }
                        return true;
                    }

                    // The moving pick selects the object and enters move mode, then falls through
                    // to return false.
                    if (pMoving)
                    {
                        ChangeCurrentTarget(newTarget);
                        ControlMoveTarget.Enable(false);
                    }
                    else
                    {
                        if (c.WhoAmI == EntityTypes.PADDOCK)
                        {
                            c.OnClick();
                            IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                            return true;
                        }

                        ChangeCurrentTarget(newTarget);

                        // An entity that is ready for a table drop is harvested at once; no menu
                        // opens and the camera stays.
                        if (c.IsReadyForDrop(DropType.TABLE))
                        {
                            c.harvest();
                        }
                        else
                        {
                            // doShowMenu may set keepCamera to show that the camera should stay put; it
                            // is cleared before and after so it never carries over between clicks.
                            keepCamera = false;
                            if (needShowMenu)
                            {
                                doShowMenu();
                            }
                            else
                            {
                                Debug.Log("no menu");
                            }

                            if (keepCamera)
                                keepCamera = false;
                            else
                                IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                        }
                        return true;
                    }
                }
                else
                {
                    // A hit on terrain that is not yet enabled opens the terrain window; any other
                    // ground hit clears the target.
                    if (TerrainComponent != null && !TerrainComponent.terrainEnabled)
                    {
                        GUID.instance.showTerrainWindow(TerrainComponent);
                        IsoCameraMove.SetTarget(c ? c.texturedObject : newTarget, needShowMenu, pMoving);
                        return true;
                    }

                    ChangeCurrentTarget(null);
                }
            }
        }

        return false;
    }

    public void updateState(GameObject obj)
    {
        // The task menu is rebuilt only when a menu is open and obj is the current target.
        if (menuOpened && currentTarget == obj)
        {
            var entityComponent = obj.GetComponent<EntityBase>();

            var taskMenuComponent = taskMenu.GetComponent<TaskMenu>();
            if (taskMenuComponent != null && taskMenuComponent.gameObject.activeSelf)
            {
                taskMenuComponent.init(entityComponent, false);
            }
        }
    }

    public void leaveMenu()
    {
        // Reads currentTargetEntity, so a target must have been chosen first. For a factory, an
        // item bound to an entity starts its job there, the task menu is rebuilt and the gesture
        // state is reset.
        if (currentTargetEntity.WhoAmI == EntityTypes.FACTORY)
        {
            if (activeItem != null && activeItem.myItem != null)
            {
                var entityComponent = activeItem.myItem.GetComponent<EntityBase>();
                if (entityComponent != null)
                {
                    entityComponent.setJob(activeItem.sowName);
                    var taskMenuComponent = taskMenu.GetComponent<TaskMenu>();
                    taskMenuComponent.init(entityComponent, true);
                    Traning.changeState(EnableAction.MENU_LEAVE_ACTIVE, null);
                }
            }

            fWaitForMove = -1f;
            mouseButtonDown = false;
            movement = 0;
        }
        else
        {
            // For other targets, windows are closed and the target cleared unless
            // Traning.changeState returns true.
            if (!Traning.changeState(EnableAction.MENU_LEAVE_EMPTY, null))
            {
                closeAllInterfaces();
                instance.ChangeCurrentTarget(null);
            }
        }
    }

    /// <summary>
    /// With outerClick set, the timer bar is skipped. Enable passes true, so the bar alone never
    /// keeps control off, while Update's click path passes false, so a click with the bar open
    /// closes it.
    /// </summary>
    public bool anyWindowOpened(bool outerClick = false)
    {
        if (plantMenu && plantMenu.activeSelf)
            return true;

        if (taskMenu && taskMenu.gameObject.activeSelf)
            return true;

        if (!outerClick && timerBar != null && timerBar.gameObject.activeSelf)
            return true;

        if (Store.instance && Store.instance.visible)
            return true;

        if (StoreInc.instance && StoreInc.instance.visible)
            return true;

        if (GUID.instance.blackScreen)
            return true;

        if (Board.instance && Board.instance.visible)
            return true;

        if (QuestWindow.instance != null && QuestWindow.instance.visible)
            return true;

        if (GUID.instance.buyTerrWND != null && GUID.instance.buyTerrWND.visible)
            return true;

        if (GUID.instance.repairWindow != null && GUID.instance.repairWindow.visible)
            return true;

        if (GUID.instance.townShopWindow != null && GUID.instance.townShopWindow.visible)
            return true;

        if (GUID.instance.Bank != null && GUID.instance.Bank.visible)
            return true;

        if (GUID.instance.friendsMenu != null && GUID.instance.friendsMenu.visible)
            return true;

        if (GUID.instance.friendsWindow != null && GUID.instance.friendsWindow.visible)
            return true;

        if (GUID.instance.storyWind != null && GUID.instance.storyWind.visible)
            return true;

        if (GUID.instance.rateWnd != null && GUID.instance.rateWnd.visible)
            return true;

        if (GUID.instance.casinoWindow != null && GUID.instance.casinoWindow.visible)
            return true;

        if (GUID.instance.wharfWindow != null && GUID.instance.wharfWindow.visible)
            return true;

        if (GUID.instance.wharfRewardWindow != null && GUID.instance.wharfRewardWindow.visible)
            return true;

        if (GUID.instance.messageWindow != null && GUID.instance.messageWindow.visible)
            return true;

        if (Chestprocessor.windowVisible())
            return true;

        if (GUID.instance.presents != null && GUID.instance.presents.visible)
            return true;

        if (GUID.instance.bonusWindow != null && GUID.instance.bonusWindow.Visible)
            return true;

        if (SpecialOffer.offerVisible())
            return true;

        if (Friends.questWindowVisible())
            return true;

        return false;
    }

    public void closeAllInterfaces()
    {
        // A dragged item is hidden and the seed menu's children are made visible again.
        if (activeItem)
        {
            GUID.SeedMenu.visibleChilds(true);
            activeItem.Hide();
        }

        if (plantMenu)
            plantMenu.SetActive(false);

        if (taskMenu && taskMenu.gameObject.activeSelf)
            taskMenu.gameObject.SetActive(false);

        if (timerBar)
            timerBar.close();

        if (GUID.Hint.visible)
            GUID.Hint.visible = false;

        // Clearing menuOpened lets the next press start the hold timer and allows panning again.
        menuOpened = false;

        if (Shop.instance && Shop.instance.visible)
            GUID.instance.CloseShop();

        if (Store.instance && Store.instance.visible)
            GUID.instance.ShowStore(false);

        if (StoreInc.instance && StoreInc.instance.visible)
            GUID.instance.HideStoreInc();

        if (Board.instance && Board.instance.visible)
            GUID.instance.CloseBoard();

        if (GUID.instance.blackScreen)
            GUID.instance.blackScreen = false;

        if (QuestWindow.instance != null && QuestWindow.instance.visible)
            GUID.instance.hideMobQuest();

        if (GUID.instance.buyTerrWND != null && GUID.instance.buyTerrWND.visible)
            GUID.instance.hideTerrainWindow(false);

        if (GUID.instance.repairWindow != null && GUID.instance.repairWindow.visible)
            GUID.instance.repairWindow.visible = false;

        if (GUID.instance.townShopWindow != null && GUID.instance.townShopWindow.visible)
            GUID.instance.townShopWindow.visible = false;

        if (GUID.instance.Bank != null && GUID.instance.Bank.visible)
            GUID.instance.Bank.visible = false;

        if (GUID.instance.friendsMenu != null && GUID.instance.friendsMenu.visible)
            GUID.instance.callFriends(false);

        if (GUID.instance.friendsWindow != null && GUID.instance.friendsWindow.visible)
            GUID.instance.HideInviteFriends();

        if (GUID.instance.storyWind != null && GUID.instance.storyWind.visible)
            GUID.instance.storyWind.visible = false;

        if (GUID.instance.rateWnd != null && GUID.instance.rateWnd.visible)
            GUID.instance.hideRateWindow();

        if (Chestprocessor.windowVisible())
            Chestprocessor.hideWindow();

        if (GUID.instance.presents != null && GUID.instance.presents.visible)
            GUID.instance.hidePresents();

        if (GUID.instance.bonusWindow != null && GUID.instance.bonusWindow.Visible)
            GUID.instance.bonusWindow.Visible = false;

        if (GUID.instance.casinoWindow != null && GUID.instance.casinoWindow.visible)
            GUID.instance.casinoWindow.visible = false;

        if (GUID.instance.wharfWindow != null && GUID.instance.wharfWindow.visible)
            GUID.instance.wharfWindow.visible = false;

        if (GUID.instance.wharfRewardWindow != null && GUID.instance.wharfRewardWindow.visible)
            GUID.instance.wharfRewardWindow.visible = false;

        if (GUID.instance.messageWindow != null && GUID.instance.messageWindow.visible)
            GUID.instance.messageWindow.visible = false;

        if (SpecialOffer.offerVisible())
            SpecialOffer.hideOffer();

        if (Friends.questWindowVisible())
            Friends.instance.hideQuestWindow();

        // Ends by recomputing enableControl and resetting gesture state, which may also show
        // hidden objects again.
        Enable();
    }

    /// <summary>
    /// Chooses one reaction for currentTargetEntity in this order: storage, a territory that is not
    /// enabled, building or throne, mine by its state, a growing non-factory or broken factory, and
    /// otherwise the plant menu (plus the task menu for a factory).
    /// </summary>
    private void showItemMenu()
    {
        HiddenObjectProcessor.instance.Hide();

        menuOpened = false;
        fWaitForMove = -1f;

        if (currentTargetEntity.WhoAmI == EntityTypes.STORAGE)
        {
            GUID.instance.ShowStore(true);
        }
        else if (!Terrains.instance.enTerrs[currentTargetEntity.territory_id])
        {
            GUID.instance.showTerrainWindow(currentTargetEntity.territory_id);
        }
        else if (currentTargetEntity.WhoAmI == EntityTypes.BUILDING || currentTargetEntity.WhoAmI == EntityTypes.THRONE)
        {
            currentTargetEntity.OnClick();
        }
        else if (currentTargetEntity.WhoAmI == EntityTypes.MINE)
        {
            if (currentTargetEntity.currentState.plaintState == PlaintState.BROKEN)
            {
                GUID.instance.showRepairWindow(currentTargetEntity, "repair");
            }
            else if (currentTargetEntity.currentState.plaintState == PlaintState.READY)
            {
                if (currentTargetEntity.IsReadyForDrop(DropType.TABLE))
                {
                    currentTargetEntity.OnClick();
                }

                // A ready mine opens no window, so control is enabled again right away.
                Enable();
            }
            else if (currentTargetEntity.currentState.plaintState == PlaintState.GROW)
            {
                NGUITools.SetActive(timerBar.gameObject, true);
                timerBar.init(currentTargetEntity);
                currentTargetEntity.OnClick();
            }
            else
            {
                GUID.instance.showRepairWindow(currentTargetEntity, "mine");
            }
        }
        else if ((currentTargetEntity.WhoAmI != EntityTypes.FACTORY && currentTargetEntity.ActionState() == PlaintState.GROW) || (currentTargetEntity.WhoAmI == EntityTypes.FACTORY && currentTargetEntity.currentState.plaintState == PlaintState.BROKEN))
        {
            NGUITools.SetActive(timerBar.gameObject, true);
            timerBar.init(currentTargetEntity);
            currentTargetEntity.OnClick();
        }
        else
        {
            plantMenu.SetActive(true);

            if (currentTargetEntity.WhoAmI == EntityTypes.FACTORY)
                taskMenu.gameObject.SetActive(true);

            var menuComponent = plantMenu.GetComponent<SeedMenuContainer>();

            // The plant menu stays only if its init succeeds; menuOpened also becomes true when
            // the task menu is active, even if the plant menu failed.
            if (menuComponent.init(currentTarget))
                menuOpened = true;
            else
                plantMenu.SetActive(false);

            if (taskMenu.gameObject.activeSelf)
            {
                taskMenu.init(currentTargetEntity, true);
                menuOpened = true;
            }
        }
    }

    public void ChangeCurrentTarget(GameObject newTarget)
    {
        // While enableTargetChange is false the target is frozen, and the gesture state is not
        // reset either.
        if (!enableTargetChange)
            return;

        fWaitForMove = -1f;
        movement = 0;
        mouseButtonDown = false;

        // Turns the old target's collider back on in case a bounce tween still has it off.
        if (currentTarget != null && currentTarget.collider != null && !currentTarget.collider.enabled)
        {
            currentTarget.collider.enabled = true;
        }

        currentTarget = newTarget;
        if (currentTarget)
        {
            currentTargetEntity = currentTarget.GetComponent<EntityBase>();
        }
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. After 0.25 s it aims the camera at
    /// obj without a menu flag, selects obj and shows its menu.
    /// </summary>
    public IEnumerator delayChangeTarget(GameObject obj)
    {
        yield return new WaitForSeconds(0.25f);
        IsoCameraMove.SetTarget(obj, false, false);
        instance.ChangeCurrentTarget(obj);
        instance.doShowMenu();
    }
}
