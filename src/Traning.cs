using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The tutorial: the steps of Resources/traning.txt run in their order (one a line: state, face,
/// shown button, awaited action, its object as "ENTITYTYPE:PLAINTSTATE", "ENTITYTYPE" or "-", allowed
/// actions as "ACTION" or "ACTION=param" or "-", text key, English text). While a step runs only
/// the actions it allows or awaits are enabled, and the awaited action moves it on; after the last
/// step the state is END_FIRST_TRANING and every action is enabled.
/// </summary>
public static class Traning
{
	class Step
	{
		public TranStateNums state;
		public string face;
		public string button;
		public EnableAction wait;
		public string target;
		public string[] allow;
		public string key;
		public string text;
	}

	static List<Step> steps = load();
	// A new player starts at the first step.
	static TranStateNums state = steps[0].state;

	static List<Step> load()
	{
		List<Step> res = new List<Step>();
		string[] lines = Tables.GetTable("traning").lines;
		for (int i = 1; i < lines.Length; i++)
		{
			string[] f = lines[i].Split('\t');
			if (f.Length < 8)
				continue;
			Step s = new Step();
			s.state = (TranStateNums)Enum.Parse(typeof(TranStateNums), f[0]);
			s.face = f[1];
			s.button = f[2];
			s.wait = (EnableAction)Enum.Parse(typeof(EnableAction), f[3]);
			s.target = f[4];
			s.allow = f[5].Split(',');
			s.key = f[6];
			s.text = f[7];
			res.Add(s);
		}
		return res;
	}

	static Step current
	{
		get { return steps.Find(s => s.state == state); }
	}

	public static bool Active
	{
		get { return current != null; }
	}

	/// <summary>
	/// The state name that Profile saves; setting "" starts the tutorial anew (a new player).
	/// </summary>
	public static string serialized
	{
		get { return state.ToString(); }
		set { state = string.IsNullOrEmpty(value) ? steps[0].state : (TranStateNums)Enum.Parse(typeof(TranStateNums), value); }
	}

	public static bool isEnabled(EnableAction a, string param = "")
	{
		Step s = current;
		return s == null || s.wait == a || allowed(s, a, param);
	}

	static bool allowed(Step s, EnableAction a, string param)
	{
		return Array.IndexOf(s.allow, a.ToString()) >= 0 || Array.IndexOf(s.allow, a + "=" + param) >= 0;
	}

	/// <summary>
	/// Returns true when the running step takes the action: the awaited action on its object
	/// starts the next step, an allowed one passes as it is.
	/// </summary>
	public static bool changeState(EnableAction a, GameObject target = null)
	{
		Step s = current;
		if (s == null)
			return false;
		EntityBase e = target != null ? target.GetComponent<EntityBase>() : null;
		string param = e != null ? e.WhoAmI + ":" + e.ActionState() : string.Empty;
		if (s.wait != a || (s.target != "-" && s.target != param && !param.StartsWith(s.target + ":")))
			return allowed(s, a, param);
		int next = steps.IndexOf(s) + 1;
		state = next < steps.Count ? steps[next].state : TranStateNums.END_FIRST_TRANING;
		Debug.Log("traning: " + state);
		Resume();
		if (!Active)
			Profile.instance.saveNow(true, false, "traning done");
		return true;
	}

	/// <summary>
	/// Shows the running step in the tutorial window, or closes the window when none runs; the
	/// field takes input only where the step allows CONTROL.
	/// </summary>
	public static void Resume()
	{
		TraningWindow w = GUID.instance.traningWindow;
		Step s = current;
		if (s == null)
		{
			w.visible = false;
			// the coin and ruby panel hides itself while the tutorial runs (GUIMoneyRuby.OnEnable)
			GUID.instance.GetComponentsInChildren<GUIMoneyRuby>(true)[0].gameObject.SetActive(true);
			Control.Enable();
			return;
		}
		w.UItext.text = text(s.key, s.text);
		w.UIbuttonText.text = text("TRAN_OK", "OK");
		w.faceInit(s.face);
		w.Button.SetActive(s.button == "Button");
		w.CarBut.SetActive(s.button == "CarBut");
		w.SpeedBut.SetActive(s.button == "SpeedBut");
		w.ButBuild.SetActive(s.button == "ButBuild");
		w.ButNotBuild.SetActive(s.button == "ButNotBuild");
		w.visible = true;
		if (isEnabled(EnableAction.CONTROL))
			Control.Enable();
		else
			Control.Disable();
	}

	/// <summary>
	/// Ends the tutorial at once (a profile restored from the server).
	/// </summary>
	public static void Stop()
	{
		state = TranStateNums.END_FIRST_TRANING;
		Resume();
	}

	// The language file's text for the key, else the English text of the step file.
	static string text(string key, string english)
	{
		string res = Language.GetValue(key);
		return res == key ? english : res;
	}
}
