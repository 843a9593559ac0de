/*
 * Picks the color under the touch from the wheel texture on press and drag, and reports it through
 * on_color_change.
 */
using UnityEngine;
using System;

public class ColorWheel : MonoBehaviour
{
    public System.Action<Color> on_color_change;

    Color _colorValue;

    Texture2D _texture;

    void Start()
    {
        _texture = GetComponent<UITexture>().mainTexture as Texture2D;
    }

    void OnPress(bool isPress)
    {			
        UpdateColor();	
    }

    void OnDrag(Vector2 delta)
    {
        UpdateColor();
    }

    void UpdateColor()
    {
        Vector3 currentCameraSpace = UICamera.currentCamera.WorldToScreenPoint(this.transform.position);

        Vector2 offset = UICamera.lastTouchPosition - new Vector2(currentCameraSpace.x, currentCameraSpace.y);

        // The touch offset from the widget's screen position is shifted by half the texture size,
        // so the widget's center maps to the texture's center pixel. This holds only when the
        // texture is shown at its native pixel size.
        _colorValue = _texture.GetPixel(Mathf.FloorToInt(offset.x) + _texture.width / 2, Mathf.FloorToInt(offset.y) + _texture.height / 2);

        if (on_color_change != null) {
            on_color_change(_colorValue);
        }
    }
}
