/*
 * Holds inbox messages in a static table keyed by message id and handles accepting or rejecting
 * them. `load_inbox` replaces the table from server items, keeping at most 50 distinct ids, and
 * refreshes an open inbox dialog. Accepting a message dispatches on its type code, pays out gift,
 * tournament or clan rewards through the reward manager, and removes the message. Rejecting a
 * message only removes it. The unread count is stored on the app user, not here.
 */
using System;
using System.Collections;
using UnityEngine;

public class InboxManager
{
	public const int TYPE_GIFT 						 = 1;
	public const int TYPE_REQUEST_OPEN_MAP 			 = 4;
	public const int TYPE_REQUEST_OPEN_MAP_RESPONCE  = 5;
	public const int TYPE_REQUEST_JOIN_CLAN 		 = 6;
	public const int TYPE_REQUEST_INVITE_CLAN 		 = 7;
	public const int TYPE_PRIVATE_MESSAGE 		 	 = 8;
	public const int TYPE_TOURNAMENT_WIN 		 	 = 9;
	public const int TYPE_CLAN_TOURNAMENT_WIN 		 = 10;
	public const int TYPE_CLAN_MEMBER_BOUGHT_GOLD 	 = 11;
	public const int TYPE_CLAN_REQUEST_ACCEPTED 	 	 = 12;

	/// <summary>
	/// Maps message id to `UserInbox`. It can be replaced wholesale by `remove_all_by_type`.
	/// </summary>
	private static Hashtable _id_to_inbox = new Hashtable();

    public static bool load_inbox(ArrayList items)
    {
		_id_to_inbox.Clear();
		for (int i = 0; i < items.Count; i++)
        {
			Hashtable item = items[i] as Hashtable;
			UserInbox message =new UserInbox();
			message.from_json_data(item);
			_id_to_inbox[message.id]=message;

			// The check runs after insertion and counts distinct ids. Duplicate ids overwrite each
			// other, so more than 50 items may be read before the loop stops.
			if(_id_to_inbox.Count>=50){
				break;
			}
		}
		// Refreshes the inbox only when that dialog is the one currently shown and the user has
		// messages.
		if(Config.app_user.msg_count>0 && MonoSingleton<GuiManager>.Instance.get_current_dialog() as InboxDialog != null)(MonoSingleton<GuiManager>.Instance.get_current_dialog() as InboxDialog).update_inbox();
		return Config.app_user.msg_count>0;
    }
    
    #region Sorting & Filtering
	public static IEnumerable sorter_items()
    {
		// Sorts a snapshot copy of the table, so later changes to the table do not affect an
		// enumeration already in progress.
		UserInbox[] items=new UserInbox[_id_to_inbox.Count];

		_id_to_inbox.Values.CopyTo(items,0);

		Array.Sort(items,sort_by_time);
		for(int i=0; i<items.Length; i++){
			yield return items[i];
		}
    }
    
	/// <summary>
	/// Orders by ascending time, so the oldest message comes first.
	/// </summary>
	public static int sort_by_time(UserInbox a, UserInbox b)
    {
		if(a.time>b.time)return 1;
		if(a.time<b.time)return -1;
        return 0;
    }
    #endregion
    
    private static void remove_all_by_type(int type)
    {
    	// Builds a fresh table without messages of the given type, then swaps it in, instead of
    	// removing entries while enumerating.
    	Hashtable new_table=new Hashtable();
		foreach(DictionaryEntry de in _id_to_inbox){
			UserInbox message = de.Value as UserInbox;
        	if (message.type != type)
        	{
				new_table[de.Key]=message;
        	}
		}
		_id_to_inbox=new_table;
    }
    
	public static UserInbox get_by_id(int id)
	{
		// A missing id gives null from the Hashtable indexer, which callers treat as "not found".
		return _id_to_inbox[id] as UserInbox;
	}
	
    private static void remove_inbox(int id)
    {
		if(_id_to_inbox.ContainsKey(id))_id_to_inbox.Remove(id);
    }
	
	public static Hashtable process_local_accept_inbox(Hashtable json, RequestData request_data){
		int id = (int)request_data.data["id"];
		UserInbox inbox = get_by_id(id);
		
		if(inbox==null){
			request_data.skip();
			return null;
		}

		Hashtable result = null;
		
		// Only gift and tournament messages produce a non-null result. Join-clan requests are
		// removed and return at once without the dialog refresh. Open-map, clan-bonus and other
		// types are removed and return null after the refresh.
		switch(inbox.type){
			case TYPE_REQUEST_JOIN_CLAN:
			remove_inbox(id);
			return null;
			
			case InboxManager.TYPE_GIFT:
			result =  accept_gift_inbox(inbox, json, request_data);
			break;
			
			case InboxManager.TYPE_REQUEST_OPEN_MAP:
			remove_inbox(id);
			
			break;
			
			case InboxManager.TYPE_CLAN_MEMBER_BOUGHT_GOLD:
			remove_inbox(id);
			accept_clan_bonus_inbox(inbox, json, request_data);
			break;
			
			case InboxManager.TYPE_TOURNAMENT_WIN:
			result = accept_tournament_reward_inbox(inbox, json, request_data);
			break;
			
			default:
			remove_inbox(id);
			break;
			
		}

		// Redraws whichever dialog is currently open, so it reflects the removed message.
		BaseDialog d = Config.gui_manager.get_current_dialog();
		if(d) d.refresh();
		
		return result;
	}
	public static Hashtable process_local_reject_inbox(Hashtable json, RequestData request_data){
		int id = (int)request_data.data["id"];
		remove_inbox(id);
		return json;
	}
	
