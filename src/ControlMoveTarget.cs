/*
 * Lets the player drag one entity across a ground grid and then confirm or cancel the move. Enable
 * prepares the entity picked in Control: it adds a kinematic rigidbody if none exists, turns off
 * child colliders other than the picked one, and gives each renderer a pulsing material copy.
 * While a move is active, LateUpdate snaps the move target to grid cells under the held mouse.
 * OnConfirmButton charges for shop items and places the entity, and OnCancelButton restores or
 * destroys it; both normally end in Disable, which restores shared materials and colliders and
 * hands input back to Control. All state is static, so only one move can be tracked at a time.
 */
using UnityEngine;
using Holoville.HOTween;

public class ControlMoveTarget : MonoBehaviour
{
    #region Field
    /// <summary>
    /// True while a move is in progress; LateUpdate drags only when it is set, and OnConfirmButton
    /// clears it when a purchase is refused.
    /// </summary>
    public static bool enable = false;
    public static bool move;
    public static GameObject target;
    /// <summary>
    /// Set from Enable's argument; when true the entity may be moved even if not movable, and
    /// cancelling destroys it instead of moving it back.
    /// </summary>
    public static bool newEntity;
    /// <summary>
    /// Position of the move target when the move began, written back by OnCancelButton for an
    /// existing entity.
    /// </summary>
    static Vector3 oldPosition;
    /// <summary>
    /// Last state passed to collided, so repeated calls with the same value do nothing.
    /// </summary>
    static bool isCollided = false;
    #endregion

