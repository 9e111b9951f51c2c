/*
 * Draws a full-screen loading screen each GUI pass: background stretched, load image fitted, logo
 * centred horizontally. Display turns this on or off through the static instance set in Awake.
 */
using UnityEngine;

public class GuiLoadScreen : MonoBehaviour
{
	
	public Texture2D background;
	public Texture2D loadScreen;
	public Texture2D logo;
	public Rect logoRect;
	public GUIStyle statusStyle;
	
	public static GuiLoadScreen instance;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{		
	}
	
	public static void Display(bool display=true)
	{
		instance.enabled = display;
	}
	
	void OnGUI()
	{	
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), background);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), loadScreen, ScaleMode.ScaleToFit);
		
		// The x of logoRect is ignored; only its y, width and height are used.
		GUI.DrawTexture( new Rect(Screen.width/2-logoRect.width/2f, logoRect.y, logoRect.width, logoRect.height), logo, ScaleMode.ScaleToFit);
	}
    public void SetStatus(string newStatus){} 
}
