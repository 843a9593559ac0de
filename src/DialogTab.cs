/*
 * Base tab for dialogs: show and hide toggle the game object, while init, refresh and PrefabPath
 * are empty defaults for subclasses to override.
 */
using System.Collections;
using UnityEngine;

public class DialogTab : BaseGuiElement
{
    public virtual void init(Hashtable data, SimpleDelegate on_loaded = null)
    {
    }

    public virtual void hide()
    {
        cachedGameObject.SetActive(false);
    }

    public virtual void show()
    {
        cachedGameObject.SetActive(true);
    }

    public virtual void refresh()
    {
    }

    protected virtual string PrefabPath { get { return string.Empty; } }
}
