// Stand-in for the community Triangulator script: ear-clipping triangulation of a simple polygon.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
	/// <summary>
	/// The points are passed here, whereas the community script takes them in its constructor and
	/// its Triangulate has no parameters.
	/// </summary>
	public int[] Triangulate(Vector2[] points)
	{
		var triangles = new List<int>();
		var indices = new List<int>();
		for (int i = 0; i < points.Length; i++)
		{
			indices.Add(i);
		}

		if (Area(points) < 0)
		{
			indices.Reverse();
		}

		int guard = indices.Count * indices.Count;
		while (indices.Count > 2 && guard-- > 0)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				int a = indices[(i + indices.Count - 1) % indices.Count], b = indices[i], c = indices[(i + 1) % indices.Count];
				if (IsEar(points, indices, a, b, c))
				{
					triangles.Add(a);
					triangles.Add(b);
					triangles.Add(c);
					indices.RemoveAt(i);
					break;
				}
			}
		}

		return triangles.ToArray();
	}

	private static float Area(Vector2[] points)
	{
		float area = 0;
		for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
		{
			area += points[j].x * points[i].y - points[i].x * points[j].y;
		}

		return area / 2;
	}

	private static float Cross(Vector2 a, Vector2 b, Vector2 c)
	{
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}

	private static bool IsEar(Vector2[] points, List<int> indices, int a, int b, int c)
	{
		if (Cross(points[a], points[b], points[c]) <= Mathf.Epsilon)
		{
			return false;
		}

		foreach (int p in indices)
		{
			if (p != a && p != b && p != c && Cross(points[a], points[b], points[p]) >= 0
				&& Cross(points[b], points[c], points[p]) >= 0 && Cross(points[c], points[a], points[p]) >= 0)
			{
				return false;
			}
		}

		return true;
	}
}
