/*
 * Data a hoverable object carries for Tooltip: content, prefab type, position margin and delay.
 * When disabled, it hides the tooltip if that tooltip is currently active for this target.
 */
using UnityEngine;

public class TooltipTarget : MonoBehaviour
{
    public object content;
    public TooltipType tooltip_type;
    public Vector3 margin = new Vector3(12, 12, 0);

    public float delay = 1f;

    void OnDisable()
    {
        if (Tooltip.Instance && Tooltip.Instance.Target == this && Tooltip.Instance.gameObject.activeSelf)
            Tooltip.hide();
    }
}
