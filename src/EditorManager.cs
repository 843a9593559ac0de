/*
 * Switches the game into the PvE map editor and loads and saves maps. Loading feeds JSON to the
 * field. Saving bundles the field and the current dev upgrades into JSON, which is handed to the
 * hosting web page through Application.ExternalCall.
 */
using System.Collections;
using UnityEngine;

public class EditorManager : MonoSingleton<EditorManager>
{
    private int _next_object_id = 1;

    public int next_object_id
    {
        get
        {
            // Post-increment hands out 1, 2, 3 and so on, and every read consumes an id.
            return _next_object_id++;
        }
    }

    public void enabled_edtior()
    {
        Config.mode = StageMode.MODE_PVE_EDITOR;
        Config.request_queue.disable();

        Config.field.clear_field();
        Config.scene.reset_managers();

        //ADDITIONAL BIULDINGS FOR PVE MAPS
        Baseclass humanHG = ObjectBase.class_baseclass_from_name("HumanHg");
        Baseclass gallarHG = ObjectBase.class_baseclass_from_name("GallarHg");
        // Both HQ classes are made shoppable and appended to their resource departments, and each
        // call appends them again.
        humanHG.set_param("_shoppable", true);
        gallarHG.set_param("_shoppable", true);
        ObjectsList.departments["human"]["resource"].Add(humanHG);
        ObjectsList.departments["gallar"]["resource"].Add(gallarHG);
    }

    public void disable_editor()
    {
    }

    public void start_load()
    {
    }

    IEnumerator download_file(string path)
    {
        Debug.Log(path);
        WWW www = new WWW(path);
        // Coroutine: waits for the download to finish, then loads its text as field JSON.
        yield return www;
        load_data(www.text);
    }

    public void on_object_removed(ObjectBase obj)
    {
        UpgradesManager.remove_upgrade_dev(obj.base_class.upgrade_id);
    }

    public void load_data(string json)
    {
        Config.field.from_json(json);
    }

    public void start_save()
    {
        Hashtable ht = new Hashtable();
        ht["field"] = Config.field.to_hash(true);

        Hashtable rcs = UpgradesManager.get_current_dev_upgrades();
        // The upgrades key is written only when dev upgrades exist.
        if (rcs.Count > 0)
        {
            ht["upgrades"] = new ArrayList();
            foreach (DictionaryEntry de in rcs)
            {
                (ht["upgrades"] as ArrayList).Add((de.Value as UserUpgrade).to_json_data());
            }
        }
        Application.ExternalCall("saveFile", MiniJsonExtensions.toJson(ht));
    }
}
