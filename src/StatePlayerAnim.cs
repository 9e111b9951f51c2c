/*
 * Plays a state's animation by name through an Animator trigger, or through the legacy Animation
 * component when there is no Animator, and can report completion.
 */
using UnityEngine;
using System.Collections;

public class StatePlayerAnim : StatePlayer
{
  Animator animator;
  public bool  progress;

  void Awake ()
  {
    base.Awake();
    animator = GetComponent<Animator>();
  }

  public override bool playAnimation (PercentView newView)
  {
    if(!gameObject.activeSelf) {
      gameObject.SetActive(true);
    }

    symbolName = newView.name;
    StartCoroutine (WaitForAnimation (newView.name));
    return true;
  }

  private IEnumerator WaitForAnimation ( string pName )
  {
    if (animator != null) {
      animator.SetTrigger (pName);
    } else {
      animation.Play(pName);	
    }

    // Completion fires only when progress is still set after this wait, and then only once the
    // flag has been cleared.
    yield return new WaitForSeconds(1.0f); // for delegate call subscriptions to finish
    if (progress) {
      while(progress) yield return null;
      Completed();
    }
  }

  public override string AnimationFile ()
  {
    return string.Empty;
  }
}
