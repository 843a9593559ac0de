/*
 * Full-screen loading cover. close() brings it up with a spinning circle and the close tweens.
 * open() removes it by playing the open tweens and deactivating it 0.3 s later. The _closed flag
 * makes a repeated open or close call return early. login_close marks the cover closed and shows
 * it without sound, spinner or tweens.
 */
using UnityEngine;

public class LoadScreen : MonoBehaviour
{
    public Rotator circle;
    public BaseTween[] open_tweens;
    public BaseTween[] close_tweens;
    private bool _closed = false;
    public SimpleDelegate on_open_start;
    public SimpleDelegate on_open_finish;
    public SimpleDelegate on_close;

    private float inv_screen_w = 1000f;
    private float inv_screen_h = 600f;

    private void Update()
    {
        // Scales the cover against a 1000 by 600 reference. For example, a scaled screen of 1200
        // by 600 gives 1.2 and 1.0, and the larger value, 1.2, is used so no edge is left
        // uncovered.
        float scale_w = Config.gui_manager.current_scale * Screen.width / inv_screen_w;
        float scale_h = Config.gui_manager.current_scale * Screen.height / inv_screen_h;
        
        float scale = Mathf.Max(scale_w, scale_h);

        transform.localScale = new Vector3(scale, scale, 1);
    }

    public void open()
    {
        if (!_closed) return;

        circle.enabled = false;
        _closed = false;
        SoundManager.Instance.play("load_screen_open");

        foreach (var itween in open_tweens)
            itween.start_tween();

        if (on_open_start != null)
            on_open_start();

        // The finish callback runs after the 0.3 s open tweens start, before the object is
        // deactivated.
        Invoke("open_finish", 0.3f);
    }

    void open_finish()
    {
        if (on_open_finish != null)
            on_open_finish();

        // Deactivating the object also stops Update's rescaling until the next close or
        // login_close.
        gameObject.SetActive(false);
    }

    public void login_close()
    {
        _closed = true;            
        gameObject.SetActive(true);
    }

    public void close()
    {
        if (_closed) return;

        _closed = true;
        SoundManager.Instance.play("load_screen_close");

        gameObject.SetActive(true);
        circle.enabled = true;
        foreach (var itween in close_tweens)
        {
            itween.start_tween();
        }

        if (on_close != null)
            on_close();
    }
}
