/*
 * Shows a single still frame of a static movie clip. playAnimation switches the symbol when the
 * view names one, finds the frame by the view's label, and redraws only when that frame differs
 * from the current one. It reports success even when no clip is present.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

public class StatePlayerStatic : StatePlayer
{
	
	private StaticMovieClipBehaviour staticClip;

	
	public void Awake()
	{
		base.Awake();
        staticClip = GetComponent<StaticMovieClipBehaviour>();
		if(staticClip == null)
		{
			Debug.LogError(name + "[" + transform.parent.name + "] havent StaticMovieClipBehaviour" );
		}else
			symbolName = staticClip.symbolName;
	}
	
	public override string AnimationFile()
	{
		return staticClip.swf;
	}
	
	public override bool playAnimation(PercentView newView)
	{
		int id = 0;
		
		if(staticClip != null)
		{
			if(newView.SymbolName != string.Empty)
			{
				staticClip.movieClip.setSymbolName(newView.SymbolName);
				symbolName = newView.SymbolName;
			}
			
			id = staticClip.movieClip.getFrameLabel(newView.name);
			
			if(staticClip.movieClip.currentFrame != id) //jump from current frame
			{
				staticClip.movieClip.currentFrame = id;
                staticClip.gotoAndStopFrame = id;
				staticClip.renderFrame();
			}
		}
		else
		{
			Debug.Log("staticClip not found in " + name);
		}
		
		return true;
	}
}
