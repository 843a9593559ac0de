/*
 * Shows a 3D decor model as a dialog icon. It instantiates the building's prefab under an anchor
 * and moves it to the UI layer. Once any Prefab component has finished loading its parts, it
 * attaches a ClippedModel to every mesh, including inactive ones, so the dialog can clip it. The
 * info overlay is shown and hidden together with the base info toggling.
 */
using UnityEngine;

public class DecorDialogItem : BuildingsDialogItem
{
    public Transform anhor;
    public GameObject info_overlay;

    GameObject _decor_object;
    static int icon_count;

    static DecorDialogItem()
    {
    }

    protected override void setup_icon()
    {
        icon_count++;
        // The shared counter gives each new icon a slightly different scale, cycling over 100
        // steps: the 7th icon gets 15.07 and the 100th returns to 15.
        anhor.localScale = new Vector3(15, 15, 15) + Vector3.one * (icon_count % 100) * 0.01f;
        _decor_object = ResourcesManager.GetInstatinatedPrefab(baseclass.prefab_path);
        _decor_object.transform.parent = anhor;
        _decor_object.transform.localPosition = Vector3.zero;
        _decor_object.transform.localScale = Vector3.one;
        _decor_object.transform.localRotation = Quaternion.Euler(0, -167, 0);
        _decor_object.SetLayerRecursively(LayerMask.NameToLayer("UILayer"));


        var flag = _decor_object.GetComponentInChildren<FlagUV>();
        if (flag != null)
        {
            flag.set_flag_uv_from_bc(baseclass);
        }

        //need to wait sprites to update
        var prefab = _decor_object.GetComponent<Prefab>();
        if (prefab)
        {
            // The model stays hidden until loading completes; the handler is attached before
            // load_all so that a load which finishes at once still reaches it.
            _decor_object.SetActive(false);
            prefab.on_load += on_prefab_loaded;
            prefab.load_all();
        }
        else
            on_prefab_loaded();

    }
    void on_prefab_loaded()
    {
        if (!_decor_object) return;
        _decor_object.SetActive(true);
        var renederers = _decor_object.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var masked in renederers)
        {
            var clip_model = masked.gameObject.AddComponent<ClippedModel>();
            clip_model.dialog = wnd;
        }
    }

    protected override void on_info()
    {
        base.on_info();
        info_overlay.SetActive(true);
    }

    protected override void hide_info()
    {
        base.hide_info();
        info_overlay.SetActive(false);
    }
}
