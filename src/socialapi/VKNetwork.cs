/*
 * Connects the game to VK through an APIConnection. The constructor reads the launch parameters in
 * _flashvars and hooks the order result events. User and friend queries call api with a success
 * delegate. Those delegates turn the returned list of records into SocApiUser objects through
 * fetchUserInfo and pass them to the caller's callback. A purchase is started by showOrderBox,
 * which keeps the request in currentOrderItem until the success, fail or cancel handler clears it.
 * Wall posts are built by sendApiWallPost. Several members are empty or return constant values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace socialapi {
public class VKNetwork : SocApiNetwork {
  public const string APP_FRIENDS_LOADED = "appFriendsLoaded";
  
  private string _referrer = String.Empty;
  private APIConnection _api_connection;
  Hashtable _flashvars;
  SocApiPostDelegate _on_post_saved;
  SocApiUser _soc_user;
  private object _photo_to_upload;
  private object _post_image_prms;
  private List<SocApiUser> friendLis;
  public static bool offerShow;
  private List<SocApiUser> _appFriends;
  private SimpleDelegate _getFriendsCallback;

  public static float offerID = 1343f;

  public VKNetwork(Hashtable flashVars)
  {
    _flashvars = flashVars;
    _api_connection = new APIConnection();
    _api_connection.addEventListener("onOrderSuccess", new EventDispatcherDelegate(onOrderSuccess));
    _api_connection.addEventListener("onOrderFail", new EventDispatcherDelegate(onOrderFail));
    _api_connection.addEventListener("onOrderCancel", new EventDispatcherDelegate(onOrderCancel));
    // Only referrers beginning with "ad_" are kept, and the whole string is kept. For example,
    // "ad_spring" makes ad return "ad_spring", while other referrers leave _ad null. _referrer is
    // not set here, so referrer stays an empty string.
    if(flashVars["referrer"]!=null)
    {
      string ref_name = flashVars["referrer"].ToString();
      if (ref_name.StartsWith("ad_"))
      {
        _ad = ref_name;
      }
    }
    if(_flashvars.ContainsKey("api_result"))
    {
    }
  }

  public string auth_key
  {
    get
    {
      return _flashvars["auth_key"] as string;
    }
  }
  
  public void on_init()
  {
    initComplete(null);
  }
  
  void initComplete(SimpleEvent e)
  {
    DORDAVIOSocApi.GLOBAL_DISPATCHER.dispatchEvent(new NetworkEvent(NetworkEvent.API_READY));
  }
  
  public string getUserNetworkId()
  {
    return _flashvars["viewer_id"] as string;
  }
  
  /// <summary>
  /// The += makes a combined delegate, so the caller's callback runs first and then
  /// onAppUserInfoRecieved stores the first returned user in soc_user.
  /// </summary>
  public void getAppUserInfo(SocApiUserListDelegate callback)
  {

    callback += onAppUserInfoRecieved;
    getProfiles(new string[]{getUserNetworkId()},callback);
  }
  
  void onAppUserInfoRecieved(List<SocApiUser> users)
  {
    if (users.Count > 0)
    {
      _soc_user = users[0];
    }
  }

  /// <summary>
  /// On failure the callback still runs, with an empty list, so callers always get a reply.
  /// </summary>
  public void getAppFriends(SocApiArrayListDelegate callback)
  {
    _api_connection.api("friends.getAppUsers", new Hashtable(), delegate(object data)
    {
      Debug.Log(data);
      ArrayList arr = data as ArrayList;
      callback(arr);
    }, delegate(object data)
    {
      callback(new ArrayList());
    });
  }
  
  /// <summary>
  /// Asks for up to 20 friend ids, then appends the app friends that are missing from that list.
  /// Example: a reply of [1,2] with appFriends [2,3] becomes [1,2,3]. The ids are then turned into
  /// strings and passed to getProfiles.
  /// </summary>
  public void getAllFriends(SocApiUserListDelegate callback)
  {
    _api_connection.api("friends.get", new Hashtable() { 
			{"count", 20}
			}, delegate(object data)
			{
			  ArrayList resp = data as ArrayList;
			  
			  for (int i = 0; i < FriendsAppList.appFriends.Count; i++)
			  {
			    if (resp.IndexOf(FriendsAppList.appFriends[i]) == -1)
			    {
			      resp.Add(FriendsAppList.appFriends[i]);
			    }
			  }

			  List <string> frArr = new List<string>();

			  foreach (object id in resp)
			  {
			    frArr.Add(id.ToString());
			  }
			  getProfiles(frArr.ToArray(), callback);
			}, delegate(object data)
			{
			}
			);
  }
  public void getProfiles(string[] uids,SocApiUserListDelegate callback)
  {
    // With no ids, the callback gets an empty list at once and no request is sent.
    if(uids.Length==0)
    {
      callback(new List<SocApiUser>());
      return;
    }

    // The ids are sent comma-joined. For example, {"5","7"} becomes "5,7". The fields listed are
    // the ones fetchUserInfo reads.
    _api_connection.api("users.get", new Hashtable() { 
      {"uids", string.Join(",",uids)},
      {"fields", "uid,first_name,last_name,photo_medium,sex,bdate"}
    }, delegate(object data)
    {
      fetchUserInfo(data as ArrayList,callback);
    }, delegate(object data)
    {
		Debug.Log ("error" + data);
    }
    );

  }


  
  public void showInviteWindow()
  {
    _api_connection.callMethod("showInviteBox",null);
  }


  /// <summary>
  /// first_name, uid, last_name and photo_medium are read without a check, so each record must
  /// contain them. sex and bdate fall back to an empty string. A null callback still parses the
  /// data but passes it nowhere.
  /// </summary>
  void fetchUserInfo(ArrayList data, SocApiUserListDelegate callback)
  {
    List<SocApiUser> users = new List<SocApiUser>();
    foreach(Hashtable obj in data)
    {
      SocApiUser user = new SocApiUser();
      user.first_name = obj["first_name"].ToString();
      user.network_id = obj["uid"].ToString();
      user.last_name = obj["last_name"].ToString();
      user.photo = obj["photo_medium"].ToString();
      user.sex = obj.ContainsKey("sex") ? obj["sex"].ToString() : string.Empty;
      user.bdate = obj.ContainsKey("bdate") ? obj["bdate"].ToString() : string.Empty;
      users.Add(user);
    }
    if (callback != null)
    {
      callback(users);
    }
  }
  

  /// <summary>
  /// Appends an app link tagged with the image's name to the message, and attaches the image's
  /// current VK photo id. The image therefore needs a photo selected first.
  /// </summary>
  public void sendNoticeOnWall(string user_id, string message, WallPostImageType image, int photo_id, SocApiDataDelegate onOK)
  {

    message += " http://vk.com/appYOUR_APP_ID?ad_id=post_"+image.name;

    
    sendApiWallPost(user_id,message,new string[]{image.photoVkId},onOK);

  }
  
  /// <summary>
  /// Optional arguments are added only when given. For signed and friends_only, -1 means they are
  /// left out. Failures go to onError.
  /// </summary>
  void sendApiWallPost(string owner_id,string message, string[]attachments=null, SocApiDataDelegate onOK = null, string services = null, string from_group = null, int signed = -1, int friends_only = -1)
  {
    Hashtable data = new Hashtable();
    data.Add("owner_id",owner_id);
    data.Add("message",message);

    if(attachments!=null)
      data["attachments"] = string.Join(",",attachments);
    if(services!=null)
      data["services"] = services;
    if(from_group!=null)
      data["from_group"] = from_group;
    if(signed>-1)
      data["signed"] = signed;
    if(friends_only>-1)
      data["friends_only"] = friends_only;

    _api_connection.api("wall.post",data,onOK,new SocApiDataDelegate(onError));
  }
  

  void onComplete(object error)
  {

  }
  
  void getServerForPhotoUpload(string method, Hashtable data, SocApiDataDelegate clbFunc)
  {
    _api_connection.api(method,data,delegate(object d)
    {
      clbFunc(d);
    },new SocApiDataDelegate(onError));
  }
  
  void loadPhotoToServer(string url, SimpleDelegate clbFunc)
  {
  }
  
  private void saveWallPost(SimpleEvent e = null)
  {
  }
  
  
  /// <summary>
  /// postSaved and postCancel call the stored callback once, with true or false, and then clear it
  /// so a repeat call does nothing.
  /// </summary>
  private void postSaved(SimpleEvent e = null)
  {
    if(_on_post_saved!=null)
    {
      _on_post_saved(true);
      _on_post_saved = null;
    }
  }
  
  private void postCancel(SimpleEvent e = null)
  {
    if(_on_post_saved!=null)
    {
      _on_post_saved(false);
      _on_post_saved = null;
    }
  }



  /// <summary>
  /// Each returned group id is compared as a string with SharedConfig.group_id. The callback is
  /// called with true on the first match. If nothing matches, it is not called.
  /// </summary>
  public void userInGroup(BooleanDelegate callback, string user_id, string group_id)
  {
    _api_connection.api("groups.get", new Hashtable { { "uid", user_id } }, delegate(object e)
    {
      ArrayList data = e as ArrayList;
      for (int i = 0, l = data.Count; i < l; i++)
      {
        if (data[i].ToString() == SharedConfig.group_id.ToString())
        {
          callback(true);
          return;
        }
      }
      return;
    }, null); 
  }
  
  public void getUserSettings(SimpleDelegate onGetSettings)
  {
    _api_connection.api("getUserSettings",new Hashtable(),delegate(object e)
      {
      // The reply is cast to int, and the callback runs only when bit 256 is set. For example, 258
      // (256+2) calls it and 2 does not.
      int resp = (int)e;
      if ((resp & 256) > 0)
      {
        onGetSettings();
      }
      
    },null);
  }
  
  public void checkPermisions(SimpleDelegate callback)
  {
    callback();
  }
  public void setStatus(string status)
  {
 
  }
  
  /// <summary>
  /// Passes only the item, type and callback on to showOrderBox.
  /// </summary>
  public void showPaymentOrOrderBox(string needReals,int golds,string orderItem, string orderType, string payment_text, SimpleDelegate orderCompleteCallback)
  {
    showOrderBox(orderItem,orderType,orderCompleteCallback);   
  }

  public void showPaymentBox(string needReals,int golds)
  {

    _api_connection.callMethod("showPaymentBox",new Hashtable(){{"type","votes"},{"votes",needReals}});

  }
  Hashtable currentOrderItem = null;

  /// <summary>
  /// Remembers the callback for onOrderSuccess, and a new order replaces any pending one. "votes"
  /// sends the name as the vote amount, "offers" sends a fixed currency of 1, and any other type
  /// sends the name as the item.
  /// </summary>
  public void showOrderBox(string itemName,string itemType = "item", SimpleDelegate callback = null)
  {
    currentOrderItem = new Hashtable { { "itemName", itemName }, { "itemType", itemType }, { "callback", callback } };
    if(itemType == "votes")
    {
      _api_connection.callMethod("showOrderBox", new Hashtable() { { "type", itemType }, { "votes", itemName } });
    } else if(itemType == "offers")
    {
      _api_connection.callMethod("showOrderBox", new Hashtable() { { "type", itemType }, { "currency", 1 } });
    }
    else 
    {
      _api_connection.callMethod("showOrderBox",new Hashtable() { {"type",itemType},{"item",itemName}});
    }

  }
  
  /// <summary>
  /// The callback runs only if a SimpleDelegate was stored. The pending order is cleared in every
  /// case, as it is in the fail and cancel handlers.
  /// </summary>
  void onOrderSuccess(SimpleEvent e){
    RtsDebug.Log("SOCIAL API", "Order OK");
    if (currentOrderItem != null && currentOrderItem["callback"] is SimpleDelegate) {
      (currentOrderItem["callback"] as SimpleDelegate)();
    }
    currentOrderItem = null;
  }
  
  void onOrderFail(SimpleEvent e){
    RtsDebug.Log("SOCIAL API", "Order fail");
    currentOrderItem = null;
  }
  
  void onOrderCancel(SimpleEvent e){
    RtsDebug.Log("SOCIAL API", "Order cancel");
    currentOrderItem = null;
  }
  
  void onError(object data)
  {
  }

  public string referrer
  {
    get
    {
      return _referrer;
    }
  }
  
  private string _ad;
  
  public string ad
  {
    get
    {
      return _ad;
    }
  }

  public string unique_post_tag
  {
    get
    {
      return String.Empty;
    }
  }
  
  public string unique_invite_tag
  {
    get
    {
      return String.Empty;
    }
  }
  
  public string unique_notify_tag
  {
    get
    {
      return String.Empty;
    }
  }
  
  public string ref_type
  {
    get
    {
      return String.Empty;
    }
  }

  private string _auth_key;

  public string getDeviceId () {
    return SystemInfo.deviceUniqueIdentifier;
  }
  
  /// <summary>
  /// The "language" parameter "3" maps to "en" and "0" to "2" map to "ru". Any other value, or a
  /// missing one, also gives "ru".
  /// </summary>
  public string getLanguage()
  {
    string language = _flashvars["language"] != null ? _flashvars["language"].ToString() : null;
    if (language != null)
    {
      switch (language)
      {
      case "3":
        return "en";
      case "0":
      case "1":
      case "2":
        return "ru";
      }
    }
    return "ru";
  }
  
  public void showEarnPaymentBox()
  {
  }

  //VKSocApi methods
  public void sendRequest(string message, string uid = "", SocApiUserListDelegate selected_friends = null)
  {
    _api_connection.callMethod("showRequestBox", new Hashtable { { "uid", uid }, { "message", message } });
  }

  public void sendRequestAll(string message, string[] friends)
  {
  }

  
  public void saveAuthData(string user_id, string key)
  {

  }
  
  /// <summary>
  /// Writes the viewer id and the API's auth key into the outgoing data, replacing any values
  /// already there.
  /// </summary>
  public void addRequestParams(Hashtable data)
  {
    data["user_id"] = Config.viewer_id;
    data["auth_key"] = DORDAVIOSocApi.api.auth_key;
  }
  
  public void go_faq(string url)
  {
    Application.ExternalCall("go_faq", new object[]
    { 
      url
    });
  }
  
  public void go_support()
  {
    Application.ExternalCall("go_support", new object[]
    { 
      SharedConfig.support_url
    });
  }

  public SocApiUser soc_user
  {
    get
    {
      return _soc_user;
    }
  }
  
  /// <summary>
  /// Falls back to an empty string when the item has no price.
  /// </summary>
  public string getCostText(Hashtable item)
  {
    return item.get_string("price", string.Empty);
  }
}
}
