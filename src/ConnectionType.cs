/*
 * Enum with two kinds: Connection, or ModifyNode.
 */
using Pathfinding;

public enum ConnectionType {
	Connection,
	ModifyNode
}
