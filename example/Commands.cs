// The player's fingers and eyes: typed commands, one a line, turned into input for the frames (as NGUI's camera
// and the touch screen would give it) and into short reports of what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
	public static class Commands
	{
		public const string Help = "commands: click PATH | drag PATH DX DY | tap NAME | hold NAME [DX DY] | dropon PATH NAME | pan DX DY | pinch D | key escape"
			+ " | pause | resume"
			+ " | wait SECONDS | show PATH | items | entities | quit";

		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		/// <summary>Runs one command line and returns what it prints (without the game's log).</summary>
		public static string Run(string line)
		{
			string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#"))
				return "";
			// a path to click or show is the rest of the line: rows may have a space in their name ("Grid 0")
			if ((a[0] == "click" || a[0] == "show") && a.Length > 2)
				a = new[] { a[0], string.Join(" ", a.Skip(1)) };
			try
			{
				switch (a[0])
				{
					case "click": return Click(Need(a, 1));
					case "drag": return Drag(Need(a, 3), Num(a[2]), Num(a[3]));
					case "tap": return Tap(Need(a, 1), 0.1f);
					case "hold": return Tap(Need(a, 1), 1.2f);
					case "dropon": return DropOn(Need(a, 2));
					case "pan": return Pan(Num(Need(a, 2)[1]), Num(a[2]));
					case "pinch": return Pinch(Num(Need(a, 1)[1]));
					case "key": return Key(Need(a, 1));
					case "pause": Engine.Pause(true); return "paused";
					case "resume": Engine.Pause(false); Scene.Frames(5); return "resumed";
					case "wait": Scene.Advance(Num(Need(a, 1)[1])); return "time " + Time.time.ToString("0.0", inv);
					case "show": return Show(Need(a, 1));
					case "items": return Items();
					case "entities": return Entities();
					case "quit": return Quit();
					case "help": return Help;
					default: return "error: unknown command " + a[0] + " (" + Help + ")";
				}
			}
			catch (ArgumentException e)
			{
				return "error: " + e.Message;
			}
		}

		static string[] Need(string[] a, int n)
		{
			if (a.Length <= n)
				throw new ArgumentException(a[0] + " needs " + n + " argument(s)");
			return a;
		}

		static float Num(string s)
		{
			if (!float.TryParse(s, NumberStyles.Float, inv, out float f))
				throw new ArgumentException("not a number: " + s);
			return f;
		}

		static GameObject Path(string path)
		{
			GameObject go = Scene.Find(path);
			if (go == null)
				throw new ArgumentException("no object " + path);
			return go;
		}

		// ---- UI (as NGUI's camera sends its events) ----

		static void Ui(GameObject go, string message, object arg)
		{
			UICamera.currentTouchID = -1;
			UICamera.hoveredObject = go;
			if (go != null && go.activeInHierarchy)
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// The finger lifted from the interface: the field's control sees the release too, which ends the press the
		// interface took (its GUIClick flag) without a tap on the field.
		static void Released()
		{
			UICamera.hoveredObject = null;
			Control.GUIClick = false;
		}

		// NGUI's camera reaches only a shown object whose collider is on; any other press is missed.
		static string Missed(GameObject go, string path)
		{
			if (!go.activeInHierarchy)
				return "error: " + path + " is not shown";
			Collider c = go.GetComponent<Collider>();
			return c != null && c.enabled ? null : "missed: " + path + " takes no press (no collider on)";
		}

		static string Click(string[] a)
		{
			GameObject go = Path(a[1]);
			string missed = Missed(go, a[1]);
			if (missed != null)
				return missed;
			Ui(go, "OnPress", true);
			Scene.Frames(1);
			Ui(go, "OnPress", false);
			Ui(go, "OnClick", null);
			Released();
			Scene.Frames(15);
			return "clicked " + a[1];
		}

		static string Drag(string[] a, float dx, float dy)
		{
			GameObject go = Path(a[1]);
			string missed = Missed(go, a[1]);
			if (missed != null)
				return missed;
			const int steps = 5;
			Ui(go, "OnPress", true);
			Scene.Frames(1);
			for (int i = 0; i < steps; i++)
			{
				Ui(go, "OnDrag", new Vector2(dx / steps, dy / steps));
				Scene.Frames(1);
			}
			Ui(go, "OnPress", false);
			Released();
			Scene.Frames(15);
			return "dragged " + a[1];
		}

		// ---- the field (through Control: pointer, button 0) ----

		/// <summary>An entity by name, ID or path (entities live under PlayerEntities), else any shown object of that name.</summary>
		public static GameObject World(string name)
		{
			if (PlayerEntities.instance != null)
				foreach (EntityBase e in PlayerEntities.getEnteties())
					if (e.name == name || e.ID == name)
						return e.gameObject;
			GameObject go = Scene.Find(name);
			if (go != null)
				return go;
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.name == name)
					return t.gameObject;
			throw new ArgumentException("no object " + name);
		}

		static Vector3 ScreenPoint(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			Vector3 p = c != null ? c.bounds.center : go.transform.position;
			return Camera.main.WorldToScreenPoint(p);
		}

		static string Tap(string[] a, float holdSeconds)
		{
			GameObject go = World(a[1]);
			UICamera.hoveredObject = null;
			Vector3 s = ScreenPoint(go);
			Input.SetMousePosition(s);
			Scene.Frames(1);
			Input.SetMouseButton(0, true);
			Scene.Frames(1);
			Scene.Advance(holdSeconds);
			// a long press may then carry the object: the finger moves by DX, DY pixels before it lifts
			if (a.Length > 3 && a[0] == "hold")
				for (int i = 1; i <= 8; i++)
				{
					Input.SetMousePosition(s + new Vector3(Num(a[2]), Num(a[3]), 0) * (i / 8f));
					Scene.Frames(1);
				}
			Input.SetMouseButton(0, false);
			Scene.Frames(15);
			Vector3 p = go.transform.position;
			return (holdSeconds > 0.9f ? "held " : "tapped ") + a[1] + string.Format(inv, " at ({0:0},{1:0}), now at ({2:0.##},{3:0.##})", s.x, s.y, p.x, p.z);
		}

		// A menu icon pressed, dragged to the left onto the entity (the pointer follows), and released there.
		static string DropOn(string[] a)
		{
			GameObject icon = Path(a[1]);
			GameObject target = World(a[2]);
			if (!icon.activeInHierarchy)
				return "error: " + a[1] + " is not shown";
			const int steps = 8;
			Vector3 start = ScreenPoint(target) + new Vector3(320, 0, 0), at = start;
			Input.SetMousePosition(start);
			Ui(icon, "OnPress", true);
			Input.SetMouseButton(0, true);
			Scene.Frames(1);
			for (int i = 1; i <= steps + 3; i++)
			{
				// the finger follows the entity, should the camera move
				Vector3 next = start + (ScreenPoint(target) - start) * Math.Min(1f, (float)i / steps);
				Input.SetMousePosition(next);
				Ui(icon, "OnDrag", new Vector2(next.x - at.x, next.y - at.y));
				at = next;
				Scene.Frames(1);
			}
			Ui(icon, "OnPress", false);
			UICamera.hoveredObject = null;
			Input.SetMouseButton(0, false);
			Scene.Frames(15);
			return "dropped " + a[1] + " on " + a[2];
		}

		// A finger pressed at the screen's centre, moved by dx, dy pixels in five steps, and lifted.
		static string Pan(float dx, float dy)
		{
			const int steps = 5;
			Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0), camera = Camera.main.transform.position;
			UICamera.hoveredObject = null;
			Input.SetMousePosition(start);
			Input.SetMouseButton(0, true);
			Scene.Frames(1);
			for (int i = 1; i <= steps; i++)
			{
				Input.SetMousePosition(start + new Vector3(dx, dy, 0) * ((float)i / steps));
				Scene.Frames(1);
			}
			Input.SetMouseButton(0, false);
			Scene.Frames(15);
			Vector3 p = Camera.main.transform.position;
			return string.Format(inv, "panned: camera at ({0:0.##},{1:0.##}), moved by ({2:0.##},{3:0.##})", p.x, p.z, p.x - camera.x, p.z - camera.z);
		}

		// Two fingers 200 px apart around the screen's centre, moved apart (d > 0) or together by d pixels in five
		// steps, and lifted.
		static string Pinch(float d)
		{
			const int steps = 5;
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			for (int i = 0; i <= steps; i++)
			{
				float half = Math.Max(5f, 100 + d / 2 * i / steps);
				Input.SetTouches(centre - new Vector2(half, 0), centre + new Vector2(half, 0));
				Scene.Frames(1);
			}
			Input.SetTouches();
			Scene.Frames(15);
			return string.Format(inv, "pinched: camera size {0:0.##}", Camera.main.orthographicSize);
		}

		static string Key(string[] a)
		{
			if (a[1].ToLowerInvariant() != "escape")
				return "error: unknown key " + a[1];
			Input.SetKey(KeyCode.Escape, true);
			Scene.Frames(1);
			Input.SetKey(KeyCode.Escape, false);
			Scene.Frames(10);
			return Engine.quit ? "escape: the game quit" : "escape";
		}

		// ---- eyes ----

		static string Show(string[] a)
		{
			GameObject go = Path(a[1]);
			var sb = new StringBuilder();
			sb.Append(a[1]).Append(go.activeInHierarchy ? "" : " (hidden)");
			Describe(go, sb, 1);
			return sb.ToString();
		}

		// Texts, sprite names and the active children, a few levels down.
		static void Describe(GameObject go, StringBuilder sb, int depth)
		{
			foreach (UILabel l in go.GetComponents<UILabel>())
				sb.Append(" \"").Append(l.text.Replace("\n", "\\n")).Append('"');
			foreach (UISprite s in go.GetComponents<UISprite>())
				if (!string.IsNullOrEmpty(s.spriteName))
					sb.Append(" [").Append(s.spriteName).Append(']');
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject c = go.transform.GetChild(i).gameObject;
				if (!c.activeSelf)
					continue;
				sb.Append('\n').Append(new string(' ', 2 * depth)).Append(c.name);
				if (depth < 4)
					Describe(c, sb, depth + 1);
			}
		}

		static string Items()
		{
			if (PlayerItems.instance == null || Player.instance == null)
				return "error: no player";
			var sb = new StringBuilder();
			sb.Append("level ").Append(Player.instance.level).Append(", experience ").Append(Player.instance.experience);
			JSONObject list = new JSONObject(PlayerItems.Serialize());
			if (list.list != null)
				foreach (JSONObject item in list.list)
					sb.Append('\n').Append(item.GetField("type").str).Append(' ').Append(PlayerItems.itemCount(item.GetField("type").str));
			return sb.ToString();
		}

		static string Entities()
		{
			if (PlayerEntities.instance == null)
				return "error: no farm";
			var sb = new StringBuilder();
			EntityBase[] all = PlayerEntities.getEnteties();
			sb.Append(all.Length).Append(" entities");
			foreach (EntityBase e in all)
			{
				long left = e.currentTimer - Clocks.time;
				sb.Append('\n').Append(e.name).Append(' ').Append(e.ID).Append(' ').Append(e.WhoAmI)
					.Append(" state=").Append(e.currentState != null ? e.currentState.name : "-");
				if (e.currentTimer > 0 && left > 0)
					sb.Append(" left=").Append(left).Append('s');
				Vector3 p = e.transform.position;
				sb.Append(string.Format(inv, " at ({0:0.##},{1:0.##})", p.x, p.z));
			}
			return sb.ToString();
		}

		/// <summary>Quits through the game's own path: Escape (closing open windows first), else the pause that
		/// saves the profile.</summary>
		static string Quit()
		{
			for (int i = 0; i < 5 && !Engine.quit; i++)
				Key(new[] { "key", "escape" });
			if (!Engine.quit)
			{
				Engine.Pause(true);
				Engine.Quit();
				return "quit (saved on pause)";
			}
			return "quit";
		}
	}
}
