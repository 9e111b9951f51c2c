// Stand-in for Unity's Resources and TextAsset: a TextAsset is the text of Resources/<path>.txt
// beside the running assembly; other types load as blank objects.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }

		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset, or null when the file is missing; a component type comes on a new
		/// inactive object (as a prefab asset, it never wakes); any other type is a new blank object.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = Path.GetFileName(path);
			if (systemTypeInstance == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
			}
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject go = new GameObject(name);
				go.SetActive(false);
				return go.AddComponent(systemTypeInstance);
			}
			Object o = (Object)Activator.CreateInstance(systemTypeInstance);
			o.name = name;
			return o;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindAll(type, true); }
	}
}
