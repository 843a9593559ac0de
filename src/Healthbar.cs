/*
 * Sizes a health bar sprite from a 0 to 1 fill value and caches its transform when enabled.
 */
using UnityEngine;

public class Healthbar : MonoBehaviour {
    public UISprite bar;    

    const float MIN_X = 0.1f;
    const float MAX_X = 39f;
    [HideInInspector]
    public Transform cached_transform;

    public void OnEnable()
    {
        cached_transform = transform;
    }

    float _last_fill = 1f;

    public float fill
    {
        set
        {
            if (value != _last_fill)
            {
                _last_fill = value;
                // Example: 0.5 gives round(0.1 + 38.9 * 0.5) = 20. Because _last_fill starts at 1,
                // a first fill of 1 keeps the sprite's own width.
                bar.width = Mathf.RoundToInt(MIN_X + (MAX_X - MIN_X) * value);
            }
        }
    }
}
