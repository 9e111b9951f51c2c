// Helper of the stand-ins for the tween library and the swf renderer: a hidden object whose Update
// drives them over the engine's frames.
using System;
using UnityEngine;

namespace StandIns
{
	internal class FrameHook : MonoBehaviour
	{
		static FrameHook current;
		static int generation;
		internal static event Action frame;

		// Makes sure the driver exists and returns its generation. A new generation (the old object
		// was destroyed, e.g. by a reset of the engine) tells the callers to drop their old state.
		internal static int Ensure()
		{
			if (current == null)
			{
				current = new GameObject("StandInDriver").AddComponent<FrameHook>();
				generation++;
			}
			return generation;
		}

		void Update()
		{
			if (frame != null)
				frame();
		}
	}
}
