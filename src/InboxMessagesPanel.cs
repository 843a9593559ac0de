using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lists player and admin messages in one grid; init runs once until update_inbox forces a rebuild.
/// </summary>
public class InboxMessagesPanel : BaseGuiElement {
	
	public UIGrid grid;
	public UIScrollView view;
	public UILabel no_messages_label;
	
	private bool _inited = false;
	
	public UIScrollBar scroll_bar;
	
	private List< InboxListItem > _list;
	
	public GameObject counter;

	public override void Start () {
		no_messages_label.text = LanguageManager.get_key("inbox_no_messages");
		init();
	}
	
	
	public void init () {
		if (_inited) return;
			
		_inited = true;
		_list = new List< InboxListItem >();
		
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/InboxListItem") as GameObject;
	
	
		foreach ( UserInbox inbox_item in InboxManager.sorter_items() ) {	
			GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
			
			// Grid sorts children by name, so int.MaxValue minus the time makes newer messages
			// sort first; e.g. time 100 gives 2147483547, time 200 gives 2147483447.
			go.name = ( int.MaxValue - inbox_item.time).ToString();			
			
			InboxListItem item = go.GetComponent< InboxListItem >();
			item.init(inbox_item);
			item.on_destroy += on_item_destroyed;
			_list.Add (item);
		}
		
		foreach (AdminMessage admin_message in AdminMessagesManager.messages() ) {
			GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
			go.name = ( int.MaxValue - admin_message.time_start ).ToString();
			InboxListItem item = go.GetComponent< InboxListItem >();
			item.init( admin_message );
			item.on_destroy += on_item_destroyed;
			_list.Add( item );
		}
		
		no_messages_label.cachedGameObject.SetActive(_list.Count == 0);
		scroll_bar.gameObject.SetActive( (_list.Count > 3) );
		
		// Delayed to the next frame so the scroll view resets after the grid has laid out the new
		// children.
		Invoke("reset_position", 0);
		grid.Reposition();
		
		// Total is taken before the server reset and the admin reset below, so the badge still
		// shows what was new on opening.
		int count = InboxManager.massage_count + AdminMessagesManager.new_massage_count;
		if(InboxManager.massage_count > 0){
			Config.request_queue.add_queued_command("reset_msg_count", null);
		}
		if(AdminMessagesManager.has_new) AdminMessagesManager.reset_new();
		init_counter(count);
	}
	
	
	private void reset_position () {
		view.ResetPosition();
		scroll_bar.gameObject.SetActive( (_list.Count > 3) );
	}
	
	public void init_counter(int count){
		counter.SetActive(count > 0);
		counter.GetComponent<UILabel>().text = count.ToString();
	}
	
	public void update_message_counter(){
		counter.SetActive(false);
		InboxManager.massage_count = 0;
	}
	
	
	private void on_item_destroyed () {
		grid.Reposition();
		reset_position();
	}
	
	
	public void update_inbox () {
		if (!_inited) return;
		
		// Cleared so the init call below rebuilds instead of returning early.
		_inited = false;
		
		foreach (InboxListItem item in _list) {
			Destroy(item.gameObject);
		}
		
		_list.Clear();
		
		init();
	}
	
}
