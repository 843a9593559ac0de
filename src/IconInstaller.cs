/*
 * Places an icon widget on a target object, either an atlas sprite or a texture downloaded from a
 * URL. It also keeps the icon's scale mode, pivot, colour, alpha, depth and position. Values set
 * before a widget exists are stored, and ApplySettings applies them when the widget is created;
 * after that, most setters push straight to the widget. For URLs an ImageLoader fires start_load,
 * which may add a rotating hourglass placeholder, and then loaded, which removes the current
 * widget and adds a UITexture. A repeated icon string is ignored.
 */
using UnityEngine;

public class IconInstaller : MonoBehaviour
{
    UIWidget widget;   
    /// <summary>
    /// Chooses how ApplySettings sizes the widget; IconScale, reliativeWidth, reliativeHeight and
    /// PixelPrefect each switch it.
    /// </summary>
    ScaleMode scaleMode = ScaleMode.PIXEL_PERFECT;    
    Vector3 position = Vector3.zero;
    Vector2 scale = Vector2.one;
    /// <summary>
    /// Shared by both relative modes; whichever of reliativeWidth or reliativeHeight was set last
    /// decides the axis it applies to.
    /// </summary>
    float relative_scale = 0;
    /// <summary>
    /// When non-zero, the hourglass placeholder is sized from its sprite width times this value,
    /// ignoring scaleMode.
    /// </summary>
    float clock_scale = 0;
    Color color = Color.white; 
    UIWidget.Pivot pivot = UIWidget.Pivot.Center;    
    ImageLoader loader;

    float _alpha=1.0f;

    static Shader textureShader;
    GameObject container;
    int _depth;
    bool show_preaload_icon = true;

    /// <summary>
    /// Last icon string requested, used to skip repeated setups.
    /// </summary>
    private string _cur_icon;

    public void SetupIcon(Texture2D texture)
    {
        container = this.gameObject;
        setup_texture2d(texture);
    }

    public void SetupIcon(string icon, UIAtlas atlas = null)
    {
        // The icon string is used as a format pattern whose {0} becomes the bundle server's static
        // URL, so a relative path can be turned into a full address before the http check.
        SetupIcon(gameObject, string.Format(icon,BundlesManager.Instance.static_server_url),atlas);
    }

    public void SetupIcon(GameObject target, string icon, UIAtlas atlas = null)
    {        
        // Returning early on the same string keeps the existing widget and avoids adding a second
        // one.
        if (icon == _cur_icon)
            return;
        _cur_icon = icon;
        container = target;
        // Removes the current widget's object, so a new icon replaces the earlier sprite, texture
        // or placeholder instead of stacking on it.
        DestroyPreloadIcon();
        // Any string containing an http or https scheme is downloaded as a texture; anything else
        // is treated as a sprite name in the given atlas.
        if (icon.Contains("http://") || icon.Contains("https://"))
            setup_uitexture(icon);
        else
            setup_uisprite(icon, atlas);
    }

    private void setup_uitexture(string icon_url)
    {
        // Detaching from the previous loader stops a late reply for an older URL from installing
        // its texture.
        if (loader != null)
        {            
            loader.removeEventListener("loaded", on_icon_loaded);
            loader.removeEventListener("start_load", on_icon_start_load);
        }

        loader = new ImageLoader(icon_url, true);
        loader.addEventListener("loaded", on_icon_loaded);
        loader.addEventListener("start_load", on_icon_start_load);
        loader.load();
    }

    void on_icon_start_load(SimpleEvent e)
    {
        if (ShowPreloadIcon)
            SetupPreloadIcon();
    }

    private void setup_texture2d(Texture2D texture)
    {
        widget = NGUITools.AddWidget<UITexture>(container);
        widget.mainTexture = texture;
        ApplySettings();
    }

    void on_icon_loaded(SimpleEvent e)
    {
        // An error texture or a destroyed container stops setup here, and any placeholder is left
        // in place.
        if(FailedToLoadTexture || !container)
            return;
        DestroyPreloadIcon();
        Texture2D new_text = loader.image;         
        setup_texture2d(new_text);
    }

     /// <summary>
     /// Detaches from the loader so that a load finishing after destruction does not call back into
     /// this component.
     /// </summary>
     public void OnDestroy()
     {
         if (loader != null)
         {
             loader.removeEventListener("loaded", on_icon_loaded);
             loader.removeEventListener("start_load", on_icon_start_load);
         }
     }

    private void setup_uisprite(string icon_name, UIAtlas atlas)
    {
        widget = NGUITools.AddSprite(container, atlas, icon_name);
        
        ApplySettings();
    }

    public UIWidget Widget
    {
        get { return widget; }
    }

    /// <summary>
    /// Setting a size switches to SCALE mode; 66 by 66 fixes the widget's dimension at 66 by 66.
    /// </summary>
    public Vector2 IconScale
    {
        set { 
            scale = value;
            scaleMode = ScaleMode.SCALE; 
            if(widget != null)
                widget.dimension = scale;
        }
        get { return scale; }
    }

    public float ClockScale
    {
        set {
            clock_scale = value;
        }
        get { return clock_scale;}
    }

    public int depth
    {
        get { return _depth; }
        set { 
            _depth = value;
            if ((widget != null))
                widget.depth = _depth;
        }
    }

    public UIWidget.Pivot IconPivot
    {
        set {
            pivot = value;
            if (widget != null)
                widget.pivot = pivot;
        }
        get { return pivot; }
    }

    public Vector3 IconPosition
    {
        set {
            position = value;
            if (widget != null)
                widget.transform.localPosition = value;
        }
        get { return position; }
    }

    public void PixelPrefect()
    {
        scaleMode = ScaleMode.PIXEL_PERFECT;
        if (widget != null)
            widget.MakePixelPerfect(); 
    }

