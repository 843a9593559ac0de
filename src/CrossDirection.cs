/// <summary>
/// Index of the own cell in WallBase's 3x3 neighbour mask.
/// </summary>
public enum CrossDirection
{
	CrossDirectionHere = 4
}
