using UnityEngine;

/// <summary>
/// The preloader scene's UI root; dialogs of the preloader (errors, offline) open under its
/// dialog_container.
/// </summary>
public class PrealoderGUI : MonoSingleton<PrealoderGUI>
{
	public Transform dialog_container;

	void Awake()
	{
		if (dialog_container == null)
		{
			dialog_container = new GameObject("dialog_container").transform;
			dialog_container.parent = transform;
		}
	}
}