    /// <summary>
    /// Runs after each widget is created; depth is read through the property, so a value set
    /// earlier carries over.
    /// </summary>
    void ApplySettings()
    {
        widget.pivot = pivot;
        widget.autoResizeBoxCollider = true;        
        switch (scaleMode)
        {
            case ScaleMode.PIXEL_PERFECT:
                widget.MakePixelPerfect();
                break;
            case ScaleMode.SCALE:
                widget.dimension = scale; 
                break;
            case ScaleMode.RELATIVE_WIDTH:
                widget.scale_reliative_width(relative_scale);
                break;
            case ScaleMode.RELATIVE_HEIGHT:
                widget.scale_reliative_height(relative_scale);
                break;
        }
        widget.color = color;
        widget.alpha = _alpha;                
        widget.depth = depth;
        widget.transform.localPosition = position;
    }

    static Shader TextureShader
    {
        get { 
            if (textureShader == null)
                textureShader = Shader.Find("Unlit/Transparent Colored");
            return textureShader;
        }
    }

    public float alpha
    {
        get { return _alpha; }
        set { 
            _alpha = value;
            if (widget)
                widget.alpha = _alpha;
        }
    }

    public bool IsIconInstalled
    {
        get { return widget != null; }
    }

    /// <summary>
    /// Applies height scaling whatever the scaleMode is, and needs an installed widget.
    /// </summary>
    public void RefreshIconScale()
    {
        widget.scale_reliative_height(relative_scale);
    }

    void SetupPreloadIcon()
    {                
        UISprite icon = NGUITools.AddSprite(container, Config.gui_manager.icons_atlas, "icon_hourglass");
        var size = icon.GetAtlasSprite();       
        icon.depth = _depth;
        Rotator rotator = icon.cachedGameObject.AddComponent<Rotator>();
        rotator.angle = new Vector3(0,0,-90);
        
        // Without atlas sprite data the hourglass returns here, before it is sized, positioned or
        // stored in widget.
        if (size == null)
            return;
        // ClockScale takes precedence; only when it is zero does the placeholder follow scaleMode.
        if (ClockScale != 0)
        {
            icon.scale_reliative_width((size.width) * ClockScale);
        }
        else
        {
            switch (scaleMode)
            {
                case ScaleMode.PIXEL_PERFECT:
                    icon.MakePixelPerfect();
                    break;
                case ScaleMode.SCALE:
                    // A sprite smaller than the target on both axes stays pixel perfect; otherwise
                    // the longer side is fitted, so a 128x64 sprite with a 66x66 scale goes
                    // through scale_reliative_width(66).
                    if (size.width < scale.x && size.height < scale.y)
                        icon.MakePixelPerfect();
                    else
                    if (size.width > size.height)
                        icon.scale_reliative_width(scale.x);
                    else
                        icon.scale_reliative_height(scale.y);
                    break;
                case ScaleMode.RELATIVE_WIDTH:
                    // Relative modes draw the hourglass at half the icon's relative size.
                    icon.scale_reliative_width(relative_scale*0.5f);
                    break;
                case ScaleMode.RELATIVE_HEIGHT:
                    icon.scale_reliative_height(relative_scale*0.5f);
                    break;
            }
        }

        // Moves the centred hourglass toward the pivot side: by half the sprite width horizontally
        // and by half relative_scale vertically. A TopLeft pivot with a 64-wide sprite and a
        // relative_scale of 100 shifts it by (32, -50).
        if (IconPivot != UIWidget.Pivot.Center)
        {
            float px = 0;
            float py = 0;
            if (IconPivot == UIWidget.Pivot.BottomLeft || IconPivot == UIWidget.Pivot.Left || IconPivot == UIWidget.Pivot.TopLeft)
                px = size.width/2;
            else
            if (IconPivot == UIWidget.Pivot.BottomRight || IconPivot == UIWidget.Pivot.Right || IconPivot == UIWidget.Pivot.TopRight)
                px = -size.width / 2;

            if (IconPivot == UIWidget.Pivot.TopLeft || IconPivot == UIWidget.Pivot.Top || IconPivot == UIWidget.Pivot.TopRight)
                py = -relative_scale/2;
            else
            if (IconPivot == UIWidget.Pivot.BottomLeft || IconPivot == UIWidget.Pivot.Bottom || IconPivot == UIWidget.Pivot.BottomRight)
                py = relative_scale / 2;
            icon.cachedTransform.localPosition += new Vector3(px, py, 0);
        }
        // Stored as widget so that DestroyPreloadIcon removes it when the texture arrives or a new
        // icon is set.
        widget = icon;        
    }

    void DestroyPreloadIcon()
    {
        if (widget == null)
            return;

        Destroy(widget.cachedGameObject);
    }

    /// <summary>
    /// Compares the result with the shared error texture; it reads the loader, so it only applies
    /// on the URL path.
    /// </summary>
    bool FailedToLoadTexture
    {
        get { return loader.image == Config.image_load_manager.error_texture; }
    }

    public float reliativeWidth
    {
        get { return relative_scale; }
        set
        {
            relative_scale = value;
            scaleMode = ScaleMode.RELATIVE_WIDTH;
        }
    }

    public float reliativeHeight
    {
        get { return relative_scale; }
        set
        {
            relative_scale = value;
            scaleMode = ScaleMode.RELATIVE_HEIGHT;
        }
    }

    public Color IconColor
    {
        set { 
            color = value;
            if (widget != null)
                widget.color = value;
        }
        get { return color; }
    }

    public bool ShowPreloadIcon
    {
        set { show_preaload_icon = value; }
        get { return show_preaload_icon; }
    }
}