	private static Hashtable accept_gift_inbox(UserInbox inbox, Hashtable json, RequestData request_data)
	{
		int id = (int)request_data.data["id"];
		Hashtable gift = SharedConfig.friend_gifts[inbox.data] as Hashtable;
		RewardData gift_reward_data = gift["reward"] as RewardData;
		Hashtable result;

		// Money gifts are scaled by the user's HQ level key, for example "level5". Other gifts are
		// picked.
		if(gift["type"].ToString()=="money"){
			result = Config.reward_manager.process_reward("level"+Config.app_user.hq_level , gift_reward_data, json);
		}else{
			result = Config.reward_manager.process_reward("pick" , gift_reward_data, json);
			
		}
        // Gold received is reported as income. Each non-resource item in the "inventory" category
        // produces a notice, but only when `check_inventory_size` returns true.
        if (result.ContainsKey("gold"))
        {
        	StatisticsManager.track_spice_income(result["gold"].ToString(), "Friends Gifts", float.Parse(result["gold"].ToString()));
		}
        foreach (DictionaryEntry entry in result)
		{
		    string iname = entry.Key.ToString();
		    if (!Config.reward_manager.is_resource(iname))
		    {
		        Baseclass item_class = ObjectBase.class_baseclass_from_name(iname);
				if (item_class != null && !string.IsNullOrEmpty(item_class.item_category) 
		        	&& item_class.item_category == "inventory" && ItemsManager.check_inventory_size())
				{
		            Config.gui_manager.spawn_notice_text(LanguageManager.get_key("item_is_put_into_inventory", new object[] {item_class.name}), Color.white);
				}
			}
		}
        
		// The message is removed only after the reward has been processed.
		remove_inbox(id);
		
		// Returns the original json, not the reward result.
		return json;
	}

	private static Hashtable accept_clan_bonus_inbox(UserInbox inbox, Hashtable json, RequestData request_data){
		string get_gift_key = inbox.data;
		int val;
		// A numeric data string is the bonus amount itself and is only tracked. Any other string
		// is looked up as a `clan_bonus` key, whose "pick" drop supplies the gold figure for
		// tracking.
		if(int.TryParse(get_gift_key, out val)){
			StatisticsManager.track_spice_income(val.ToString(), "Clan Alies Bonus", val);
		}else{
			Hashtable gift = SharedConfig.clan_bonus[get_gift_key] as Hashtable;
			RewardData gift_reward_data = gift["reward"] as RewardData;
			Hashtable result = Config.reward_manager.get_drop("pick" , gift_reward_data);
			StatisticsManager.track_spice_income(result["gold"].ToString(), "Clan Alies Bonus", float.Parse(result["gold"].ToString()));
		}
		return json;
	}

	private static Hashtable accept_tournament_reward_inbox(UserInbox inbox, Hashtable json, RequestData request_data){
		int id = (int)request_data.data["id"];

		// The data holds colon-separated fields, and the tournament id is the third one. For
		// "a:b:c" that is "c".
		string[] splitData = inbox.data.Split(new Char[] {':'});
		string tournament_id = splitData[2];

		// Without free item space the request is skipped, and the message stays in the inbox to be
		// claimed later.
		if(!ItemsManager.has_free_space()){
			request_data.skip();
			return null;
		}
		
		Hashtable tournament_prize_data = SharedConfig.tournament_prizes[tournament_id] as Hashtable;
		RewardData reward_data = tournament_prize_data["reward"] as RewardData;
		Hashtable result = Config.reward_manager.process_reward("pick", reward_data, json);
		
		// Every result key that resolves to a known class gets an inventory notice.
		foreach (DictionaryEntry entry in result)
		{
		    string iname = entry.Key.ToString();
		    Baseclass item_class = ObjectBase.class_baseclass_from_name(iname);
		    if (item_class != null)
		    {
		        ItemsManager.check_inventory_size();
		        Config.gui_manager.spawn_notice_text(LanguageManager.get_key("item_is_put_into_inventory", new object[] {item_class.name}), Color.white);
		    }
		}
		remove_inbox(id);
		
		

		return json;
	}
	
	/// <summary>
	/// Reads and writes the user's message count directly. No local copy is kept.
	/// </summary>
	public static int massage_count{
		get{return Config.app_user.msg_count;}
		set{Config.app_user.msg_count=value;}
	}
}
