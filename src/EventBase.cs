/*
 * Callback delegate types for events, booleans, requests, images, friend filtering, clan info,
 * quest items and completed purchases, plus the interface a request queue listener implements. The
 * listener takes a response either as a raw string or as a parsed Hashtable, adds extra data to
 * outgoing requests, reacts to a lost connection and reports server time.
 */
using System.Collections;
public delegate void EventDispatcherDelegate(SimpleEvent e);
public delegate void BooleanDelegate(bool param);
public delegate void CommandDelegate(RequestData r);
public delegate void ImageLoaderDelegate(ImageLoader image);
public delegate FriendListFilterData FriendListFilterDelegate(socialapi.SocApiUser friend);
public delegate void ClanInfoDelegate(ClanInfoBase info);
public delegate void BaseclassCallbackDelegate(Baseclass bc);
public delegate void DailyQuestItemDelegate(DailyQuestItem item);
public delegate void KtDelegate(object data);
public delegate void OnPurchaseComplete(string key);


public interface IRequestQueueListener
{
    void load_json(RequestData request, string response);
    void load_json(RequestData request, Hashtable obj);
    void add_additional_request_data(Hashtable data);
    void add_additional_turbo_request_data(Hashtable data);
    void on_connection_lost();
    int server_time{get;}
};
