/*
 * Base class for one social or platform integration, wrapping an IMobileApi taken from the shared
 * MobileNetwork. The constructor subscribes to the api's INITED and ACCOUNT_CHANGE events. Account
 * changes are re-dispatched to listeners, such as IntegrationManager, only while allow_integration
 * is set. connect and connect_after_load set that in-memory gate, and disconnect clears it.
 * last_integration_was_success is persisted per type so that a later session can reconnect.
 */
using UnityEngine;
using socialapi;

public abstract class IntegrationBase : EventDispatcher
{
	public abstract string type
	{
		get;
	}

	public abstract IMobileApi api
	{
		get;
	}

	/// <summary>
	/// The subclass api getter runs here, before the subclass constructor body, so it may rely only
	/// on DORDAVIOSocApi.api.
	/// </summary>
	public IntegrationBase():base()
	{
		api.addEventListener(MobileApiEvent.INITED, 		on_inited);
		api.addEventListener(MobileApiEvent.ACCOUNT_CHANGE, on_account_change);
	}

	protected virtual void on_inited(SimpleEvent e)
	{
	}

	/// <summary>
	/// Forwards the change with this integration as the event data and marks it successful. While
	/// the gate is off, account changes the api raises on its own are ignored.
	/// </summary>
	protected virtual void on_account_change(SimpleEvent e)
	{
		RtsDebug.Log("Integration " + type, "On account change");
		if (allow_integration)
		{
			last_integration_was_success = true;
			this.dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE, this));
		}
	}

	public virtual void reset()
	{
		api.reset();
		clear();
	}

	public virtual string display_name
	{
		get { return ""; }
	}

	public virtual bool can_disconect
	{
		get { return true; }
	}

	protected virtual void show_cant_disconnect_wnd()
	{
	}

	/// <summary>
	/// If the integration cannot be disconnected, a fully integrated one shows the explanatory
	/// window and any other one connects. Otherwise it flips the current connection state.
	/// </summary>
	public virtual void toggle_integration()
	{
		if (!can_disconect)
		{
			if (Singleton<IntegrationManager>.Instance.is_full_integrated(type))
			{
				show_cant_disconnect_wnd();
			} else
			{
				connect();
			}
		} else
		{
			if (is_connected())
			{
				disconnect();
			}else
			{
				connect();
			}
		}
	}

	public void disconnect()
	{
		RtsDebug.Log("Integration " + type, "Disconnect");

		// The api is only asked to disconnect and the GUI refreshed when it is connected, but both
		// flags are cleared either way.
		if (api.isConnected())
		{
			api.disconnect();
			Config.gui_manager.refresh_gui();
		}
		
		last_integration_was_success = false;
		allow_integration = false;
	}

	public void connect_after_load()
	{
		allow_integration = true;
		last_integration_was_success = false;

		RtsDebug.Log("Integration " + type, "Connect after load");
		api.connect_after_load();
	}

	public void connect()
	{
		RtsDebug.Log("Integration " + type, "Connect");
		// The gate is opened before api.connect so that an account change raised in response
		// passes on_account_change.
		allow_integration = true;
		api.connect();
		last_integration_was_success = false;
	}

	public bool is_connected()
	{
		return api.isConnected();
	}

	public MobileNetwork network
	{
		get
		{
			// Null when the active social api is not a MobileNetwork.
			return DORDAVIOSocApi.api as MobileNetwork;
		}
	}

	public string api_account
	{
		// Empty while disconnected, so comparisons with a stored account fail unless that account
		// is empty too.
		get { return api.isConnected() ? api.account : ""; }
	}

	private bool _allow_integration = false;
	public bool allow_integration
	{
		get
		{
			RtsDebug.Log("Integration " + type, "get allow_integration " + _allow_integration);
			return _allow_integration;
		}

		set
		{
			RtsDebug.Log("Integration " + type, "set allow_integration " + value);
			_allow_integration = value;
		}
	}

	public bool last_integration_was_success
	{
		get
		{
			// Stored under "integration_" plus the type, e.g. "integration_fb", and defaults to
			// false.
			return SettingsManager.read_bool("integration_" + type, false);
		}
	
		set
		{
			SettingsManager.write_bool("integration_" + type, value);
		}
	}
}
