/*
 * Singleton that keeps one IntegrationBase per network type and the server's list of
 * UserIntegration records, and reconciles them. Local account changes queue a "try_integrate"
 * request. Server replies arrive through load_data and either reconnect or disconnect
 * integrations, or open IntegrationChangeDialog. The dialog callbacks act on the type kept in
 * temp_type and queue "confirm_integrate". Service mode and the loading indicator are switched on
 * when a toggle starts, and off again on success, failure or cancel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using socialapi;

public class IntegrationManager : Singleton<IntegrationManager>
{
	public const string INTEGRATION_FB = "fb";
	public const string INTEGRATION_GPG = "gpg";
	public const string INTEGRATION_GC = "gc";
	public const string INTEGRATION_OD = "od";
	public const string INTEGRATION_AGC = "agc";

	/// <summary>
	/// Server-side records, replaced on each load_data that carries "integrations".
	/// </summary>
	private List<UserIntegration> integrations;

	/// <summary>
	/// Type of the pending server command, read later by the dialog callbacks; a newer command
	/// overwrites it.
	/// </summary>
	private string temp_type = "";
	/// <summary>
	/// Set when the server says the account is already linked, so the next matching account change
	/// tracks the social connect.
	/// </summary>
	private bool _is_integration_in_progress = false;

	private Dictionary<string, IntegrationBase> _integration_managers;
	public IntegrationManager ()
	{
		integrations = new List<UserIntegration>();
		_integration_managers = new Dictionary<string, IntegrationBase>();

		network = DORDAVIOSocApi.api as MobileNetwork;

		// Without a MobileNetwork, init is skipped here and the dictionary stays empty, so the
		// lookups guarded by ContainsKey do nothing.
		if (network == null)
		{
			Debug.LogWarning("Api is not mobile!");
			return;
		}

		init ();
	}


	private bool _inited = false;

	private MobileNetwork network;

	private IntegrationBase _main_integration;
	public void init()
	{
		if (_inited)
			return;

		// Exactly one of gc, gpg or agc becomes the main integration, because they share
		// system_api. For any other sync_network value, main_integration stays null.
		switch (HardConfig.sync_network)
		{
		case INTEGRATION_GC:	_integration_managers[INTEGRATION_GC] = _main_integration = new IntegrationGC(); break;
		case INTEGRATION_GPG:	_integration_managers[INTEGRATION_GPG] = _main_integration = new IntegrationGPG(); break;
		case INTEGRATION_AGC:	_integration_managers[INTEGRATION_AGC] = _main_integration = new IntegrationAGC(); break;
		}
	
		_integration_managers[INTEGRATION_OD] = new IntegrationOD();

		_integration_managers[INTEGRATION_FB] = new IntegrationFB();

		// Subscribes to the re-dispatched account change of every integration, including od and
		// fb.
		foreach (KeyValuePair<string, IntegrationBase> entry in _integration_managers)
		{
			entry.Value.addEventListener(MobileApiEvent.ACCOUNT_CHANGE, on_account_change);
		}

		_inited = true;
	}

	public void reset()
	{
		foreach (KeyValuePair<string, IntegrationBase> entry in _integration_managers)
		{
			entry.Value.reset();
		}

		integrations.Clear();
		// Clearing _inited lets the next init build fresh instances under the same keys.
		_inited = false;
	}

	protected virtual void on_account_change(SimpleEvent e)
	{
		MobileApiEvent event2 = e as MobileApiEvent;
		IntegrationBase im = event2.Data as IntegrationBase;

		// Events are ignored while the game itself is offline.
		if (!Config.is_connected)
			return;

		Config.gui_manager.toggle_loading(false);

		// An empty account means the api is disconnected, so nothing else happens.
		if (!string.IsNullOrEmpty(im.api_account))
		{
			UserIntegration ui = get_integration(im.type);

			IMobileApi mnw = im.api;

			// The server already has this exact account for this type, so this is a completed
			// integration and only local state is updated.
			if (ui != null && ui.account == mnw.account)
			{
				if (_is_integration_in_progress)
				{
					StatisticsManager.track_social_connect(im.type);
					_is_integration_in_progress = false;
				}

				on_succses_integration(im.type);
				Config.scene.service_mode(false);
				Config.gui_manager.refresh_gui();
				return;
			}

			RtsDebug.Log("Integration", im.type + " account change to " + im.api_account);

			// Service mode stays on until a server reply or a dialog callback turns it off.
			Config.scene.service_mode(true);

			Config.request_queue.add_queued_command("try_integrate", new Hashtable()
			{
				{"account", 	mnw.account},
				{"type", 	im.type}
			});
			StatisticsManager.track_user_soc_info();
		}

	}

	public IntegrationBase main_integration
	{
		get
		{
			return _main_integration;
		}
	}

	/// <summary>
	/// The service mode and loading set here are cleared by the account-change or failure paths.
	/// </summary>
	public void toggle_integration(string type)
	{
		if (_integration_managers.ContainsKey(type))
		{
			Config.scene.service_mode(true);
			Config.gui_manager.toggle_loading(true);
			_integration_managers[type].toggle_integration();
		} else
		{
			Debug.LogWarning("[Integration] Can't toggle integration! Not integration managers for " + type);
		}
	}

	public string get_account(string type)
	{
		if (_integration_managers.ContainsKey(type))
		{
			return _integration_managers[type].api_account;
		}

		return "";
	}

	public void disconnect(string type)
	{
		if (_integration_managers.ContainsKey(type))
		{
			_integration_managers[type].disconnect();
		}
	}

	public void disconnect_all()
	{
		foreach (KeyValuePair<string, IntegrationBase> entry in _integration_managers)
		{
				entry.Value.disconnect();
		}
	}

	public bool is_connected(string type)
	{
		return _integration_managers.ContainsKey(type) && _integration_managers[type].is_connected();
	}
		
	/// <summary>
	/// True only when a server record exists, a local integration exists, and the record's account
	/// equals the currently connected account.
	/// </summary>
	public bool is_full_integrated(string type)
	{
		UserIntegration ui = get_integration(type);

		if(ui == null)
			return false;
	
		if(!_integration_managers.ContainsKey(type))
			return false;

		return ui.account == _integration_managers[type].api_account;
	}

	// Загрузка данных
	public void load_data(Hashtable data)
	{
		// Repeated calls are no-ops once init has run.
		init();

		if (data.ContainsKey("integrations"))
		{
			integrations.Clear();
			ArrayList integrations_arr = data["integrations"] as ArrayList;
			foreach (Hashtable integration in integrations_arr)
			{
				UserIntegration ui = new UserIntegration();
				ui.from_json_data(integration);
				integrations.Add(ui);
			}
			check_accounts();
		}

		if (data.ContainsKey("integration")) // Игровые уведомления по результатам запроса
			do_action(data["integration"] as Hashtable);
	}

	public UserIntegration get_integration(string type)
	{
		foreach (UserIntegration ui in integrations)
		{
			if (ui.type == type)
			{
				return ui;
			}
		}

		return null;
	}

	/// <summary>
	/// For each server record whose type has a local integration, one that succeeded last session
	/// is reconnected. One connected under a different account than the record is disconnected.
	/// Records of unknown types are skipped.
	/// </summary>
	private void check_accounts()
	{
		foreach (UserIntegration ui in integrations)
		{
			bool _has_bad_integration = false;

			if (_integration_managers.ContainsKey(ui.type))
			{
				if (_integration_managers[ui.type].last_integration_was_success)
				{
					_integration_managers[ui.type].connect_after_load();
				} else
				{
					if (_integration_managers[ui.type].is_connected())
					{
						_has_bad_integration = ui.account != _integration_managers[ui.type].api_account;
					}
				}
			}

			if (_has_bad_integration)
			{
				RtsDebug.Log("Integration", "Bad integration " + ui.type + " " + ui.account);
				disconnect(ui.type);
			}
		}
	}

	/// <summary>
	/// Unlike check_accounts, this reconnects every local integration flagged in the last session,
	/// whether or not the server has a record for it.
	/// </summary>
	public void check_last_success_integration()
	{
		foreach (KeyValuePair<string, IntegrationBase> entry in _integration_managers)
		{
			RtsDebug.Log("Integration", "Check after load " + entry.Value.type);
			if (entry.Value.last_integration_was_success)
			{
				RtsDebug.Log("Integration", entry.Value.type + " was in last session");
				entry.Value.connect_after_load();
			}
		}
	}

	private void do_action(Hashtable command)
	{
		string evt = command["event"].ToString();
		temp_type = command["type"].ToString();

		// base2 is optional and passed to the dialog as null when absent.
		Hashtable base2 = command.ContainsKey("base2") ? command["base2"] as Hashtable : null;

		switch (evt)
		{
		// Есть профиль и он залинкован
		case "already_integrated":
		{
			_is_integration_in_progress = true;

			Hashtable data = new Hashtable();
			data.Add("on_accept", 		new SimpleDelegate(on_accept_new_base));
			data.Add("on_reject", 		new SimpleDelegate(on_cancel_base));
			data.Add("type",			IntegrationChangeDialog.IntegrationDialogType.CHANGE_AND_START_NEW);
			data.Add("base2",			base2);
			data.Add("integration_type",	temp_type);

			GenericBaseDialog<IntegrationChangeDialog>.show_dialog(data);
			break;
		}

		// Текущий профиль не залинкован, свой можно залинковать на существующий профиль
		case "accept_new_base":
		{
			Hashtable data = new Hashtable();
			data.Add("on_accept", 		new SimpleDelegate(on_accept_base));
			data.Add("on_reject", 		new SimpleDelegate(on_cancel_base));
			data.Add("type",			IntegrationChangeDialog.IntegrationDialogType.CHANGE_BASE_AND_DELETE);
			data.Add("base2",			base2);
			data.Add("integration_type",	temp_type);

			GenericBaseDialog<IntegrationChangeDialog>.show_dialog(data);

			break;
		}

		// Не авторизован в акке игры, но авторизован в социальном аккаунте
		case "unlogin_accept_new_base":
		{
			Hashtable data = new Hashtable();
			data.Add("on_accept", 		new SimpleDelegate(on_accept_base_unlogin));
			data.Add("on_reject", 		new SimpleDelegate(on_cancel_base));
			data.Add("type",			IntegrationChangeDialog.IntegrationDialogType.CHANGE_BASE);
			data.Add("base2",			base2);
			data.Add("integration_type",	temp_type);

			GenericBaseDialog<IntegrationChangeDialog>.show_dialog(data);

			break;
		}

		// Интеграция прошла успешно
		case "success":
		{
			on_succses_integration(temp_type);
			StatisticsManager.track_social_connect(temp_type);
			break;
		}

		// Unknown events just leave service mode and refresh the GUI.
		default:
		{
			Config.gui_manager.refresh_gui();
			Config.scene.service_mode(false);
			break;
		}
		}
	}

	/// <summary>
	/// Only the first record is used: records [fb, od] give "fb.", and an empty list gives
	/// "no_integrations".
	/// </summary>
	public string get_integrations_type
	{
		get
		{
			foreach (UserIntegration ui in integrations)
			{
				return ui.type + ".";
			}
			return "no_integrations";
		}
	}

	/// <summary>
	/// An empty type is ignored. Any other type must be a dictionary key, or the indexer throws.
	/// </summary>
	public void on_succses_integration(string type)
	{
		if (!string.IsNullOrEmpty(type))
		{
			_integration_managers[type].last_integration_was_success = true;
			DORDAVIOSocApi.updateFriends();
		}
	}

	public void on_fail_integration(string type)
	{
		if (!string.IsNullOrEmpty(type))
			_integration_managers[type].last_integration_was_success = false;

		Config.scene.service_mode(false);
		Config.gui_manager.toggle_loading(false);
		_is_integration_in_progress = false;

	}

	/// <summary>
	/// Rejecting any dialog marks the pending type failed and disconnects it.
	/// </summary>
	private void on_cancel_base()
	{
		on_fail_integration(temp_type);
		disconnect(temp_type);
		Config.scene.service_mode(false);
	}

	private void on_accept_new_base()
	{
		on_succses_integration(temp_type);
		Config.scene.service_mode(false);
		Config.scene.new_account();
	}
	
	

	/// <summary>
	/// The other linked types are disconnected first, then the pending type is confirmed like a
	/// normal accept.
	/// </summary>
	private void on_accept_base_unlogin()
	{
		foreach (UserIntegration ui in integrations)
		{
			if (ui.type != temp_type)
			{
				disconnect(ui.type);
			}
		}

		on_accept_base();
	}

	private void on_accept_base()
	{
		string account = "";

		Config.scene.service_mode(false);
		// If the pending integration has meanwhile disconnected, the account is empty and neither
		// the request nor the success flag happens.
		account = _integration_managers[temp_type].api_account;

		if (!string.IsNullOrEmpty(account))
		{
			Config.request_queue.add_queued_command("confirm_integrate", new Hashtable()
			{
				{"account", 	account},
				{"type", 	temp_type}
			});

			on_succses_integration(temp_type);
		}
	}

	public string get_native_network_id()
	{
		// Returns the sync network's account: "" while it is disconnected, and "None" when no
		// integration exists for that type.
		string id = HardConfig.sync_network;
		if(_integration_managers.ContainsKey(id))
		{
			return _integration_managers[id].api_account;
		}

		return "None";
	}

	public void add_achievement_progress(QuestBase quest)
	{
		// Progress is reported as 100 and only while the sync network is fully integrated.
		if(is_full_integrated(HardConfig.sync_network))
		{
			network.system_api.add_achievement_progress(quest, 100f);
		}
	}

	public void show_achievements()
	{
		network.system_api.show_achievements();
	}
}
