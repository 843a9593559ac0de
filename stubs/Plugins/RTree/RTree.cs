// Stand-in for the C# RTree port (namespace RTree): a spatial index of rectangles, searched by overlap or distance.
using System;
using System.Collections.Generic;

namespace RTree
{
	public class Point
	{
		internal float x, y;

		public Point(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
		}
	}

	public class Rectangle
	{
		internal float minX, minY, maxX, maxY;

		public Rectangle(float x1, float y1, float x2, float y2)
		{
			minX = Math.Min(x1, x2);
			minY = Math.Min(y1, y2);
			maxX = Math.Max(x1, x2);
			maxY = Math.Max(y1, y2);
		}

		// Grows the rectangle by size on every side (shrinks it when negative).
		public void addSize(float size)
		{
			minX -= size;
			minY -= size;
			maxX += size;
			maxY += size;
		}

		internal bool SameAs(Rectangle r)
		{
			return minX == r.minX && minY == r.minY && maxX == r.maxX && maxY == r.maxY;
		}

		internal bool Intersects(Rectangle r)
		{
			return maxX >= r.minX && minX <= r.maxX && maxY >= r.minY && minY <= r.maxY;
		}

		internal float Distance(Point p)
		{
			float dx = Math.Max(0f, Math.Max(minX - p.x, p.x - maxX));
			float dy = Math.Max(0f, Math.Max(minY - p.y, p.y - maxY));
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}

	public class RTree<T>
	{
		readonly List<KeyValuePair<Rectangle, T>> entries = new List<KeyValuePair<Rectangle, T>>();

		public void Add(Rectangle r, T item)
		{
			entries.Add(new KeyValuePair<Rectangle, T>(r, item));
		}

		// Removes the entry only if both the rectangle and the item match.
		public bool Delete(Rectangle r, T item)
		{
			int i = entries.FindIndex(e => e.Key.SameAs(r) && EqualityComparer<T>.Default.Equals(e.Value, item));
			if (i < 0) return false;
			entries.RemoveAt(i);
			return true;
		}

		public List<T> Intersects(Rectangle r)
		{
			return entries.FindAll(e => e.Key.Intersects(r)).ConvertAll(e => e.Value);
		}

		// All items at the smallest distance from p, if no further than furthestDistance.
		public List<T> Nearest(Point p, float furthestDistance)
		{
			List<T> res = new List<T>();
			float best = furthestDistance;
			foreach (KeyValuePair<Rectangle, T> e in entries)
			{
				float d = e.Key.Distance(p);
				if (d > best) continue;
				if (d < best) res.Clear();
				best = d;
				res.Add(e.Value);
			}
			return res;
		}
	}
}
