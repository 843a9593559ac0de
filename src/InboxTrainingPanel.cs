using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lists training entries; scrollbar is shown only above three rows.
/// </summary>
public class InboxTrainingPanel : BaseGuiElement {
	
	public UIGrid grid;
	public UIScrollView view;
	
	private bool _inited = false;
	
	public UIScrollBar scroll_bar;
	
	private List< AttackListItem > _list;

	
	public override void Start () {
		init();
	}
	
	
	public void init () {
		if (_inited) return;
			
		_inited = true;
		_list = new List< AttackListItem >();
		
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/AttackListItem") as GameObject;
		
		foreach ( AttackListItemBase inbox_item in AttackListManager.all_trainings() ) {	
			GameObject go = NGUITools.AddChild(grid.gameObject, prefab);			
			AttackListItem item = go.GetComponent< AttackListItem >();
			item.init(inbox_item);
			_list.Add (item);
		}
		
		scroll_bar.gameObject.SetActive( (_list.Count > 3) );
		
		reset_position();
		
	}
	
	
	private void reset_position () {
		view.ResetPosition();
		// Null check is needed because OnEnable can schedule this before Start has built the list.
		scroll_bar.gameObject.SetActive( (_list != null && _list.Count > 3) );
	}
	
	void OnEnable() {
		// Delay lets the grid settle after the panel is shown before resetting the scroll.
		Invoke("reset_position", 0.1f);
	}
	
}
