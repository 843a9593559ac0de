using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/** Delegate for GetNextTarget calls */
public delegate Vector3[] GetNextTargetDelegate (Path p, Vector3 currentPosition);
/// <summary>
/// Path callbacks. OnScanDelegate gets the AstarPath script, and OnGraphDelegate gets one NavGraph.
/// </summary>
public delegate void OnPathDelegate (Path p);
/// <summary>
/// Called with each Node in turn.
/// </summary>
public delegate void NodeDelegate (Node node);
public delegate void OnScanDelegate (AstarPath script);
public delegate void OnGraphDelegate (NavGraph graph);

/** A funnel graph is a graph type which can make use of the Simple Stupid Funnel algorithm.
 * \see Pathfinding.FunnelModifier for how to use this graph type
 * \see Pathfinding.Funnel
 */
public interface IFunnelGraph {

	/**
	  * \param left Left portal position
	  * \param right Right portal position
	  **/
	void BuildFunnelCorridor (List<Node> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);

	/** Adds a portal between two nodes.
	  * The exact format is unspecified and only has to make sense to the graph itself */
	void AddPortal (Node n1, Node n2, List<Vector3> left, List<Vector3> right);
}
