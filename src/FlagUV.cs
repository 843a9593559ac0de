using UnityEngine;

/// <summary>
/// Picks a flag's picture from a texture of columns x rows cells by mapping the mesh UVs into the
/// cell (x, y).
/// </summary>
public class FlagUV : MonoBehaviour
{
	public MeshFilter flag_mesh;
	public int columns = 4;
	public int rows = 4;

	private Vector2[] _base_uv;

	public void set_flag_uv(int x, int y)
	{
		if (flag_mesh == null)
			flag_mesh = GetComponentInChildren<MeshFilter>();
		Mesh mesh = flag_mesh.mesh;
		if (mesh == null)
			return;

		// The first call keeps the mesh's own UVs, which span the whole texture.
		if (_base_uv == null)
			_base_uv = mesh.uv;

		Vector2[] uv = new Vector2[_base_uv.Length];
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2((x + _base_uv[i].x) / columns, (y + _base_uv[i].y) / rows);
		mesh.uv = uv;
	}

	public void set_flag_uv_from_bc(Baseclass bc)
	{
		set_flag_uv(bc.get_param<int>("_flag_x"), bc.get_param<int>("_flag_y"));
	}
}
