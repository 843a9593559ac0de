using UnityEngine;

/// <summary>
/// The one tutorial pointer arrow, made on first use and moved from target to target.
/// </summary>
public class TutorialArraowManager
{
	private static TutorialArrow _arrow;

	private static TutorialArrow arrow
	{
		get {
			if (_arrow == null)
			{
				GameObject go = ResourcesManager.GetInstatinatedPrefab("UIItems/TutorialArrow");
				go.transform.parent = Config.gui_manager.tutorial_arrow_container;
				go.transform.localScale = Vector3.one;
				_arrow = go.GetComponent<TutorialArrow>();
			}
			return _arrow;
		}
	}

	/// <summary>
	/// A duration above -1 hides the arrow after that many seconds.
	/// </summary>
	public static void show_arrow_for(GameObject target, float margin_x = 0f, float margin_y = 0f, float rot = 0f, float duration = -1f, bool attach = false)
	{
		arrow.show();
		arrow.set_target(target.transform, margin_x, margin_y, rot, duration, attach);
	}

	public static void show_arrow_for(Component target, float margin_x = 0f, float margin_y = 0f, float rot = 0f, float duration = -1f, bool attach = false)
	{
		show_arrow_for(target.gameObject, margin_x, margin_y, rot, duration, attach);
	}

	public static void hide_arrow()
	{
		if (_arrow != null) _arrow.hide();
	}
}
