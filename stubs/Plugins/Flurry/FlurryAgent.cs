// Stand-in for the Flurry analytics plug-in (namespaces VelriLix and VelriLix.Flurry): events are printed.
using System.Collections.Generic;
using System.Linq;

namespace VelriLix
{
}

namespace VelriLix.Flurry
{
	public static class FlurryAgent
	{
		public static void logEvent(string name, Dictionary<string, string> pars, bool timed)
		{
			string args = pars == null ? string.Empty : string.Join(",", pars.Select(p => p.Key + "=" + p.Value));
			UnityEngine.Debug.Log("Flurry: " + name + " {" + args + "}" + (timed ? " (timed)" : string.Empty));
		}

		public static void endTimedEvent(string name)
		{
			UnityEngine.Debug.Log("Flurry: end " + name);
		}
	}
}
