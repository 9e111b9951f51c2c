/*
 * Anim drives a sprite-sheet movie clip component on the same object. On Awake it stops playback
 * and builds one named animation per entry in Stages, using the clip's frame labels. The resulting
 * name map and animation list are cached per symbol name in a static dictionary that every
 * instance shares, so later objects with that symbol reuse them. play picks an animation by index
 * or name and sets looping. changeSymbolTo swaps the swf and symbol, re-initialises the component,
 * and rebuilds or reuses the animations the same way.
 */
using UnityEngine;
using pumpkin.display;
using System.Collections;
using System.Collections.Generic;

public class Anim : MonoBehaviour
{
	public string[] Stages;

	private SpriteSheetMovieClipBehaviour mc;

    private class FramesCache {
        public Hashtable animNameMap;
        public ArrayList anims;
        public FramesCache(Hashtable pAnimNameMap, ArrayList pAnims)
        {
            animNameMap = pAnimNameMap;
            anims = pAnims;
        }
    }
    /// <summary>
    /// Shared across all Anim instances and keyed only by symbol name; entries are added but never
    /// removed.
    /// </summary>
    private static Dictionary<string, FramesCache> FramesCacheDict = new Dictionary<string, FramesCache>();

    private void Awake()
    {
        mc = GetComponent<SpriteSheetMovieClipBehaviour>();
        // Playback stays stopped until play is called.
        mc.spriteSheet.stop();
		ParseAnimations();
    }

	public void play(int id, bool loop = false)
	{
        mc.spriteSheet.playAnim(id);
        mc.spriteSheet.loop = loop;
	}
	
	public void play(string name, bool loop = false)
	{
        mc.spriteSheet.playAnim(name);
        mc.spriteSheet.loop = loop;
	}

    public void changeSymbolTo(string swf, string symbolName)
    {
        mc.swf = swf;
        mc.symbolName = symbolName;
        // The component must be re-initialised for the new symbol before ParseAnimations writes
        // into its spriteSheet.
        mc.Awake();
        mc.spriteSheet.stop();
        ParseAnimations();
    }

    private void ParseAnimations() {
        if (FramesCacheDict.ContainsKey(mc.symbolName))
        {
            // On a cache hit the sheet receives the same Hashtable and ArrayList objects, so every
            // sheet using this symbol shares them.
            mc.spriteSheet.animNameMap = FramesCacheDict[mc.symbolName].animNameMap;
            mc.spriteSheet.anims = FramesCacheDict[mc.symbolName].anims;
        }
        else
        {
            MovieClip clip = new MovieClip(mc.swf, mc.symbolName);
            foreach (string name in Stages)
            {
                int frame = clip.getFrameLabel(name);

                // A label counts as found only when getFrameLabel returns a positive frame; Stages
                // entries without a label are skipped.
                if (frame > 0)
                {
                    int frame_count;
                    int last_frame = clip.getFrameLabel(name + "_end");
                    if (last_frame > 0)
                    {
                        // Example: label at frame 5 and "_end" at frame 8 give 4 frames, and the
                        // loop below stores IDs 4 to 7, turning 1-based frames into 0-based IDs.
                        frame_count = last_frame - frame + 1;
                    }
                    else
                        frame_count = 1;
                    int animNumber = mc.spriteSheet.addAnim(name);
                    AnimInfo anim = mc.spriteSheet.anims[animNumber] as AnimInfo;
                    anim.frameIDs = new int[frame_count];
                    for (int i = 0; i < frame_count; i++)
                    {
                        anim.frameIDs[i] = frame + i - 1;
                    }
                }
            }
            // The cache entry reflects the Stages of whichever instance first parsed this symbol.
            FramesCacheDict.Add(mc.symbolName, new FramesCache(mc.spriteSheet.animNameMap, mc.spriteSheet.anims));
        }

    }
}
