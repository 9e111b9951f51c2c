// Stand-in for NGUI 2.x UISlicedSprite: a sprite drawn in nine slices.
public class UISlicedSprite : UISprite
{
}
