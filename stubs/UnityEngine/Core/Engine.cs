// The engine's frame loop (not a Unity name): runs the life-cycle messages, coroutines and deferred
// destruction in simulated time. The host (example or tests) calls Frame, Pause and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();	// live, in creation order
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static bool quit;

		public static void Frame(float seconds)
		{
			Time.realtimeSinceStartup += seconds;
			Time.deltaTime = seconds;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> pending;
			while ((pending = Behaviours(b => Running(b) && !b.started)).Count > 0)
				foreach (MonoBehaviour b in pending)
					if (Running(b) && !b.started)
					{
						b.started = true;
						Call(b, "Start");
					}
			CallAll("FixedUpdate");
			Physics.Step();
			RunCoroutines(c => c.waitFor is WaitForFixedUpdate && Time.frameCount > c.yieldFrame);
			CallAll("Update");
			RunCoroutines(DueAfterUpdate);
			CallAll("LateUpdate");
			Renderer.Cull();
			CallAll("OnGUI");
			RunCoroutines(c => c.waitFor is WaitForEndOfFrame);
			List<KeyValuePair<Object, float>> due = doomed.FindAll(d => d.Value <= Time.time);
			doomed.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due)
				DestroyNow(d.Key);
			Input.NextFrame();
		}

		// Destroys every object at once and starts again from time 0 (between scenes and tests).
		public static void Reset()
		{
			while (objects.Count > 0)
				DestroyNow(objects[0]);
			coroutines.Clear();
			doomed.Clear();
			Time.time = Time.deltaTime = 0;	// realtimeSinceStartup goes on: the game's clock is built on it
			Time.frameCount = 0;
			quit = false;
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours(b => b.awoken && b.m_go.activeInHierarchy))
				if (!b.destroyed && b.m_go.activeInHierarchy)
					Call(b, "OnApplicationPause", paused);
		}

		public static void Quit()
		{
			quit = true;
		}

		static bool Running(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.m_go.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours(Predicate<MonoBehaviour> match)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour b && match(b))
						list.Add(b);
			return list;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in Behaviours(b => b.started && Find(b.GetType(), message).Length > 0))
				if (Running(b))
					Call(b, message);
		}

		// Awake for those not yet awake, then OnEnable for the enabled ones (objects just activated).
		internal static void Activate(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour b in list)
				if (!b.awoken && !b.destroyed && b.m_go.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			foreach (MonoBehaviour b in list)
				if (Running(b))
					Call(b, "OnEnable");
		}

		// Applies a change of activity or parent below t and sends OnDisable / Awake / OnEnable to the
		// objects whose activeInHierarchy it changes; objects that go inactive lose their coroutines.
		internal static void ChangeHierarchy(Transform t, Action change)
		{
			List<GameObject> tree = t.m_go.Hierarchy(true);
			List<bool> was = tree.ConvertAll(go => go.activeInHierarchy);
			change();
			var woken = new List<MonoBehaviour>();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == was[i])
					continue;
				foreach (MonoBehaviour b in tree[i].GetComponents<MonoBehaviour>())
					if (now)
						woken.Add(b);
					else if (b.awoken)
					{
						if (b.enabled)
							Call(b, "OnDisable");
						StopCoroutines(b);
					}
			}
			Activate(woken);
		}

		internal static void Destroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
				return;
			}
			var gone = new List<Component>();
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Hierarchy(true);
				foreach (GameObject g in tree)
					gone.AddRange(g.components);
				Transform parent = go.transform.m_parent;
				Retire(gone);
				if (parent != null)
					parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
					g.destroyed = true;
				objects.RemoveAll(g => g.destroyed);
			}
			else if (obj is Component c)
			{
				gone.Add(c);
				Retire(gone);
				c.m_go.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		// OnDisable (the enabled, active ones) then OnDestroy (the woken ones), then marks them destroyed.
		static void Retire(List<Component> gone)
		{
			var behaviours = gone.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
			foreach (MonoBehaviour b in behaviours.FindAll(Running))
				Call(b, "OnDisable");
			foreach (MonoBehaviour b in behaviours)
			{
				StopCoroutines(b);
				if (b.awoken)
					Call(b, "OnDestroy");
			}
			foreach (Component c in gone)
				c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.m_go.activeInHierarchy && !owner.destroyed)
				return Begin(owner, routine);
			Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
			return null;
		}

		static Coroutine Begin(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner))
					c.done = true;
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				more = false;
			}
			if (c.done)
				return;
			if (!more)
			{
				c.done = true;
				foreach (Coroutine waiting in coroutines.ToArray())
					if (waiting.waitFor == c && !waiting.done)
						Step(waiting);	// a coroutine waiting on this one goes on at once
				return;
			}
			object wait = c.routine.Current;
			if (wait is IEnumerator nested)
				wait = Begin(c.owner, nested);
			if (wait is WaitForSeconds w)
				c.resumeTime = Time.time + w.seconds;
			c.waitFor = wait;
			c.yieldFrame = Time.frameCount;
		}

		static bool DueAfterUpdate(Coroutine c)
		{
			if (Time.frameCount <= c.yieldFrame || c.waitFor is WaitForEndOfFrame || c.waitFor is WaitForFixedUpdate)
				return false;
			if (c.waitFor is WaitForSeconds)
				return Time.time >= c.resumeTime;
			if (c.waitFor is WWW www)
				return www.isDone;
			return !(c.waitFor is Coroutine nested) || nested.done;
		}

		static void RunCoroutines(Predicate<Coroutine> due)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && due(c))
					Step(c);
			coroutines.RemoveAll(c => c.done);
		}

		// The methods named message that a behaviour's type answers to: those of the most derived class that
		// declares one (public or not, with no or one parameter).
		static MethodInfo[] Find(Type type, string message)
		{
			if (methods.TryGetValue((type, message), out MethodInfo[] found))
				return found;
			found = new MethodInfo[0];
			for (Type t = type; t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
				found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					m => m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
			methods[(type, message)] = found;
			return found;
		}

		internal static void Call(MonoBehaviour b, string message, object arg = null)
		{
			Invoke(b, Find(b.GetType(), message), arg);
		}

		// Calls the method (with the argument if it takes one); an exception is logged, as Unity does, and a
		// returned IEnumerator runs as a coroutine.
		static bool Invoke(MonoBehaviour b, MethodInfo[] found, object arg)
		{
			if (found.Length == 0)
				return false;
			MethodInfo m = Array.Find(found, x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? found[0];
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine)
					StartCoroutine(b, routine);
			}
			catch (Exception e)
			{
				Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
			}
			return true;
		}

		internal static void Send(List<GameObject> targets, string message, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
					if (!b.destroyed && Invoke(b, Find(b.GetType(), message), value))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + message + " has no receiver!");
		}
	}
}
