/*
 * Applies materials to an object's renderers to show which player owns it and what state it is in.
 * Tinted copies are cached in one Hashtable per player index, keyed by generated names, so
 * renderers that share a source material for the same player also share one copy. Because of that
 * cache, a later color change can retint every copy at once. Overlay states (selection, attack
 * highlight, building, building buff) lazily load one material each, append it to the renderers'
 * material arrays, and later remove it by name. Prebuild instead replaces each material with an
 * untinted copy that uses a transparent shader.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class MaterialsManager
{
	// Hashtable with all players material
	private static Hashtable[] _players_materials;

	// Material for attack highlight
	private static Material _attack_highlight_material;
	
	// Mateiral with selected object
	private static Material _select_material;

	// Material for building objects
	private static Material _build_material;
	
	// Material for prebuilding objects
	private static Material _prebuild_material;

	// Material for building buff
	private static Material _building_buff_material;
	
	// Shader for prebuild materials
	private static Shader _prebuild_shader;
	
	static MaterialsManager()
	{
		// Exactly two caches are created, so a player index other than 0 or 1 throws
		// IndexOutOfRangeException in every method that indexes this array.
		_players_materials = new Hashtable[] { new Hashtable(), new Hashtable() };
	}

	public static void set_minimap_material(ObjectBase obj, GameObject minimap)
	{
		// For player 1 the key is "minimap_1", so it cannot collide with the "generated_" keys of
		// object materials in the same table.
		string mat_name = "minimap_" + obj.player.ToString();
		// The copy is made from the material on the first minimap seen for this player; later
		// minimaps for that player get the same copy, whatever material they had.
		if(_players_materials[obj.player][mat_name] == null)
		{
			Material sharedMaterial = new Material(minimap.renderer.sharedMaterial);
			sharedMaterial.SetColor("_Color", Config.PLAYER_COLORS[obj.player]);
			_players_materials[obj.player][mat_name] = sharedMaterial;
		}
		minimap.renderer.sharedMaterial = _players_materials[obj.player][mat_name] as Material;
	}

	public static void set_materials_for_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		set_materials_for_transform(obj.prefab, obj.player);
	}

	public static void set_materials_for_transform(Transform obj, int player = 1) 
	{
		// Passing true includes inactive children, so hidden parts are tinted as well.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);

		foreach(Renderer renderer in renderers)
		{
			// Renderers without a material are skipped, as are those whose material name has one
			// of these prefixes; those keep their current material untinted.
			if (!renderer.sharedMaterial || 
				renderer.sharedMaterial.name.StartsWith("generated_") || 
				renderer.sharedMaterial.name.StartsWith("skip_") ||
				renderer.sharedMaterial.name.StartsWith("loading_material")
			   )
			{
				continue;
			}
			
			// Example: source material "tank_body" for player 0 gives the key
			// "generated_tank_body_p_0". Two different source materials with the same name
			// therefore share one copy per player.
			StringBuilder material_name = new StringBuilder("generated_");
			material_name.Append(renderer.sharedMaterial.name).Append("_p_").Append(player);
			
			if(_players_materials[player][material_name.ToString()] == null)
			{
				Material sharedMaterial = new Material(renderer.sharedMaterial);
				sharedMaterial.SetColor("_Color", Config.PLAYER_COLORS[player]);
				_players_materials[player][material_name.ToString()] = sharedMaterial;

				if(sharedMaterial.mainTexture)
				{
					// The copy refers to the same texture asset, so this sharper mip selection
					// affects every material using that texture.
					sharedMaterial.mainTexture.mipMapBias = -1f;
				}
			}
			Material sharedMaterial2 = _players_materials[player][material_name.ToString()] as Material;
			renderer.sharedMaterial = sharedMaterial2;
		}
	}

	public static void add_building_buff(ObjectBase obj)
	{
		if(obj.prefab == null)
			return;
		// Loaded on first use and kept for all later calls; the other overlay fields follow the
		// same pattern.
		if(_building_buff_material == null)
			_building_buff_material = ResourcesManager.GetPrefab("Prefubs/Misc/building_buff_material") as Material;
		add_material(obj, _building_buff_material);
	}

	public static void remove_building_buff(ObjectBase obj)
	{
		if(obj.prefab == null)
			return;
		remove_material(obj, _building_buff_material);
	}

	public static void attack_highlight_object(ObjectBase obj)
	{
		if(obj.prefab == null)
			return;
		if(_attack_highlight_material == null)
			_attack_highlight_material = ResourcesManager.GetPrefab("Prefubs/Misc/obj_attack_hightlight") as Material;
		add_material(obj, _attack_highlight_material);
	}
	
	public static void unattack_highlight_object(ObjectBase obj)
	{
		if(obj.prefab == null)
			return;
		remove_material(obj, _attack_highlight_material);
	}

	public static void build_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		if(_build_material == null)
			_build_material = ResourcesManager.GetPrefab("Prefubs/Misc/building_material") as Material;
		add_material(obj, _build_material);
	}

	public static void prebuild_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		if(_prebuild_shader == null)
			_prebuild_shader = Shader.Find("Custom/PreBuilding Transparent");
		// Unlike set_materials_for_transform, inactive children are not included here.
		Renderer[] renderers = obj.prefab.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			if(r is SkinnedMeshRenderer || !r.sharedMaterial || r.sharedMaterial.name.StartsWith("skip_"))
				continue;
			Material[] materials = r.sharedMaterials;
			for(int i = 0; i < materials.Length; i++){
				// Fresh copies are made on every call and never cached, so each renderer ends up
				// with its own materials.
				Material mat = new Material(materials[i]);
				mat.shader = _prebuild_shader;
				// White clears any player tint that came with a generated copy.
				mat.color = Color.white;
				materials[i] = mat;
			}
			r.sharedMaterials = materials;
		}
	}

	public static void unbuild_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		remove_material(obj, _build_material);
	}

	public static void select_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		if(_select_material == null)
			_select_material = ResourcesManager.GetPrefab("Prefubs/Misc/select_material") as Material;
		add_material(obj, _select_material);
	}

	public static void unselect_object(ObjectBase obj) 
	{
		if(obj.prefab == null)
			return;
		remove_material(obj, _select_material);
	}

	public static void add_material(ObjectBase obj, Material mat) 
	{
		// Only the first material of each renderer is checked against the filter. Queues above
		// 2000 (Unity's Geometry queue), such as transparent materials, are left without the
		// overlay.
		Renderer[] renderers = obj.prefab.GetComponentsInChildren<Renderer>();

		foreach(Renderer renderer in renderers)
		{
			if (!renderer.sharedMaterial || 
				renderer.sharedMaterial.name.StartsWith("skip_") ||
				renderer.sharedMaterial.renderQueue > 2000
			   )
			{
				continue;
			}
			
			Material[] materials = renderer.sharedMaterials;
			
			// The duplicate check compares names, so calling this again does not stack the same
			// overlay; null slots never match.
			if(Array.FindIndex(materials, (array_may) => 
			{
				return array_may ? array_may.name == mat.name : false;
			}) >= 0) continue;

			// A material beyond the mesh's submesh count makes Unity draw the last submesh again
			// with it, which layers the overlay on top.
			System.Array.Resize(ref materials, materials.Length + 1);
			materials[materials.Length - 1] = mat;
			renderer.sharedMaterials = materials;
		}
	}

	public static void remove_material(ObjectBase obj, Material mat) 
	{
		Renderer[] renderers = obj.prefab.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			Material[] materials = renderer.sharedMaterials;
			// Only the first name match per renderer is removed, and no prefix or render queue
			// filter applies here, so any renderer carrying a material with that name loses it.
			int index = Array.FindIndex(materials, (array_may) => 
			{
				return array_may ? array_may.name == mat.name : false;
			});

			if (index >= 0)
			{
				materials = ArrayHelper.RemoveAt(materials, index, 1);
				// The sharedMaterials getter returns a copy, so the edited array must be assigned
				// back for the change to take effect.
				renderer.sharedMaterials = materials;
			}
		}
	}

	private static Material load_material(string name)
	{
		// Returns null if nothing exists at that Resources path or the asset is not a Material.
		Material mat = Resources.Load("GeneratedMaterials/" + name) as Material;
		return mat;
	}

	private static void save_material(Material mat, string name)
	{
	}
	
	private static void update_color_material(int player_index, Color color)
	{
		// cache new color
		Config.PLAYER_COLORS[player_index] = color;
		
		// Every cached copy for the player is retinted, including the minimap copy.
		foreach (DictionaryEntry de in _players_materials[player_index])
		{
			Material material = de.Value as Material;
			material.SetColor("_Color", color);
		}
	}

	public static void apply_player_color(int player_index, int int_color)
	{
		Color tmp_color = ColorExtensions.FromIntColor(int_color);
		
		update_color_material(player_index, tmp_color);
	}
}
