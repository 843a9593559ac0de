using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D booster pack of the open-booster dialog. Once the dialog shows it (open_booster has then
/// rolled the scrolls) it opens and reveals the dropped scrolls one by one, then reports
/// all_booster_items_opened.
/// </summary>
public class ScrollsBoosterAnimation : MonoBehaviour
{
	public float reveal_delay = 0.7f;
	public float icon_spacing = 120f;
	public float icons_y = -170f;

	private Baseclass _booster;
	private bool _started;

	public void init_3d(Baseclass booster)
	{
		_booster = booster;
		Config.gui_3d_manager.add_object_at(transform, Vector3.zero, UIAnchor.Side.Center);
	}

	void OnEnable()
	{
		if (_booster == null || _started)
			return;
		_started = true;
		StartCoroutine(reveal());
	}

	IEnumerator reveal()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play("open");

		List<Baseclass> scrolls = new List<Baseclass>(ScrollManager.Instance.dropped_scrolls);
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/BoosterDropIcon") as GameObject;
		GameObject parent = Config.gui_manager.get_current_dialog().gameObject;

		for (int i = 0; i < scrolls.Count; i++)
		{
			yield return new WaitForSeconds(reveal_delay);
			BoosterDropIcon icon = NGUITools.AddChild(parent, prefab).GetComponent<BoosterDropIcon>();
			icon.init(scrolls[i]);
			// A row centred under the pack.
			icon.cachedTransform.localPosition = new Vector3((i - (scrolls.Count - 1) / 2f) * icon_spacing, icons_y, 0f);
			icon.cachedGameObject.SetActive(true);
			MonoSingleton<SoundManager>.Instance.play("get_star");
		}

		Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("all_booster_items_opened"));
	}
}
