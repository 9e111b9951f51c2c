// Stand-in for Unity's Rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		/// <summary>
		/// Uses ==, so a Rect with a NaN field never equals itself, unlike Unity, which compares
		/// fields with float.Equals.
		/// </summary>
		public override bool Equals(object o) { return o is Rect && ((Rect)o).x == x && ((Rect)o).y == y && ((Rect)o).width == width && ((Rect)o).height == height; }
		public override int GetHashCode() { return System.HashCode.Combine(x, y, width, height); }
	}
}
