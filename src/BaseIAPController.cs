/*
 * Runs the store-billing lifecycle that each platform controller plugs into. Init marks the state
 * Loading, registers the subclass callbacks and calls InitController; the subclass then reports
 * back through OnInited or OnInitFail. A successful init moves on to RequestProductData, whose
 * result arrives through OnInventorySuccess or OnInventoryFail. Init and inventory failures can
 * each be retried up to MAX_RETRY times. When connected, purchase results are queued as server
 * commands and passed on through onPurchaseCompleted.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseIAPController : MonoBehaviour
{
	public enum State
	{
		NotLoaded,
		Loading,
		Loaded,
		FailedToLoad,
		NotSupported
	}

	/// <summary>
	/// With 3 retries, a failing init or inventory load is attempted at most four times in all.
	/// </summary>
	private static int MAX_RETRY = 3;

	private int _init_retry;

	private int _products_retry;

	private State _state;

	public System.Action<bool> onPurchaseCompleted;

	public SimpleDelegate onInitCompleted;

	public SimpleDelegate onPurchaseFailedToReward;

	public bool IsLoading => _state == State.Loading;

	public bool IsInited => _state == State.Loaded;

	public void Init()
	{
		if (!IsInited)
		{
			_init_retry = 0;
			_products_retry = 0;
			_state = State.Loading;
			addCallbacks();
			InitController();
		}
		else
		{
			_products_retry = 0;
			RequestProductData();
		}
	}

	public virtual void loadNetworkResponce(Hashtable data)
	{
	}

	public virtual void fixPurchases()
	{
	}

	public void OnDestroy()
	{
		if (!Config.quiting)
		{
			removeCallbacks();
		}
	}

	protected void OnInited()
	{
		_state = State.Loaded;
		RtsDebug.Log("IAP", "Billing supported!", null);
		RequestProductData();
	}

	protected void OnInitFail(string error, bool reinit)
	{
		_state = State.NotSupported;
		RtsDebug.Log("IAP", "Billing not supported " + error, null);
		if (reinit && _init_retry < MAX_RETRY)
		{
			_init_retry++;
			RtsDebug.Log("IAP", "Reinit " + _init_retry, null);
			InitController();
		}
		else if (onInitCompleted != null)
		{
			onInitCompleted();
		}
	}

	protected void OnFailedToLoad(string error)
	{
		_state = State.FailedToLoad;
		RtsDebug.Log("IAP", error, null);
		if (onInitCompleted != null)
		{
			onInitCompleted();
		}
	}

	protected void OnInventorySuccess()
	{
		if (Config.is_connected)
		{
			Config.gui_manager.refresh_gui();
		}
	}

	protected void OnInventoryFail(string error, bool retry)
	{
		_state = State.FailedToLoad;
		RtsDebug.Log("IAP", "Load inventory failed " + error, null);
		if (retry && _products_retry < MAX_RETRY)
		{
			_products_retry++;
			RtsDebug.Log("IAP", "Retry loading inventory " + _products_retry, null);
			RequestProductData();
		}
	}

	protected void OnPurchaseSucceeded(Hashtable data)
	{
		if (Config.is_connected)
		{
			Config.request_queue.add_queued_command("verify_purchase", data, null, null);
		}
	}

	protected void OnPurchaseFailed(string error)
	{
		RtsDebug.Log("IAP", "Purchase Failed " + error, null);
		if (Config.is_connected)
		{
			Config.request_queue.add_queued_command("fail_transaction", new Hashtable
			{
				{
					"data",
					error
				}
			}, null, null);
			if (onPurchaseCompleted != null)
			{
				onPurchaseCompleted(false);
			}
		}
	}

	protected void OnPurchaseFinished()
	{
		if (Config.is_connected && onPurchaseCompleted != null)
		{
			onPurchaseCompleted(true);
		}
	}

	protected abstract void InitController();

	protected abstract void RequestProductData();

	public abstract string getPriceLabel(string id);

	public virtual bool IsValidProduct(string productId)
	{
		return true;
	}

	public virtual bool CanPurchase(string productId)
	{
		return true;
	}

	protected string GetGoodsKeyById(string id)
	{
		Hashtable goods = SharedConfig.goods;
		foreach (DictionaryEntry item in goods)
		{
			Hashtable hashtable = item.Value as Hashtable;
			if (hashtable.ContainsKey("id") && (hashtable["id"] as string) == id)
			{
				return item.Key as string;
			}
		}
		return null;
	}

	protected abstract void addCallbacks();

	protected abstract void removeCallbacks();

	public abstract void PurchaseConsumableProduct(string key, string action_key = "");

	public virtual void ConsumeIfNeeded()
	{
	}
}
