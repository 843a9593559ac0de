// Stand-in for the A* Pathfinding Project 3.x (Pathfinding): Seeker, paths and the start/end modifier.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		static ushort lastID;

		public ushort pathID = ++lastID;
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
		public string errorLog = string.Empty;
	}

	public class ABPath : Path
	{
		internal Vector3 startPoint, endPoint;
	}

	public class StartEndModifier
	{
		public enum Exactness { SnapToNode, Original }

		public Exactness exactEndPoint = Exactness.Original;
	}

	// Paths are searched on the Seeker's next frame, then handed to the callback.
	public class Seeker : MonoBehaviour
	{
		public OnPathDelegate pathCallback;
		public StartEndModifier startEndModifier = new StartEndModifier();
		ABPath pending;
		OnPathDelegate pendingCallback;
		int pendingMask;

		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask)
		{
			pending = new ABPath { startPoint = start, endPoint = end };
			pendingCallback = callback;
			pendingMask = graphMask;
			return pending;
		}

		void Update()
		{
			if (pending == null) return;
			ABPath p = pending;
			OnPathDelegate callback = pendingCallback;
			pending = null;
			Search(p, pendingMask);
			if (callback != null) callback(p);
			if (pathCallback != null) pathCallback(p);
		}

		void Search(ABPath p, int mask)
		{
			GridGraph graph = null;
			NavGraph[] graphs = AstarPath.active.astarData.graphs;
			for (int i = 0; i < graphs.Length && graph == null; i++)
				if ((mask & (1 << i)) != 0) graph = graphs[i] as GridGraph;
			List<Node> nodes = graph == null || graph.nodes == null ? null : graph.Search(graph.NearestNode(p.startPoint), graph.NearestNode(p.endPoint));
			if (nodes == null)
			{
				p.error = true;
				p.errorLog = "Path Failed : no walkable path from " + p.startPoint + " to " + p.endPoint;
				return;
			}
			foreach (Node n in nodes) p.vectorPath.Add(n.position);
			p.vectorPath[0] = p.startPoint;
			if (startEndModifier.exactEndPoint == StartEndModifier.Exactness.Original)
				p.vectorPath[p.vectorPath.Count - 1] = p.endPoint;
		}
	}
}
