using System.Collections.Generic;
using UnityEngine;

public static class ShapeUtility
{
	// Crossing count of a ray from (p.x, p.y) against the polygon of the first n points: non-zero
	// inside, 0 outside.
	public static int IsPointInPolygon(Vector3 p, List<Vector3> points, int n)
	{
		int inside = 0;
		for (int i = 0, j = n - 1; i < n; j = i++) {
			Vector3 a = points[i], b = points[j];
			if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) {
				inside ^= 1;
			}
		}
		return inside;
	}
}
