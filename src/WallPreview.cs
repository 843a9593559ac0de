/*
 * Fills a wall preview at the wall's level plus level_margin: preview mesh 1 goes to the center
 * and mesh 0 to both towers, then it scales by 1.5 per call.
 */
using UnityEngine;

public class WallPreview : MonoBehaviour {
	public MeshFilter center;
	public MeshFilter left_tower;
	public MeshFilter right_tower;

	public void init_preview_mesh(BuildingBase wall, int level_margin){
		Mesh[] mesh_data = Config.wall_manager.get_constructor_by_bc(wall.base_class).wall_preview(wall.base_class.level + level_margin);
		center.mesh = mesh_data[1];
		right_tower.mesh = left_tower.mesh = mesh_data[0];

		//	old for wall_item turret look
		transform.localScale *= 1.5f;
	}
}
