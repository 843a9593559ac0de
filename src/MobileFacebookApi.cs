/*
 * Handles Facebook login for the mobile build and turns it into the account events of IMobileApi.
 * init restores a saved session and, if it is valid, copies the token and asks for the profile.
 * connect subscribes to FacebookManager login events and starts a login with the read permissions.
 * Each handler unsubscribes itself when it runs. A successful profile fetch goes through
 * OnUserInfoRecieved into on_account_change, which sets currentAccount. isConnected and account
 * read that field, so a session counts as connected only after the profile has been received.
 */
using UnityEngine;
using socialapi;
using System.Collections;

public class MobileFacebookApi : IMobileApi
{
  Facebook fb;
  string currentAccount;
  FacebookMeResult me;
  private bool inited = false;

  /// <summary>
  /// Requested both at first login and when reauthorizing.
  /// </summary>
  string[] permissions = new string[] {"email", "user_friends"};

  public override void init()
  {
    fb = Facebook.instance;
    FacebookCombo.init();
    if (FacebookCombo.isSessionValid())
    {
      fb.accessToken = FacebookCombo.getAccessToken();
      TryGetAppUserInfo();
    }
  }

  /// <summary>
  /// If an account is already known, it only re-announces ACCOUNT_CHANGE with null data. Otherwise
  /// it starts a login. The GUI is refreshed in both cases.
  /// </summary>
  public override void connect_after_load()
  {
    if (isConnected())
    {
      dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE, null));
    }
    else
    {
      connect();
    }
    Config.gui_manager.refresh_gui();
  }
  
  public override bool isConnected()
  {
    return !string.IsNullOrEmpty(currentAccount);
  }
  
  public override void connect()
  {
    // These handlers stay attached until one of the two outcomes, or reset, removes them.
    FacebookManager.sessionOpenedEvent += OnNewSessionOpened;
    FacebookManager.loginFailedEvent += OnFailedOpenSession;
    FacebookCombo.loginWithReadPermissions(permissions);
  }

  private void OnNewSessionOpened()
  {
    FacebookManager.sessionOpenedEvent -= OnNewSessionOpened;
    FacebookManager.loginFailedEvent -= OnFailedOpenSession;
    TryGetAppUserInfo();
    // This event carries null data, on top of the ACCOUNT_CHANGE with the id that
    // on_account_change sends once the profile is handled.
    dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE, null));
    Config.gui_manager.refresh_gui();
  }

  private void OnFailedOpenSession(Prime31.P31Error error)
  {
    RtsDebug.Log("FACEBOOK", "Failed to open session failed: " + error);
    FacebookManager.sessionOpenedEvent -= OnNewSessionOpened;
    FacebookManager.loginFailedEvent -= OnFailedOpenSession;
    Singleton<IntegrationManager>.Instance.on_fail_integration("fb");
    Hashtable hashtable = new Hashtable();
    hashtable.Add("title", LanguageManager.get_key("integration_type_fb"));
    hashtable.Add("text", LanguageManager.get_key("fb_connect_error_warn"));
    GenericBaseDialog<AlertDialog>.show_dialog(hashtable);
    Config.scene.service_mode(false);
    Config.gui_manager.toggle_loading(false);
  }

  private void TryGetAppUserInfo()
  {
    fb.getMe(OnUserInfoRecieved);
  }

  /// <summary>
  /// An error or a null result drops the connection. A success stores the profile, and it only
  /// reports an account change when the id differs from the current one.
  /// </summary>
  private void OnUserInfoRecieved(string error, FacebookMeResult info)
  {
    if (error != null || info == null)
    {
      RtsDebug.Log("FACEBOOK", "Failed to get user info: " + error);
      disconnect();
    }
    else
    {
      me = info;
      if (IsNewUser)
      {
        on_account_change(info.id);
      }
    }
  }

  private void reauthorize()
  {
    FacebookManager.reauthorizationSucceededEvent += on_reauther_succeeded;
    FacebookManager.reauthorizationFailedEvent += on_reauther_failed;
    FacebookCombo.reauthorizeWithReadPermissions(permissions);
  }

  private void on_reauther_succeeded()
  {
    FacebookManager.reauthorizationSucceededEvent -= on_reauther_succeeded;
    FacebookManager.reauthorizationFailedEvent -= on_reauther_failed;
    fb.accessToken = FacebookCombo.getAccessToken();
    TryGetAppUserInfo();
  }

  private void on_reauther_failed(Prime31.P31Error error)
  {
    FacebookManager.reauthorizationSucceededEvent -= on_reauther_succeeded;
    FacebookManager.reauthorizationFailedEvent -= on_reauther_failed;
    RtsDebug.Log("FACEBOOK", "Reautherize failed: " + error);
    disconnect();
  }

  /// <summary>
  /// Reads me.id, so it must only run after me has been set. Example: with currentAccount "123" and
  /// me.id "123" it returns false and no event is sent. With currentAccount null it returns true.
  /// </summary>
  private bool IsNewUser
  {
    get { return (string.IsNullOrEmpty(currentAccount) || currentAccount != me.id); }
  }
  
  /// <summary>
  /// The guard checks the global Config.is_connected flag, not isConnected(). When that flag is
  /// false, nothing is logged out or cleared.
  /// </summary>
  public override void disconnect()
  {
    if (!Config.is_connected)
      return;

    FacebookCombo.logout();
    fb.accessToken = null;
    currentAccount = null;
    Singleton<IntegrationManager>.Instance.on_fail_integration("fb");
    Config.gui_manager.refresh_gui();
  }
  
  public override string account
  {
    get
    {
      return currentAccount;
    }
  }
  
  /// <summary>
  /// INITED is sent only the first time an account is set in this instance. Every call then sends
  /// ACCOUNT_CHANGE carrying the new id.
  /// </summary>
  public void on_account_change(string new_account)
  {
    currentAccount = new_account;
    if(!inited)
    {
        dispatchEvent(new MobileApiEvent(MobileApiEvent.INITED, null));
        inited=true;
    }

    dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE, new_account));
  }
  
  public void on_recieved_extended_access_token(string token)
  {
    fb.accessToken = token;
  }

  public string AccessToken
  {
    get { return fb.accessToken; }
  }

  /// <summary>
  /// Removing a handler that is not attached has no effect, so this can run no matter which login
  /// or reauthorization step is pending.
  /// </summary>
  public override void reset()
  {
    FacebookManager.reauthorizationSucceededEvent -= on_reauther_succeeded;
    FacebookManager.reauthorizationFailedEvent -= on_reauther_failed;
    FacebookManager.sessionOpenedEvent -= OnNewSessionOpened;
    FacebookManager.loginFailedEvent -= OnFailedOpenSession;
  }
}
