// Stand-in for the swf renderer's components: MovieClipBehaviour, StaticMovieClipBehaviour and
// SpriteSheetMovieClipBehaviour. They hold what was set; nothing is drawn. A clip draws through a
// MeshRenderer on its object, added when missing.
using UnityEngine;
using pumpkin.display;

public class MovieClipBehaviour : MonoBehaviour
{
	public string swf;
	public string symbolName;
	public int gotoAndStopFrame;
	public MovieClip movieClip;

	// Public so the game can call it again after changing swf, symbol or frame.
	public virtual void Awake()
	{
		movieClip = new MovieClip(swf, symbolName);
		movieClip.gotoAndStop(gotoAndStopFrame);
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}
}

public class StaticMovieClipBehaviour : MovieClipBehaviour
{
	public Vector2 drawScale = Vector2.one;

	public void renderFrame()
	{
	}
}

public class SpriteSheetMovieClipBehaviour : MovieClipBehaviour
{
	public bool playing = true;
	SpriteSheetMovieClip sheet;

	public SpriteSheetMovieClip spriteSheet
	{
		get
		{
			// A clone made by Instantiate gets its own sheet.
			if (sheet == null || !ReferenceEquals(sheet.owner, this))
				sheet = new SpriteSheetMovieClip(this);
			return sheet;
		}
	}

	public override void Awake()
	{
		base.Awake();
		sheet = new SpriteSheetMovieClip(this);
	}
}
