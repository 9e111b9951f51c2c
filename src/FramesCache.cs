/*
 * Pairs an animation name table with an animation list, storing both references as given.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class FramesCache
{
  public Hashtable animNameMap;
  public ArrayList anims;

  public FramesCache (Hashtable pAnimNameMap, ArrayList pAnims)
  {
    animNameMap = pAnimNameMap;
    anims = pAnims;
  }
}
