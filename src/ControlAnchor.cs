/*
 * Shows or hides the direct children of the anchor object, except one given child, switching their
 * colliders along with them, and records the choice in isElementsVisible.
 */
using UnityEngine;

public class ControlAnchor : MonoBehaviour
{
    public static ControlAnchor instance;
    public static bool isElementsVisible;

    private void Awake()
    {
        instance = this;
        isElementsVisible = true;
    }

    public static void EnableButThis(GameObject me, bool enable)
    {
        isElementsVisible = enable;
        if (instance != null)
        {
            var objs = instance.gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var obj in objs)
            {
                // GetComponentsInChildren(true) also returns the anchor itself and deeper
                // descendants; the parent check keeps only direct children.
                if (obj.parent == instance.gameObject.transform && obj.gameObject != me)
                {
                    if (enable)
                    {
                        // Only children that have a collider are affected: on enable, those whose
                        // collider is off are reactivated; on disable, active ones are turned off.
                        if (obj.collider != null && !obj.collider.enabled)
                        {
                            obj.collider.enabled = true;
                            obj.gameObject.SetActive(true);
                        }
                    }
                    else if (obj.gameObject.activeSelf && obj.collider != null)
                    {
                        obj.collider.enabled = false;
                        obj.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
