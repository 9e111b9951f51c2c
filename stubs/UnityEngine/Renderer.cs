// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer, Material, Shader, Texture, Texture2D and
// Sprite: they hold what was set; nothing is drawn. A renderer whose box (a unit box around its object,
// scaled as the object) enters or leaves the main camera's view sends OnBecameVisible / OnBecameInvisible.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly HashSet<Renderer> seen = new HashSet<Renderer>();
		Material own;

		/// <summary>Run by the frame after LateUpdate, as Unity culls when it renders. An inactive object is
		/// out of view and gets no message.</summary>
		internal static void Cull()
		{
			seen.RemoveWhere(r => r.destroyed);
			Camera cam = Camera.main;
			foreach (GameObject go in Engine.objects.ToArray())
				foreach (Renderer r in go.GetComponents<Renderer>())
				{
					Vector3 s = r.transform.lossyScale;
					bool now = go.activeInHierarchy && cam != null && cam.Sees(r.transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
					if (now == seen.Contains(r))
						continue;
					if (now)
						seen.Add(r);
					else
						seen.Remove(r);
					if (go.activeInHierarchy)
						go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
		}

		public Material sharedMaterial { get; set; }

		/// <summary>The renderer's own copy of the shared material, named "... (Instance)", made on
		/// first read; changes to it reach no other renderer.</summary>
		public Material material
		{
			get
			{
				if (own == null || !ReferenceEquals(sharedMaterial, own))
				{
					own = new Material(sharedMaterial ?? new Material((Shader)null));
					own.name += " (Instance)";
					sharedMaterial = own;
				}
				return own;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { shader = source.shader; color = source.color; renderQueue = source.renderQueue; name = source.name; }
	}

	public class Shader : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size from a PNG header; other data keep the size. Always true.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}
	}

	public class Sprite : Object
	{
	}
}
