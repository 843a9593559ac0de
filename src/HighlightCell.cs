using UnityEngine;

/// <summary>
/// Marker laid over a block of field cells, e.g. where the tutorial wants a building placed.
/// </summary>
public class HighlightCell : MonoBehaviour
{
	/// <summary>
	/// Covers width x height cells from cell (x, y), placed like a building of that footprint.
	/// </summary>
	public void highlight_cells(int x, int y, int width, int height)
	{
		transform.position = new Vector3((x + 0.5f * width) * Config.CELL_SIZE, 0.1f, (y + 0.5f * height) * Config.CELL_SIZE);
		transform.localScale = new Vector3(width * Config.CELL_SIZE, 1f, height * Config.CELL_SIZE);
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