    /// <summary>
    /// Returns true when a move has started; returns false when nothing is picked or the entity may
    /// not move, and in that second case the setup below is undone through Disable.
    /// </summary>
    public static bool Enable(bool pIsNew = false)
    {
        newEntity = pIsNew;
        enable = false;
        if (Control.currentTarget != null && Control.currentTargetEntity != null)
        {

            // Unity reports collisions only when one side has a rigidbody; making it kinematic
            // keeps physics from pushing the entity around.
            if (!Control.currentTargetEntity.rigidbody)
            {
                Rigidbody rBody = Control.currentTargetEntity.gameObject.AddComponent<Rigidbody>();
                rBody.isKinematic = true;
            }

            Collider[] cols = Control.currentTargetEntity.GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                // Only the collider on Control.currentTarget stays on, so contacts during the drag
                // come from that one object.
                if (col.gameObject != Control.currentTarget.gameObject)
                {
                    col.enabled = false;
                }
            }

            isCollided = false;

            Renderer[] rends = Control.currentTargetEntity.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rends)
            {
                // Reading r.material gives the renderer its own material copy, named with "
                // (Instance)", so the tween below changes only this entity; Disable and collided
                // rely on that suffix.
                r.material.renderQueue = 7000;
                Color color = new Color(0.7f, 0.7f, 0.7f, 0.8f);
                HOTween.To(r.sharedMaterial, 0.7f, new TweenParms().Prop("color", color).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo).Id("pulseColor"));
            }
            // Entities tagged "children" start in the red collided state.
            if (Control.currentTargetEntity.tag == "children")
            {
                collided(true);
            }

            // The object actually moved may differ from the picked entity, and its own EntityBase
            // decides whether moving is allowed.
            target = Control.currentTargetEntity.getMoveTarget();
            EntityBase entB = target.GetComponent<EntityBase>();
            if (entB.movable || newEntity)
            {
                // Control input stays off until Disable calls Control.Enable.
                Control.enableControl = false;
                oldPosition = target.transform.position;
                enable = true;
            }
            else
            {
                // What was set up above is undone, as a cancelled move does.
                Control.currentTargetEntity.destroyRigidbody = true;
                Disable();
            }
        }
        return enable;


    }

    /// <summary>
    /// Ends a move on every confirm or cancel path; Control.currentTargetEntity must still be set,
    /// as its renderers and colliders are read before it is cleared.
    /// </summary>
    public static void Disable()
    {
        Renderer[] rends = Control.currentTargetEntity.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rends)
        {
            if (r.sharedMaterial != null)
            {
                HOTween.Kill(r.sharedMaterial);
                // Unity appends " (Instance)" to copied material names, so stripping it gives the
                // key under which the shared original is kept.
                string matName = r.sharedMaterial.name.Replace(" (Instance)", string.Empty);
                if (pumpkin.swf.TextureManager.instance.materials.ContainsKey(matName))
                {
                    // The instance made for the move is freed, as nothing else holds it.
                    if (r.sharedMaterial != pumpkin.swf.TextureManager.instance.materials[matName])
                        Destroy(r.sharedMaterial);
                    r.sharedMaterial = pumpkin.swf.TextureManager.instance.materials[matName];
                }
            }
        }
        // Every collider under the entity is switched back on, including the ones Enable turned
        // off.
        Collider[] cols = Control.currentTargetEntity.GetComponentsInChildren<Collider>();
        foreach (Collider col in cols)
        {
            col.enabled = true;
        }
        // Clearing the pick and re-enabling target change and Control return input to normal
        // selection.
        Control.instance.ChangeCurrentTarget(null);
        Control.currentTargetEntity = null;
        target = null;
        enable = false;
        Control.enableTargetChange = true;
        Control.Enable();
    }

    public static void OnConfirmButton()
    {
        if (target == null)
            return;
        if (Control.currentTargetEntity != null)
        {
            if (Control.currentTargetEntity.shopItem != null)
            {
                if (Control.currentTargetEntity.WhoAmI == EntityTypes.ANIMAL && Control.currentTargetEntity.myBuildingObject != null)
                {
                    EntityYard yard = Control.currentTargetEntity.myBuildingObject.GetComponent<EntityYard>();
                    // Refuses when available stack slots are no more than the yard's items yet
                    // below the maximum: 3 slots, 3 items and a maximum of 5 refuses the animal.
                    if (yard.stackSlotAvail <= yard.items.Count && yard.stackSlotAvail < yard.StackSlotMax)
                    {
                        GUID.instance.notEnoughtRoom(Control.currentTargetEntity, yard);
                        // Returning here skips Disable: dragging stops, but the highlight,
                        // colliders and pick stay as Enable left them.
                        enable = false;
                        return;
                    }
                }
                // A price of zero skips the RemoveItem call, so free items are placed without
                // touching coins.
                if (Control.currentTargetEntity.shopItem.priceVal > 0 && !PlayerItems.RemoveItem("coin", Control.currentTargetEntity.shopItem.priceVal, Control.currentTargetEntity.gameObject, "buy"))
                {
                    GUID.instance.notEnought(Control.currentTargetEntity);
                    enable = false;
                    return;
                }

                if (Shop.instance && Shop.instance.visible)
                    Shop.instance.changePage(Shop.instance.page);
            }
            Control.currentTargetEntity.placed();
        }
        Disable();
    }

    public static void OnCancelButton()
    {
        // A new entity has no earlier place, so it is destroyed; an existing one goes back to
        // where Enable found it.
        if (newEntity)
        {
            Entities.DestroyEntity(Control.currentTargetEntity.gameObject);
        }
        else
        {
            target.transform.position = oldPosition;
        }
        Control.currentTargetEntity.destroyRigidbody = true;
        Disable();
    }

    void LateUpdate()
    {
        // A target destroyed elsewhere compares equal to null in Unity, which also ends the drag.
        if (target == null)
        {
            enable = false;
        }
        if (!enable) return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The target follows the mouse only while the left button is held, the ray hits the ground
        // mask within 100 units, and no GUI control owns the mouse.
        if (Physics.Raycast(ray, out hit, 100f, Control.instance.groundMask) && Input.GetMouseButton(0) && GUIUtility.hotControl == 0)
        {
            // The hit is floored to a cell and shifted by off cells: with cellW 2 and hit x 5.3,
            // 5.3/2 + 2 = 4.65, floored to 4, gives x 8; height is kept.
            int off = 2;
            float x = Mathf.Floor(hit.point.x / EntityBase.cellW + off) * EntityBase.cellW;
            float z = Mathf.Floor(hit.point.z / EntityBase.cellH + off) * EntityBase.cellH;
            target.transform.position = new Vector3(x, target.transform.position.y, z);
        }
    }

    /// <summary>
    /// Switches the pulse between the red collided colour and the normal grey, working on the
    /// renderers under Control.currentTarget.
    /// </summary>
    static public void collided(bool pCollided)
    {
        if (Control.currentTargetEntity == null)
        {
            return;
        }
        if (pCollided == isCollided)
        {
            return;
        }
        isCollided = pCollided;
        Color endColor;
        if (isCollided)
        {
            endColor = new Color(1.0f, 0.4f, 0.4f, 0.8f);
        }
        else
        {
            endColor = new Color(0.7f, 0.7f, 0.7f, 0.8f);
            
        }
        Renderer[] rends = Control.currentTarget.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rends)
        {
            // A renderer already holding its move copy has its running tween restarted toward the
            // new colour; otherwise a copy and a new tween are made as in Enable.
            if (r.sharedMaterial.name.IndexOf(" (Instance)") >= 0)
            {
                // The colour is set first, so the pulse starts from pink or white and yoyos to
                // endColor.
                r.sharedMaterial.color = isCollided ? new Color(1.0f, 0.7f, 0.7f, 1) : Color.white;
                System.Collections.Generic.List<Tweener> tws = HOTween.GetTweenersByTarget(r.sharedMaterial, false);
                if (tws.Count > 0)
                {
                    tws[0].ResetAndChangeParms(TweenType.To, 0.7f, new TweenParms().Prop("color", endColor).Loops(-1, LoopType.Yoyo).Ease(EaseType.Linear));
                }
            }
            else
            {
                r.material.renderQueue = 7000;
                r.sharedMaterial.color = isCollided ? new Color(1.0f, 0.7f, 0.7f, 1) : Color.white;
                HOTween.To(r.sharedMaterial, 0.7f, new TweenParms().Prop("color", endColor).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo).Id("pulseColor"));
            }
        }
    }
}
