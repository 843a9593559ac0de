using UnityEngine;

/// <summary>
/// Hides a 3D model's renderer while it lies outside the clip area of its dialog's scroll view, as
/// NGUI clipping does not reach meshes.
/// </summary>
public class ClippedModel : MonoBehaviour
{
	public BaseDialog dialog;

	private UIPanel _panel;
	private Renderer _renderer;

	void Start()
	{
		_renderer = renderer;
		UIScrollView view = dialog.GetComponentInChildren<UIScrollView>();
		if (view != null)
			_panel = view.panel;
	}

	void LateUpdate()
	{
		if (_panel == null || _renderer == null)
			return;

		Vector3 pos = _panel.cachedTransform.InverseTransformPoint(transform.position);
		Vector4 clip = _panel.finalClipRegion;
		_renderer.enabled = Mathf.Abs(pos.x - clip.x) <= clip.z / 2f && Mathf.Abs(pos.y - clip.y) <= clip.w / 2f;
	}
}
