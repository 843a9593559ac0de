/*
 * Static helpers that open dialog type T, finding its prefab path by reflection through T's static
 * get_prefab_path. One route goes through Config.gui_manager; the other instantiates the prefab
 * under a given container and runs init_dialog itself. If T has no such method, both routes log a
 * warning and return null.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class GenericBaseDialog<T> : BaseDialog where T:BaseDialog
{
	public static T show_dialog (Hashtable param = null)
    {
        System.Type type = typeof (T);
        MethodInfo method = type.GetMethod ("get_prefab_path");
        if (method != null) {
            string path = method.Invoke (type, null) as string;
            return Config.gui_manager.show_dialog (path, param) as T;
        }
        Debug.LogWarning (type.ToString () + " has no get_prefab_path mehtod. Doing nothing");
        return null;
    }
    
    public static T show_dialog_and_close (Hashtable param = null)
    {
        // Passes typeof(T) to close_all_dialogs on the GUI manager, then opens through the
        // manager-based overload.
        Config.gui_manager.close_all_dialogs (typeof(T));
        return show_dialog(param);
    }
    
    public static T show_dialog (Transform dialog_container, Hashtable param = null)
    {
        System.Type type = typeof (T);
        MethodInfo method = type.GetMethod ("get_prefab_path");
        if (method != null) {
            string path = method.Invoke (type, null) as string;
            // Reparenting is followed by resetting scale and position, so the dialog sits at the
            // container's origin at unit scale before init_dialog runs.
            GameObject go = ResourcesManager.GetInstatinatedPrefab (path);
			go.transform.parent = dialog_container;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            T ret = go.GetComponent<T> ();
            ret.init_dialog (param);
            return ret;
        }
        Debug.LogWarning (type.ToString () + " has no get_prefab_path mehtod. Doing nothing");
        return null;
    }
}
