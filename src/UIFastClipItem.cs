using UnityEngine;


/// <summary>
/// Switches this object on or off as the scroll view moves, depending on whether the panel still
/// shows the watched widget.
/// </summary>
public class UIFastClipItem : BaseGuiElement
{
	public UIDragScrollView scroll;
	public UIWidget object_to_check;
	
	/// <summary>
	/// If the scroll view is not known yet, it waits for the found event and subscribes then.
	/// </summary>
	public override void Start()
	{
		if(scroll)
		{
			if(scroll.scrollView)
			{
				scroll.scrollView.onPositionUpdated += UpdateVisibility;
			}
			else
			{
				scroll.OnScrollViewFound += onScrollFound;
			}
		}
	}

	void onScrollFound()
	{		
		// Unsubscribes first, so the handler runs only once.
		scroll.OnScrollViewFound -= onScrollFound;
		if(scroll.scrollView)
		{
			scroll.scrollView.onPositionUpdated += UpdateVisibility;
		}
	}
	
	/// <summary>
	/// Removes both handlers so the scroll objects hold no reference to this item.
	/// </summary>
	public void OnDestroy()
	{
		if(scroll)
		{
			scroll.OnScrollViewFound -= onScrollFound;
			if(scroll.scrollView)
			{
				scroll.scrollView.onPositionUpdated -= UpdateVisibility;
			}
		}
	}
	public void OnDisable()
	{
		// Releases a press still held when the item is deactivated, so a drag that began on it is
		// ended.
		if(scroll && scroll.scrollView && scroll.pressed)
		{
			scroll.releasePress();
		}
	}
	
	public void UpdateVisibility()
	{
		var visible = scroll.scrollView.panel.IsVisible(this.object_to_check);
		cachedGameObject.SetActive(visible);
	}
}
