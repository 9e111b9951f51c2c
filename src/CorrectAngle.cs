/*
 * On Start, the object takes the main camera's rotation and turns 180° about Y when the parent's
 * EntityBase is reverted. It is marked hideable when it is that entity's textured child, and
 * hideable objects deactivate when off screen or before the profile loads.
 */
using UnityEngine;

public class CorrectAngle : MonoBehaviour
{
    public bool revert = false;
    private bool hideble = false;
    // Use this for initialization
    void Start()
    {
        // Requires a parent transform; an object without one throws here.
        EntityBase link = transform.parent.gameObject.GetComponent<EntityBase>();
        if (link != null)
        {
            revert = link.revert;
        }
        transform.rotation = Camera.main.transform.rotation;

        if (revert)
        {
            transform.Rotate(new Vector3(0, 180, 0), Space.Self);
        }
        if (link != null && gameObject != link.gameObject && link.texturedObject == gameObject)
        {
            hideble = true;
            if (!Profile.loaded)
                gameObject.SetActive(false);
        }
    }

    void OnBecameInvisible()
    {
        if (hideble)
            gameObject.SetActive(false);
    }
}
