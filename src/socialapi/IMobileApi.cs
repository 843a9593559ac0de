/*
 * Defines the contract each mobile social platform implements. It covers connection state, connect
 * and disconnect, and the current account id, plus optional achievement hooks that do nothing or
 * return false by default. Implementations report changes through the EventDispatcher base using
 * MobileApiEvent, a string type with an optional data object.
 */
using UnityEngine;

namespace socialapi {
public abstract class IMobileApi : EventDispatcher
{
  public abstract bool isConnected();
  public abstract void init();
  public abstract void connect();
  public abstract void connect_after_load();
  public abstract void disconnect();
  public abstract void reset();
  public virtual void add_achievement_progress(QuestBase quest, float progressCompleted = 100) { }
  public virtual bool achievement_exist(string achievementID) { return false; }
  public virtual void show_achievements() { }
  public abstract string account
  {
    get;
  }
}

public class MobileApiEvent : SimpleEvent
{
  public static string ACCOUNT_CHANGE = "account_change";
  public static string FAIL = "fail";
  public static string INITED = "inited";
  public static string APP_USER_INFO_RECIEVED = "app_user_info_received";
  public static string LOGOUT = "fb_logout";
  private object _data;
  /// <summary>
  /// Data defaults to null. ACCOUNT_CHANGE may carry either the account id or null.
  /// </summary>
  public MobileApiEvent(string type, object data=null):base(type)
  {
    _data = data;
  }
  
  public object Data
  {
    get
    {
      return _data;
    }
  }
}
}
