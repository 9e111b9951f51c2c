/*
 * Slides its object in from 300 units below over 0.4 s, or out to 150 below over 0.2 s. When the
 * tween ends, it sends OnShow or OnHide by SendMessage, which FriendsMenu and FriendsWindow
 * handle.
 */
using UnityEngine;

public class FriendsTween : ShowHideTweener
{
    public override void Show()
    {
       
		TweenPosition pos = TweenPosition.Begin(gameObject, 0.4f, new Vector3(0.01f, 0.01f, 0.01f));
		pos.from = new Vector3(0, -300, 0);
		pos.method = UITweener.Method.EaseOut;
		
		pos.onFinished=delegate(UITweener tween){
				SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
		};
    }

    public override void Hide()
    {
			
		TweenPosition pos = TweenPosition.Begin(gameObject, 0.2f, new Vector3(0, -150, 0));
		pos.from = new Vector3(0.01f, 0.01f, 0.01f);
		pos.method = UITweener.Method.EaseIn;	
		pos.onFinished=delegate(UITweener tween){
			SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);
        };
    }
}
