/*
 * Sets every child UILabel whose font is named Arial to one fixed color, at start and again each
 * frame. It also runs in edit mode, so the color shows in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TempScript : MonoBehaviour
{

	// Use this for initialization

	void Start ()
	{
        Color noColor = new Color(0.317f, 0.121f, 0.125f, 1f);
        UILabel[] labels = this.GetComponentsInChildren<UILabel>();

        foreach (UILabel label in labels) {
            // Logs the font name and the child label count once per label, and runs a second full
            // child search each time.
            Debug.Log (label.font.name + " " + this.GetComponentsInChildren<UILabel>().Length);

            if (label.font.name == "Arial")
            {
                label.color = noColor;    
            }



            }
	}
	
	// Update is called once per frame
	void Update ()
	{
        Color noColor = new Color(0.317f, 0.121f, 0.125f, 1f);
        UILabel[] labels = this.GetComponentsInChildren<UILabel>();

        foreach (UILabel label in labels) {
            Debug.Log(label.font.name + " " + this.GetComponentsInChildren<UILabel>().Length);

            if (label.font.name == "Arial")
            {
                label.color = noColor;
            }

        }
	}
}
