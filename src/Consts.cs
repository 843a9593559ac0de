/// <summary>
/// Enums for heuristic choices and for graph debug display modes.
/// </summary>
public enum Heuristic {
	Manhattan,
	DiagonalManhattan,
	Euclidean,
	None
}

public enum GraphDebugMode {
	Areas,
	G,
	H,
	F,
	Penalty,
	Connections,
	Tags
}
