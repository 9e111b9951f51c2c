/*
 * Plays state animations from a sprite-sheet movie clip. getAnimationID turns a stage name into an
 * animation id. It builds missing animations from frame labels read through a helper MovieClip and
 * caches them in a static dictionary keyed by swf and symbol, shared by all instances.
 * playAnimation applies mirroring and the view's loop mode, and Update replays delayed or synced
 * views once delayTimer has passed. Completion events from the helper clip are forwarded as
 * OnAnimationComplete.
 */
using UnityEngine;

using pumpkin.display;
using pumpkin.events;
using System.Collections.Generic;

public class StatePlayerMC :  StatePlayer
{
	private SpriteSheetMovieClipBehaviour mc;

	private MovieClip tmpMC; // player with MovieClip for getting FrameLabels
	
	static Dictionary<string, FramesCache> FramesCacheDict = new Dictionary<string, FramesCache>();
	
	float delayTimer = 0;
	
	PercentView currentView = null;
	
	bool firstAnimationStart = true;
	
	void Awake()
	{
		base.Awake();
        mc = GetComponent<SpriteSheetMovieClipBehaviour>();
		if(!mc)
		{
			Debug.LogError(name + " doesnt have SpriteSheetMovieClipBehaviour" );
		}
		else
		symbolName = mc.symbolName;
	}
	
	int getAnimationID(string pSymbolName, string pStageName)
	{
		if(mc == null || pStageName == string.Empty || mc.spriteSheet == null)
			return -1;
		
		if(pSymbolName == string.Empty)
		{
			pSymbolName = mc.symbolName;
		}
		else
		{
			// Changing the symbol re-runs the behaviour's Awake to load it, then stops the old
			// sheet.
			if(mc.symbolName != pSymbolName)
			{
				mc.symbolName = pSymbolName;
				mc.Awake();
                mc.spriteSheet.stop();
			}
		}
		
		string cacheID = mc.swf + " " + pSymbolName;
		
		// When this sheet does not yet hold the cached animations for this swf and symbol, the
		// cached maps are put in, so animations built by one instance are found by the others.
		if(FramesCacheDict.ContainsKey(cacheID) && mc.spriteSheet.anims != FramesCacheDict[cacheID].anims)
        {
            mc.spriteSheet.animNameMap = FramesCacheDict[cacheID].animNameMap;
            mc.spriteSheet.anims = FramesCacheDict[cacheID].anims;
        }
		
		foreach (AnimInfo anim in mc.spriteSheet.anims)
		{
			if(anim.name == pStageName)
				return anim.animId;
		}

        int startFrame = -1;
		
		// The helper clip is reused if it already knows the label. Otherwise a new one is created
		// for the current symbol, and the old clip's listener is removed.
		if(tmpMC != null)
			startFrame = tmpMC.getFrameLabel(pStageName);
		
		if(startFrame < 0)
		{
			if(tmpMC != null) tmpMC.removeAllEventListeners(CEvent.COMPLETE);
			tmpMC = new MovieClip(mc.swf, mc.symbolName);
			tmpMC.addEventListener(CEvent.COMPLETE, onAnimationComplete);
			startFrame = tmpMC.getFrameLabel(pStageName);
		}
		
		if(startFrame > 0)
		{
			int frameCount;
			
			int endLabelFrame = tmpMC.getFrameLabel(pStageName + "_end");
			if (endLabelFrame > 0)
			{
				// Frames run from the label to the "<stage>_end" label inclusive. Labels at 10 and
				// 14 give 5 frames with ids 9 to 13, one less than the label frames.
				frameCount = endLabelFrame - startFrame + 1;
			}
			else
			{
				frameCount = 1;
			}
			
			int animID = mc.spriteSheet.addAnim(pStageName);

			AnimInfo anim = mc.spriteSheet.anims[animID] as AnimInfo;
			anim.frameIDs = new int[frameCount];
			
			for (int i = 0; i < frameCount; i ++)
				anim.frameIDs[i] = startFrame + i - 1;
			
			if(!FramesCacheDict.ContainsKey(cacheID))
      			FramesCacheDict.Add(cacheID, new FramesCache (mc.spriteSheet.animNameMap, mc.spriteSheet.anims));

			return anim.animId;
		}
		else
		{
		
			Debug.Log("framelabel [" + pStageName + "] not found in SWF " + mc.swf + " in symbol [" + mc.symbolName + "]");
			
			// When the label is missing, every frame's label is logged so the right name can be
			// found.
			for(int i=0; i< tmpMC.totalFrames;i ++)
			{
				tmpMC.gotoAndStop(i);
				Debug.Log(tmpMC.currentLabel);
			}
		}
		
		return -1;
	}
	
	public override string AnimationFile()
	{
		return mc.swf;
	}
	
	public override bool playAnimation(PercentView newView)
	{
		currentView = newView;
		
		int animID = getAnimationID(newView.SymbolName, newView.name);
		
		if(newView.SymbolName != string.Empty) symbolName = newView.SymbolName;
		
		if(animID > -1)
		{
			bool loopAnimation = false;
			
			if(newView.mirrorLR == mirrorType.YES)
			{
				revert = true;
			}
			else if(newView.mirrorLR == mirrorType.NO)
			{
				revert = false;
			}
			else if(newView.mirrorLR == mirrorType.RANDOM)
			{
				revert = Random.value > 0.5f;
			}
				
			if(newView.loop == loopType.DELAYED)
			{
				// DELAYED replays after delayMin plus a random share of delayDelta. The first call
				// only shows the first frame and waits.
				delayTimer = Time.time + Random.value*newView.delayDelta + newView.delayMin;
                if (firstAnimationStart)
                {
                    firstAnimationStart = false;
                    mc.spriteSheet.playAnim(animID);
                    mc.spriteSheet.stop();
                    return true;
                }
			}
			else if(newView.loop == loopType.SYNC)
			{
				if(firstAnimationStart)
				{
					// SYNC waits for the next multiple of 4 seconds of game time: at 9.3 s that is
					// 12, so all synced views restart together.
					delayTimer = (Mathf.Floor(Time.time/4f)+1)*4;
					firstAnimationStart = false;
                    mc.spriteSheet.playAnim(animID);
                    mc.spriteSheet.stop();
					return true;
				}
				else
				if(delayTimer > Time.time)
				{
					// Before that boundary, a repeated call does nothing.
					return true;
				}
				
				delayTimer = (Mathf.Floor(Time.time/4f)+1)*4;
			}
			else
			if(newView.loop == loopType.PERMANENT)
			{
				loopAnimation = true;
			}
			
			mc.spriteSheet.playAnim(animID);
			// Only PERMANENT loops; the other modes play once and are restarted by Update.
			mc.spriteSheet.loop = loopAnimation;
			return true;
		}
		
		return false;
	}
	
	void onAnimationComplete(CEvent e)
	{
		gameObject.SendMessage("OnAnimationComplete", SendMessageOptions.DontRequireReceiver);
		Completed();
	}
	
	void Update()
	{
		if (currentView != null)
		{
			if (currentView.loop == loopType.DELAYED || currentView.loop == loopType.SYNC)
			{
				if(delayTimer < Time.time)
				{
					playAnimation(currentView);
				}
			}
		}
	}

}
