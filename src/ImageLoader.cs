/*
 * Loads a texture by URL through Config.image_load_manager and reports progress by dispatching
 * ImageLoaderEvent instances.
 */
using UnityEngine;


public class ImageLoader : EventDispatcher
{
    string _url;
    Texture2D _image;

    bool _cacheable;

    public ImageLoader(string url, bool cacheable = true)
    {
        this._url = url;
        this.cacheable = cacheable;
    }

    public bool cacheable
    {
        get { return _cacheable; }
        set { _cacheable = value; }
    }

    public void load()
    {
        // When check_image returns true, load returns without a start_load event or a new request.
        if (Config.image_load_manager.check_image(this)) { 
            return;
        }

        this.dispatchEvent(new ImageLoaderEvent("start_load", this));

        Config.image_load_manager.load(this);
    }

    /// <summary>
    /// The texture is stored before loaded is dispatched, so listeners can read image.
    /// </summary>
    public void loaded(Texture2D image)
    {
        _image = image;
        this.dispatchEvent(new ImageLoaderEvent("loaded", this));
    }

    public Texture2D image { get { return _image; } }
    public string url { get { return _url; } }
}
