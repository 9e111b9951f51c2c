// Stand-in for NGUI 2.x UISprite: a widget showing the named sprite of an atlas (the name only).
public class UISprite : UIWidget
{
	public string spriteName;
}
