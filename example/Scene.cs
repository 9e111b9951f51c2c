// The example's scene: builds the game's objects from Resources/scene.txt, world.txt and prefabs.txt (format in
// the README), as Unity would load them from the scene and the prefabs, then runs the frames in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>
	/// All state here is static and shared by every call: Build fills prefabs, roots, pending and
	/// built, Load then activates the roots, and Find and FromString read the built objects, so
	/// only one scene exists at a time and each Load replaces it.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// Read in this order; a missing file is skipped, and scene roots of equal order keep the
		/// file order because the sort is stable.
		/// </summary>
		public static readonly string[] Files = { "prefabs", "scene", "world" };
		/// <summary>
		/// Thirty frames per simulated second, so Load's cap of 1800 frames is 60 seconds.
		/// </summary>
		public const float Step = 1f / 30f;

		/// <summary>
		/// NonPublic lets the JSON set private fields and properties as well as public ones.
		/// </summary>
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		/// <summary>
		/// The one assembly whose types are searched for component names, whose statics are reset
		/// and whose classes count as serializable.
		/// </summary>
		static readonly Assembly game = typeof(Engine).Assembly;
		// Services a test may set before a start: a restart of the program would not clear them either way.
		static readonly string[] keepStatics = { "BillingStore", "SocialNetwork", "NerdGPG" };

		/// <summary>
		/// Inactive parent of every prefab, so the templates are never active in the hierarchy;
		/// having no parent, it is also a root that Find sees as "Prefabs".
		/// </summary>
		static GameObject prefabHolder;
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		/// <summary>
		/// Scene roots with their sort order and whether Load should activate them.
		/// </summary>
		static readonly List<(GameObject go, int order, bool active)> roots = new List<(GameObject, int, bool)>();
		static readonly List<(object target, JsonElement json)> pending = new List<(object, JsonElement)>();
		/// <summary>
		/// Every component added, given Unity-style defaults after its JSON fields are set.
		/// </summary>
		static readonly List<Component> built = new List<Component>();
		/// <summary>
		/// Built on first use from the game assembly and kept for later loads.
		/// </summary>
		static Dictionary<string, Type> types;

		/// <summary>Starts the game as a new run of the program: clears the engine and the game's statics, uses
		/// saveFolder for the saved data, builds and activates the scene, and runs frames until the loader is gone
		/// (at most 60 simulated seconds). server overrides the settings' address ("" plays offline).</summary>
		public static void Load(string saveFolder, string server = null)
		{
			// the game parses and prints numbers in the invariant form, as on the devices
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			// Statics first: on the first run this only notes their values, on later runs it puts
			// them back before anything is built.
			ResetStatics();
			Engine.Reset();
			// The full path keeps the save folder fixed even if the current directory changes
			// later.
			Directory.CreateDirectory(saveFolder);
			Application.persistentDataPath = Path.GetFullPath(saveFolder);
			Build();
			// Roots were built inactive; they are activated here in ascending order, so a lower
			// order wakes first, and roots marked inactive stay off.
			foreach (var r in roots.OrderBy(r => r.order).ToList())
			{
				if (r.active)
					r.go.SetActive(true);
				// Set after each activation once the profile exists, so the override is in place
				// before the next roots wake; null keeps the settings' address.
				if (server != null && Profile.instance != null)
					Profile.Server = server;
			}
			// Stops as soon as Started holds, else after 1800 × Step = 60 simulated seconds; the
			// 10 frames after it run either way unless the engine quits.
			for (int i = 0; i < 1800 && !Started; i++)
				Frame(Step);
			Frames(10);
		}

		/// <summary>The start is over: the profile is loaded and the loader hidden.</summary>
		public static bool Started
		{
			// A missing preloader counts as hidden.
			get { return Profile.loaded && (preloader.instance == null || !preloader.instance.gameObject.activeInHierarchy); }
		}

		public static void Frames(int n, float step = Step)
		{
			for (int i = 0; i < n && !Engine.quit; i++)
				Frame(step);
		}

		// One frame, once the server has answered what the game asked (at most 5 s): the frames run only
		// during a command, while the network answers in real time.
		static void Frame(float step)
		{
			// Waits at most 500 × 10 ms = 5 s of real time; after that the frame runs with the
			// request still open.
			for (int i = 0; i < 500 && WWW.InFlight > 0; i++)
				System.Threading.Thread.Sleep(10);
			Engine.Frame(step);
		}

		/// <summary>Advances simulated time: short frames for the first seconds, then longer ones (up to 5 s).</summary>
		public static void Advance(float seconds)
		{
			float done = 0;
			// The 1e-4 margin keeps float rounding from adding a last tiny frame.
			while (done < seconds - 1e-4f && !Engine.quit)
			{
				// Advance(60), for example, takes about 30 frames of 0.1 s, then 54 of 0.5 s up to
				// 30 s, then 6 of 5 s.
				float step = done < 3 ? 0.1f : done < 30 ? 0.5f : 5f;
				// The last step is cut so the total ends at seconds: Advance(0.25) runs 0.1, 0.1
				// and 0.05.
				step = Math.Min(step, seconds - done);
				Frame(step);
				done += step;
			}
		}

		/// <summary>A live object by its path of names from a root ("GUID/Bank/OkButton", "Name[1]" for the second
		/// child of that name), inactive ones too; null if there is none.</summary>
		public static GameObject Find(string path)
		{
			// Leading and trailing slashes are ignored; the first part must equal a root's name
			// exactly, with no [n] index.
			string[] parts = path.Trim('/').Split('/');
			// Every root of that name is tried in turn, so a later one is used when an earlier one
			// lacks the rest of the path.
			foreach (Transform root in Roots())
			{
				if (root.name != parts[0])
					continue;
				Transform t = root;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = Child(t, parts[i]);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>The path of names from the root to the object.</summary>
		public static string PathOf(GameObject go)
		{
			// Names only, without [n] indexes: for the second of two siblings named alike, Find on
			// this path returns the first.
			string p = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				p = t.name + "/" + p;
			return p;
		}

		// A child by name; "Name[2]" is the third child of that name.
		static Transform Child(Transform t, string name)
		{
			// open > 0 keeps a name that is only "[n]" literal, and brackets holding no number
			// stay part of the name.
			int n = 0, open = name.LastIndexOf('[');
			if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n))
				name = name.Substring(0, open);
			// n counts the matches still to skip; the name test comes first, so other names don't
			// use it up. With children A, B, A, A and "A[2]": the first A leaves 1, B is passed,
			// the second A leaves 0 and the third A is returned. A negative index never matches
			// and gives null.
			for (int i = 0; i < t.childCount; i++)
				if (t.GetChild(i).name == name && n-- == 0)
					return t.GetChild(i);
			return null;
		}

		static IEnumerable<Transform> Roots()
		{
			// Inactive objects are included, so roots not yet activated and the Prefabs holder
			// with its templates are searched too.
			foreach (Transform t in (Transform[])Resources.FindObjectsOfTypeAll(typeof(Transform)))
				if (t.parent == null)
					yield return t;
		}

		// ---- statics ----

		// A new run of the program starts with the game's static fields as they were declared: their first values
		// are noted once (collections copied) and put back at every start.
		static List<(FieldInfo field, object value)> statics;

		static void ResetStatics()
		{
			// The first call only notes values and changes nothing: the program has just started,
			// so they are the declared ones.
			if (statics == null)
			{
				statics = new List<(FieldInfo, object)>();
				foreach (Type t in game.GetTypes())
				{
					// Skipped: types in a namespace (this example's own and libraries'), open
					// generics, compiler-made types whose names hold '<', the services in
					// keepStatics, enums and delegates.
					if (t.Namespace != null || t.IsGenericTypeDefinition || t.Name.Contains('<') || keepStatics.Contains(t.Name) || t.IsEnum || typeof(Delegate).IsAssignableFrom(t))
						continue;
					try
					{
						// Runs the static constructor now so the noted values are the initialized
						// ones; it never runs again, so later starts depend on the note.
						System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
						// Constants are left out, as they cannot be set.
						foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsLiteral)
								statics.Add((f, Copy(f.GetValue(null))));
					}
					catch (Exception e)
					{
						// A failure leaves that type's remaining fields unnoted, so they are not
						// reset at later starts.
						Console.WriteLine("example: cannot note the statics of " + t.Name + ": " + e.GetBaseException().Message);
					}
				}
				return;
			}
			foreach (var (f, value) in statics)
			{
				// Plain fields get a new copy each time, so the game never changes the noted
				// value.
				if (!f.IsInitOnly)
					f.SetValue(null, Copy(value));
				else if (f.GetValue(null) is IList list && value is IList first && !list.IsFixedSize)
				{
					// A readonly list or dictionary keeps its object and is refilled in place with
					// the noted items, which are not copied; readonly arrays are fixed-size and,
					// like other readonly values, are left as they are.
					list.Clear();
					foreach (object o in first)
						list.Add(o);
				}
				else if (f.GetValue(null) is IDictionary dict && value is IDictionary firstDict)
				{
					dict.Clear();
					foreach (DictionaryEntry e in firstDict)
						dict.Add(e.Key, e.Value);
				}
			}
		}

		static object Copy(object v)
		{
			// Arrays are copied shallowly, their elements shared.
			if (v is Array a)
				return a.Clone();
			Type t = v?.GetType();
			// Generic collections such as List, Dictionary or HashSet are rebuilt from their
			// items, passing the Comparer when a constructor takes one, so a dictionary with a
			// case-insensitive comparer keeps it; null and any other value are returned as they
			// are, shared.
			if (t != null && t.IsGenericType && t.Namespace == "System.Collections.Generic" && v is IEnumerable)
			{
				PropertyInfo comparer = t.GetProperty("Comparer");
				return comparer != null && t.GetConstructor(new[] { t.GetInterfaces().First(i => i.Name == "IEnumerable`1"), comparer.PropertyType }) != null
					? Activator.CreateInstance(t, v, comparer.GetValue(v)) : Activator.CreateInstance(t, v);
			}
			return v;
		}

		// ---- building ----

		static void Build()
		{
			// The lists are static and outlive a Load, so they are emptied first.
			prefabs.Clear();
			roots.Clear();
			pending.Clear();
			built.Clear();
			var sceneRoots = new List<(JsonElement json, int order)>();
			var prefabRoots = new List<JsonElement>();
			var docs = new List<JsonDocument>();
			foreach (string file in Files)
			{
				// Read from the program's own folder, whatever the current directory.
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", file + ".txt");
				if (!File.Exists(path))
					continue;
				JsonDocument doc;
				try
				{
					// Comments and trailing commas are allowed; a file that fails to parse is
					// reported and skipped, and the others still load.
					doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				}
				catch (JsonException e)
				{
					Console.WriteLine("example: " + file + ".txt: " + e.Message);
					continue;
				}
				// Kept open until the end: the JsonElements in prefabRoots, sceneRoots and pending
				// point into these documents and are still read by SetFields below.
				docs.Add(doc);
				if (doc.RootElement.TryGetProperty("prefabs", out JsonElement p))
					prefabRoots.AddRange(p.EnumerateArray());
				// A file may hold both lists; a root without "order" gets 100.
				if (doc.RootElement.TryGetProperty("objects", out JsonElement o))
					foreach (JsonElement e in o.EnumerateArray())
						sceneRoots.Add((e, e.TryGetProperty("order", out JsonElement ord) ? ord.GetInt32() : 100));
			}

			prefabHolder = new GameObject("Prefabs");
			// Made inactive before any prefab is created under it.
			prefabHolder.SetActive(false);
			foreach (JsonElement p in prefabRoots)
			{
				GameObject go = Create(p, prefabHolder.transform, false);
				// A second prefab of the same name replaces the first in the table; the first
				// object stays under the holder.
				if (prefabs.ContainsKey(go.name))
					Console.WriteLine("example: prefab " + go.name + " defined twice");
				prefabs[go.name] = go;
			}
			foreach (var r in sceneRoots.OrderBy(r => r.order))
			{
				GameObject go = Create(r.json, null, true);
				// Both roots of a repeated name are kept, and Find takes whichever Roots yields
				// first.
				if (roots.Exists(x => x.go.name == go.name))
					Console.WriteLine("example: scene root " + go.name + " defined twice");
				// active defaults to true; false leaves the root off after Load.
				roots.Add((go, r.order, !r.json.TryGetProperty("active", out JsonElement a) || a.GetBoolean()));
			}
			// Only now, with every object built, can references resolve; prefab components are
			// filled here too.
			foreach (var (target, json) in pending)
				SetFields(target, json);
			// After the JSON, so only fields still null get defaults.
			foreach (Component c in built)
				Defaults(c, 0);
			foreach (JsonDocument d in docs)
				d.Dispose();
		}

		static GameObject Create(JsonElement json, Transform parent, bool root)
		{
			// A missing name throws and stops the whole Build.
			GameObject go = new GameObject(json.GetProperty("name").GetString());
			if (parent != null)
			{
				// A child starts at its parent's origin with no rotation and unit scale before
				// pos, rot and scale apply; roots keep the new object's defaults.
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			// A root always starts inactive and is activated by Load; a child is made inactive
			// only by "active": false.
			if (root || json.TryGetProperty("active", out JsonElement a) && !a.GetBoolean())
				go.SetActive(false);
			if (json.TryGetProperty("layer", out JsonElement layer))
				go.layer = layer.GetInt32();
			if (json.TryGetProperty("tag", out JsonElement tag))
				go.tag = tag.GetString();
			if (json.TryGetProperty("pos", out JsonElement pos))
				go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), "pos");
			// rot is given as Euler angles in degrees, such as [0, 90, 0].
			if (json.TryGetProperty("rot", out JsonElement rot))
				go.transform.localRotation = (Quaternion)Convert(rot, typeof(Quaternion), "rot");
			if (json.TryGetProperty("scale", out JsonElement scale))
				go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), "scale");
			if (json.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = FindType(typeName);
					// Unknown, abstract or non-component types are reported and skipped; the
					// object is built without them.
					if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
					{
						Console.WriteLine("example: " + go.name + ": no component type " + typeName);
						continue;
					}
					// A Transform entry fills the object's own transform instead of adding one.
					Component comp = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					built.Add(comp);
					// Its fields are set later, from pending.
					pending.Add((comp, c));
				}
			if (json.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement c in children.EnumerateArray())
					Create(c, go.transform, false);
			return go;
		}

		static Type FindType(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				foreach (Type t in game.GetTypes())
				{
					if (t.Name.Contains('<'))
						continue;
					// The full name always maps; for a short name a UnityEngine type displaces
					// only one from another namespace, never a global one, and among other
					// namespaces the first one seen keeps it.
					types[t.FullName] = t;
					// Short names: global and UnityEngine types first, then any other namespace.
					if (!types.ContainsKey(t.Name) || t.Namespace == null || t.Namespace == "UnityEngine" && types[t.Name].Namespace != null)
						types[t.Name] = t;
				}
			}
			return types.TryGetValue(name, out Type found) ? found : null;
		}

		// ---- values ----

		static void SetFields(object target, JsonElement json)
		{
			foreach (JsonProperty p in json.EnumerateObject())
			{
				// On a component, "type" names its class and is not a field.
				if (p.Name == "type" && target is Component)
					continue;
				Type t = target.GetType();
				string where = t.Name + "." + p.Name;
				try
				{
					// A field, searched up the base classes, wins over a property of the same
					// name; a read-only property is reported as missing.
					FieldInfo f = FindField(t, p.Name);
					if (f != null)
					{
						f.SetValue(target, Convert(p.Value, f.FieldType, where));
						continue;
					}
					PropertyInfo prop = t.GetProperty(p.Name, Inst);
					if (prop != null && prop.CanWrite)
						prop.SetValue(target, Convert(p.Value, prop.PropertyType, where));
					else
						Console.WriteLine("example: " + Name(target) + ": no field " + where);
				}
				catch (Exception e)
				{
					// A failing entry is reported with the unwrapped inner message, and the other
					// entries are still set.
					Console.WriteLine("example: " + Name(target) + ": " + where + ": " + (e.InnerException ?? e).Message);
				}
			}
		}

		static string Name(object target)
		{
			return target is Component c ? PathOf(c.gameObject) : target.GetType().Name;
		}

		static FieldInfo FindField(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
				if (f != null)
					return f;
			}
			return null;
		}

		static object Convert(JsonElement v, Type type, string where)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					// Booleans are returned as they are; a non-bool target then fails when set and
					// is reported.
					return v.GetBoolean();
				case JsonValueKind.Number:
					if (type == typeof(LayerMask))
						return new LayerMask { value = v.GetInt32() };
					// An enum takes its underlying number; a non-integer throws.
					if (type.IsEnum)
						return Enum.ToObject(type, v.GetInt32());
					// Other numbers go through double, so 2.7 for an int gives 3 and 2.5 gives 2,
					// rounding to even.
					return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
				case JsonValueKind.String:
					return FromString(v.GetString(), type, where);
				case JsonValueKind.Array:
					return FromArray(v, type, where);
				default:
					// An object is made as Unity would and filled field by field; a struct is
					// filled while boxed, so the returned box holds the values.
					object o = New(type);
					SetFields(o, v);
					return o;
			}
		}

		static object FromString(string s, Type type, string where)
		{
			if (s.StartsWith("@") || s.StartsWith("#"))
			{
				// "@path" is looked up with Find, "#name" among the prefabs; both resolve because
				// pending runs after everything is built.
				GameObject go = s[0] == '@' ? Find(s.Substring(1)) : prefabs.TryGetValue(s.Substring(1), out GameObject p) ? p : null;
				if (go == null)
					throw new Exception("no object " + s);
				// GameObject, UnityEngine.Object or object fields take the GameObject itself;
				// other types must be Transform or a component on it.
				if (type.IsAssignableFrom(typeof(GameObject)))
					return go;
				if (type == typeof(Transform))
					return go.transform;
				Component c = go.GetComponent(type);
				if (c == null)
					throw new Exception(s + " has no " + type.Name);
				return c;
			}
			if (s.StartsWith("$"))
			{
				// "$name" always gives a TextAsset, whatever the field's type.
				var text = (TextAsset)Resources.Load(s.Substring(1), typeof(TextAsset));
				if (text == null)
					throw new Exception("no resource " + s.Substring(1));
				return text;
			}
			// A leading backslash escapes the prefix: "\@x" is stored as the string "@x".
			if (s.StartsWith("\\"))
				s = s.Substring(1);
			// Enums are read by member name.
			if (type.IsEnum)
				return Enum.Parse(type, s);
			if (type == typeof(string) || type == typeof(object))
				return s;
			// Other types are parsed in the invariant culture, so "1.5" reads as 1.5 for a float.
			return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static object FromArray(JsonElement v, Type type, string where)
		{
			// n is set when every element is a number, which includes an empty array.
			float[] n = v.EnumerateArray().All(e => e.ValueKind == JsonValueKind.Number) ? v.EnumerateArray().Select(e => e.GetSingle()).ToArray() : null;
			if (n != null && !type.IsArray && !IsList(type))
			{
				// Missing components count as 0, so [] gives a zero vector.
				float F(int i) => i < n.Length ? n[i] : 0;
				if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
				if (type == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
				if (type == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
				// Alpha defaults to 1: [1, 0.5, 0] becomes (1, 0.5, 0, 1).
				if (type == typeof(Color)) return new Color(F(0), F(1), F(2), n.Length > 3 ? n[3] : 1);
				if (type == typeof(Quaternion)) return Quaternion.Euler(F(0), F(1), F(2));
				if (type == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
			}
			// Otherwise only arrays and List<T> take a list; an IList<T> field or a Vector3 given
			// non-numbers throws.
			Type elem = type.IsArray ? type.GetElementType() : IsList(type) ? type.GetGenericArguments()[0] : null;
			if (elem == null)
				throw new Exception("a list given for a " + type.Name);
			var items = v.EnumerateArray().Select(e => Convert(e, elem, where)).ToList();
			if (type.IsArray)
			{
				// Copied into an array of the element type, as the converted items are held as
				// objects.
				Array a = Array.CreateInstance(elem, items.Count);
				for (int i = 0; i < items.Count; i++)
					a.SetValue(items[i], i);
				return a;
			}
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object o in items)
				list.Add(o);
			return list;
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// ---- Unity's serialization defaults ----

		// The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			// Stops at MonoBehaviour and Component, so only the game's own fields are touched.
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
						yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			// [Serializable] classes of the game assembly that Unity would create inline: not
			// abstract, generic, a UnityEngine.Object or a delegate.
			return t.IsClass && t.Assembly == game && t.IsSerializable && !t.IsAbstract && !t.IsGenericType
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		// As Unity makes them: through the parameterless constructor, else with no constructor run.
		static object New(Type t)
		{
			// Passing true to Activator also allows a private constructor; without any
			// constructor, field initializers do not run.
			return t.IsValueType || t.GetConstructor(Inst, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsSerializableElement(Type t)
		{
			// Element types whose null list or array is replaced by an empty one.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
				|| t.IsValueType && t.Assembly == game;
		}

		static void Defaults(object o, int depth)
		{
			// The cap stops a class with a field of its own type from recursing forever: objects
			// reached at depth 8 keep their null fields.
			if (depth > 7)
				return;
			foreach (FieldInfo f in Serialized(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					// A null string becomes "", a one-dimensional array or List of a serializable
					// element becomes empty, and a serializable class gets a new instance; other
					// nulls, such as object references, stay null.
					if (t == typeof(string))
						f.SetValue(o, "");
					else if (t.IsArray && t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType()))
						f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
					else if (IsList(t) && IsSerializableElement(t.GetGenericArguments()[0]))
						f.SetValue(o, Activator.CreateInstance(t));
					else if (IsSerializableClass(t))
					{
						v = New(t);
						f.SetValue(o, v);
					}
				}
				// Existing and new class values, and the class items of lists and arrays, are
				// filled the same way one level deeper; null items stay null.
				if (v != null && IsSerializableClass(t))
					Defaults(v, depth + 1);
				else if (v is IList list && (t.IsArray || IsList(t)))
					foreach (object e in list)
						if (e != null && IsSerializableClass(e.GetType()))
							Defaults(e, depth + 1);
			}
		}
	}
}
