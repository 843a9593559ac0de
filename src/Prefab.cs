/*
 * Loads the textures named in the inspector, sets each one into the materials mapped to it, and
 * then assigns those materials to the listed renderers. load_all runs only once per object unless
 * force_load_all clears its guard, and it waits for DataParser to be ready. It puts a loading
 * material on the renderers of any texture the bundles manager does not already hold, then
 * requests every texture. on_texture_loaded counts the replies and sets each texture into the
 * materials that share its name. When the count reaches the number of entries, apply_materials
 * assigns the materials and fires on_load.
 */
using UnityEngine;
using System.Collections;

public class Prefab : MonoBehaviour {

	public TexturesToMaterials[] textures;
	public bool no_loading_material = false;
	public bool apply_loaded        = false;

	int  _materials_aplied;
	bool destroyed = false;

	public SimpleDelegate on_load;

	int  _textures_loaded;
	bool _load_called;

	public void Start () {
		load_all();
	}

  public void force_load_all() {
    _load_called = false;
    load_all();
  }

	public void load_all(){
		// An early return here leaves _load_called false, so if Start runs before DataParser is
		// ready, a later call to load_all or force_load_all is needed.
		if(textures == null || _load_called || !DataParser.Instance.ready) return;
		_load_called       = true;
		_textures_loaded   = 0;
    for (int i = 0; i < textures.Length; i++) {
			// An entry named "null" counts as loaded at once, with no request, and its materials
			// receive a null texture.
			if(textures[i].tex_name == "null") {
				on_texture_loaded(null);
				continue;
			}
			string path = "textures/" + textures[i].tex_name;

      if(!no_loading_material && !Config.bundles_manager.contains(new AssetRequest(path, true))) {
        for (int j = 0; j < textures[i].materials.Length; j++) {
          for (int n = 0; n < textures[i].materials[j].renderers.Length; n++)  {
            textures[i].materials[j].renderers[n].sharedMaterial = BundlesManager.loading_material;
          }
        }
      }
      ResourcesManager.Request(path, on_texture_loaded, true);
		}
	}

  public Material main_material {
    get { return textures[0].materials[0].material; }
  }

  void on_texture_loaded(Object texture) {
		// Ignores replies that arrive after OnDestroy.
		if(destroyed) return;
		// Each reply adds one to the count and is matched to entries by name. Two entries with the
		// same tex_name both receive the texture on every reply. With three entries, the third
		// reply triggers apply_materials.
		_textures_loaded++;
		string tex_name = texture == null ? "null" : texture.name;
    for (int i = 0; i < textures.Length; i++) {
			if(textures[i].tex_name == tex_name) {
        for (int j = 0; j < textures[i].materials.Length; j++) {
					try {
						textures [i].materials [j].material.SetTexture (textures [i].materials [j]._shader_tex_name, texture as Texture2D);
						if (apply_loaded) {
							for (int n = 0; n < textures [i].materials [j].renderers.Length; n++) {
								textures [i].materials [j].renderers [n].sharedMaterial = textures [i].materials [j].material;
							}
						}
					} catch (System.NullReferenceException) {
						Config.request_queue.agony_request("log_client_error", new Hashtable{ { "error", "Couldn't find material for prefab -> " + name } });
					}
        }
      }
    }
    if(_textures_loaded == textures.Length) {
      apply_materials();
    }
  }

  void apply_materials() {
    for (int i = 0; i < textures.Length; i++) {
      for (int j = 0; j < textures[i].materials.Length; j++) {
        for (int n = 0; n < textures[i].materials[j].renderers.Length; n++) {
          textures[i].materials[j].renderers[n].sharedMaterial = textures[i].materials[j].material;
        }
      }
    }
    if(on_load != null) on_load();
  }

	public void OnDestroy() {
		destroyed = true;
	}

} // Prefab

[System.Serializable]
public class TexturesToMaterials {
	public string tex_name;
	public MaterialRenderers[] materials;
}

[System.Serializable]
public class MaterialRenderers {
	public string _shader_tex_name;
	public Material material;
	public Renderer[] renderers;
}
