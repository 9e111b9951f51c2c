// Stand-in for Unity's Animation and Animator: what is played or triggered is kept; nothing moves.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		/// <summary>The name of the last clip played or faded to.</summary>
		public string lastPlayed { get; private set; }

		public bool Play(string animation) { lastPlayed = animation; return true; }
		public void CrossFade(string animation) { lastPlayed = animation; }
	}

	public class Animator : Behaviour
	{
		/// <summary>The last trigger set.</summary>
		public string lastTrigger { get; private set; }

		public void SetTrigger(string name) { lastTrigger = name; }
	}
}
