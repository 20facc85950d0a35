// Stand-in for the Vectrosity kit's VectorLine: holds a line's points, colour and visibility; drawing it
// (with its name, texture, width and camera) is a renderer's, so Draw changes nothing held here.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public List<Vector3> points3;
		public Color color = Color.white;
		public bool active = true;

		public VectorLine(string name, List<Vector3> points, Texture texture, float width)
		{
			points3 = points;
		}

		public static void SetCamera3D(Camera camera)
		{
		}

		public void Draw()
		{
		}

		// Keeps the first points and pads with zero points up to the new count.
		public void Resize(int newCount)
		{
			if (newCount < points3.Count)
			{
				points3.RemoveRange(newCount, points3.Count - newCount);
			}
			while (points3.Count < newCount)
			{
				points3.Add(Vector3.zero);
			}
		}

		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}
	}
}
