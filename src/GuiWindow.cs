using UnityEngine;
using System.Collections;
using System;

public class GuiWindow : MonoBehaviour {
	
	public bool display;
	public Texture2D wndIcon;
	public Rect wndRect;
	public static int nextWndId=10000;
	
	[NonSerialized]
	public Rect defaultWndRect;
	[NonSerialized]
	public int wndId;
	
	public bool animatedShow;
	
	void Start()
	{
		defaultWndRect = wndRect;
		wndId = nextWndId;
		nextWndId++;
	}
	
	public void OnResize()
	{		
		wndRect = defaultWndRect;
		// Starts from defaultWndRect each time so repeated resizes don't drift; the window is
		// centred and raised 50 px, and a side too long for the screen is cut to lie 40 px in from
		// each edge.
		wndRect = new Rect(Screen.width/2-wndRect.width/2f, Screen.height/2-wndRect.height/2f-50f, wndRect.width, wndRect.height);
		if (wndRect.y+wndRect.height>Screen.height)
		{
			wndRect.height = Screen.height-80;
			wndRect.y = 40;
		}
		if (wndRect.width>Screen.width)
		{
			wndRect.width = Screen.width-80;
			wndRect.x = 40;
		}
	}
	
	public IEnumerator AnimatedShow(float timer=0.100f)
	{
		animatedShow = true;
		
		yield return new WaitForSeconds(timer);
		
		OnResize();
		display=true;
		
		// Starts two window heights above the top and moves down at 2000 px/s, stopping exactly on
		// targetY.
		float y = -wndRect.height*2;
		float targetY = wndRect.y;
		
		while (y<targetY)
		{
			y+=Time.deltaTime*2000;
			
			if (y>targetY)
			{
				y = targetY;
			}
			
			wndRect = new Rect(wndRect.x, y, wndRect.width, wndRect.height);
			
			yield return new WaitForEndOfFrame();
		}
		
		animatedShow = false;
	}
	
	public IEnumerator AnimatedHide()
	{
		float y = wndRect.y;
		while (y<Screen.height)
		{
			y+=Time.deltaTime*5000;
			wndRect = new Rect(wndRect.x, y, wndRect.width, wndRect.height);
			yield return new WaitForEndOfFrame();
		}
		
		// display stays true until the window has slid past the bottom edge.
		display = false;
	}
	
}
