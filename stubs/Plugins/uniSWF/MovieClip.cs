// Stand-in for the swf renderer's core (namespaces pumpkin.display, pumpkin.events, pumpkin.swf, pumpkin.ui).
// Nothing is drawn: every label names a part at frame 1 of a blank clip. A sprite sheet that plays a part
// that does not loop ends it at once, and on the next frame the clips of the same swf listening for
// COMPLETE receive it; a looping part never ends.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;

namespace pumpkin.events
{
	public class CEvent
	{
		public const string COMPLETE = "complete";
		public string type;
		public object target;

		public CEvent(string type, object target)
		{
			this.type = type;
			this.target = target;
		}
	}

	public delegate void CEventHandler(CEvent e);
}

namespace pumpkin.display
{
	public class MovieClip
	{
		internal string swf;
		string symbolName;
		Dictionary<string, List<CEventHandler>> listeners = new Dictionary<string, List<CEventHandler>>();

		public MovieClip(string swf, string symbolName)
		{
			this.swf = swf;
			this.symbolName = symbolName;
		}

		public int currentFrame { get; set; }

		public int totalFrames
		{
			get { return 1; }
		}

		public string currentLabel
		{
			get { return null; }
		}

		// Frame of a label, 0 when there is none: every label sits on frame 1.
		public int getFrameLabel(string label)
		{
			return string.IsNullOrEmpty(label) ? 0 : 1;
		}

		public void gotoAndStop(int frame)
		{
			currentFrame = frame;
		}

		public void setSymbolName(string name)
		{
			symbolName = name;
		}

		public void addEventListener(string type, CEventHandler handler)
		{
			if (!listeners.ContainsKey(type))
				listeners[type] = new List<CEventHandler>();
			listeners[type].Add(handler);
			ClipClock.Listen(this);
		}

		public void removeAllEventListeners(string type)
		{
			listeners.Remove(type);
			if (listeners.Count == 0)
				ClipClock.Unlisten(this);
		}

		// False once no handler is left (handlers of destroyed objects are dropped).
		internal bool Dispatch(string type)
		{
			List<CEventHandler> list;
			if (listeners.TryGetValue(type, out list))
			{
				foreach (CEventHandler h in list.ToArray())
				{
					Object owner = h.Target as Object;
					if ((object)owner != null && owner == null)
						list.Remove(h);
					else
						h(new CEvent(type, this));
				}
			}
			if (list != null && list.Count == 0)
				listeners.Remove(type);
			return listeners.Count > 0;
		}
	}

	public class AnimInfo
	{
		public string name;
		public int animId;
		public int[] frameIDs;
	}

	// The sprite sheet of a SpriteSheetMovieClipBehaviour: named parts that can be played.
	public class SpriteSheetMovieClip
	{
		internal MovieClipBehaviour owner;
		internal int serial;
		public ArrayList anims = new ArrayList();
		public Hashtable animNameMap = new Hashtable();
		public bool loop;

		internal SpriteSheetMovieClip(MovieClipBehaviour owner)
		{
			this.owner = owner;
		}

		public int addAnim(string name)
		{
			AnimInfo a = new AnimInfo { name = name, animId = anims.Count, frameIDs = new int[0] };
			anims.Add(a);
			animNameMap[name] = a.animId;
			return a.animId;
		}

		public void playAnim(int id)
		{
			if (id < 0 || id >= anims.Count)
				return;
			serial++;
			ClipClock.Started(this);
		}

		public void playAnim(string name)
		{
			if (animNameMap.ContainsKey(name))
				playAnim((int)animNameMap[name]);
		}

		public void stop()
		{
			serial++;
		}
	}

	// Ends the parts played by sprite sheets on the next frame and tells the listening clips.
	internal static class ClipClock
	{
		class Part
		{
			public SpriteSheetMovieClip sheet;
			public int serial;
			public string swf;
			public int frame;
		}

		static List<MovieClip> listening = new List<MovieClip>();
		static List<Part> parts = new List<Part>();
		static int generation;

		static ClipClock()
		{
			StandIns.FrameHook.frame += Update;
		}

		static void Touch()
		{
			int g = StandIns.FrameHook.Ensure();
			if (g != generation)
			{
				// The engine was reset: clips and parts of the old scene are gone.
				listening.Clear();
				parts.Clear();
				generation = g;
			}
		}

		internal static void Listen(MovieClip clip)
		{
			Touch();
			if (!listening.Contains(clip))
				listening.Add(clip);
		}

		internal static void Unlisten(MovieClip clip)
		{
			listening.Remove(clip);
		}

		internal static void Started(SpriteSheetMovieClip sheet)
		{
			Touch();
			parts.Add(new Part { sheet = sheet, serial = sheet.serial, swf = sheet.owner.swf, frame = Time.frameCount });
		}

		static void Update()
		{
			foreach (Part p in parts.ToArray())
			{
				if (Time.frameCount <= p.frame)
					continue;
				parts.Remove(p);
				// Stopped, replaced by another part, or looping: it does not end.
				if (p.sheet.serial != p.serial || p.sheet.loop)
					continue;
				p.sheet.serial++;
				foreach (MovieClip c in listening.ToArray())
					if (c.swf == p.swf && !c.Dispatch(CEvent.COMPLETE))
						listening.Remove(c);
			}
		}
	}
}

namespace pumpkin.swf
{
	public class TextureManager
	{
		public static TextureManager instance = new TextureManager();
		// No swf textures are loaded, so no materials are known.
		public Dictionary<string, Material> materials = new Dictionary<string, Material>();
	}
}

namespace pumpkin.ui
{
}
