// Stand-in for the deltaDNA SDK (DeltaDNA): events go to the log and are kept in a list.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
	public class Settings
	{
		public bool DebugMode { get; set; }
		public bool OnFirstRunSendNewPlayerEvent { get; set; } = true;
		public int BackgroundEventUploadRepeatRateSeconds { get; set; } = 60;
	}

	public class EventBuilder
	{
		internal readonly Dictionary<string, object> parms = new Dictionary<string, object>();

		public EventBuilder AddParam(string key, object value)
		{
			parms[key] = value;
			return this;
		}
	}

	public class ProductBuilder
	{
		readonly List<object> items = new List<object>();
		readonly List<object> currencies = new List<object>();

		public ProductBuilder AddItem(string name, string type, int amount)
		{
			items.Add(new Dictionary<string, object> { { "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } } });
			return this;
		}

		public ProductBuilder AddVirtualCurrency(string name, string type, int amount)
		{
			currencies.Add(new Dictionary<string, object> { { "virtualCurrency", new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } } } });
			return this;
		}

		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			if (items.Count > 0) d["items"] = items;
			if (currencies.Count > 0) d["virtualCurrencies"] = currencies;
			return d;
		}
	}

	// Nothing is uploaded, so no event ever fails.
	public class SDK
	{
		public Settings Settings { get; } = new Settings();
		public string ClientVersion { get; set; }
		public string SessionID { get; set; }
		public string UserID { get; set; }
		public bool IsFirstRun { get; set; } = true;
		public int FailedEventsNumber { get { return FailedEventsData.Count; } }
		public List<string> FailedEventsData { get; } = new List<string>();
		public readonly List<string> events = new List<string>();

		public void Init(string envKey, string collectURL, string engageURL, string userID)
		{
			Debug.Log("DeltaDNA: init " + envKey + " " + collectURL);
			// A null userID leaves UserID as it was in this stub, while the real SDK generates a
			// new user ID.
			if (userID != null) UserID = userID;
		}

		public void TriggerEvent(string eventName, EventBuilder eventParams)
		{
			string e = eventName + " " + new Hashtable(eventParams.parms).toJson();
			Debug.Log("DeltaDNA: " + e);
			events.Add(e);
		}

		public void ClearPersistentData()
		{
			UserID = null;
			IsFirstRun = true;
			events.Clear();
		}

		public void ClearDebugInfo() { FailedEventsData.Clear(); }
	}
}
