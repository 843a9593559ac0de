/*
 * Holds per-level wall meshes; both getters clamp any level at or past the array end to the last
 * entry, so level 7 with 5 meshes returns index 4.
 */
using UnityEngine;

public class WallSettings : MonoBehaviour {
	public Mesh[] segment_levels;
	public Mesh[] center_levels;
	public Material shadow_atlas;

	public Mesh get_level_segment_mesh(int level){
		if(level >= segment_levels.Length){
			return segment_levels[segment_levels.Length - 1];
		}else{
			return segment_levels[level];
		}
	}
	public Mesh get_level_center_mesh(int level){
		if(level >= center_levels.Length){
			return center_levels[center_levels.Length - 1];
		}else{
			return center_levels[level];
		}
	}
}
