/*
 * Connects the shared in-app purchase flow to the Amazon IAP v2 plugin. It asks Amazon about every
 * SKU listed in the goods config and keeps the valid product map and the unavailable SKU list for
 * price labels and purchase checks. Each successful purchase is first saved to a JSON list in
 * global settings, then sent to the game server when connected. The server's reply, handled in
 * loadNetworkResponce, removes the saved entries it confirmed by Amazon request id. Entries still
 * saved from earlier runs are resent after inventory loads, through ConsumeIfNeeded.
 */
using System.Collections;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;
using UnityEngine;

public class AmazonController : BaseIAPController
{
    public AmazonController() : base()
    {
        unavailableProducts = new List<string>();
    }

    private Dictionary<string, ProductData> validProducts;

    private List<string> unavailableProducts;

    /// <summary>
    /// Together with productInProgressAction, this holds just one purchase at a time. Starting
    /// another purchase before the response overwrites both, and OnPurchaseResponse tags the
    /// receipt with whatever values are stored then.
    /// </summary>
    private string productInProgressId;
    
    private string productInProgressAction;

    #region implemented abstract members of BaseIAPController

    protected override void addCallbacks()
    {
        AmazonIapV2Impl.Instance.AddGetProductDataResponseListener(OnProductDataResponse);
        AmazonIapV2Impl.Instance.AddPurchaseResponseListener(OnPurchaseResponse);
    }

    protected override void removeCallbacks()
    {
        AmazonIapV2Impl.Instance.RemoveGetProductDataResponseListener(OnProductDataResponse);
        AmazonIapV2Impl.Instance.RemovePurchaseResponseListener(OnPurchaseResponse);
    }

    /// <summary>
    /// Reports the controller as ready at once, without contacting Amazon.
    /// </summary>
    protected override void InitController()
    {
        OnInited();
    }

    public override void loadNetworkResponce(Hashtable data)
    {
        if (data.ContainsKey("amazon_iab_purchases_rewarded"))
        {
            OnConsumeProductServerResponse(data["amazon_iab_purchases_rewarded"] as ArrayList);
        }
    }

    protected override void RequestProductData()
    {
        RtsDebug.Log("AmazonIAP", "RequestProductData");

        SkusInput input = new SkusInput();
        input.Skus = new List<string>();

        // When raw_goods is an ABValueGroup, all_groups yields one Hashtable per group, and the
        // SKU of every good in every group is requested, so the same SKU can be added more than
        // once.
        if (SharedConfig.raw_goods is ABValueGroup)
        {
            var groups = (SharedConfig.raw_goods as ABValueGroup).all_groups();
            foreach (Hashtable item in groups)
            {
                foreach (DictionaryEntry good in item)
                {
                    var goodDict = good.Value as Hashtable;
                    input.Skus.Add(goodDict["id"].ToString());
                }
            }
        }
        else
        {
            foreach (DictionaryEntry good in (Hashtable)SharedConfig.raw_goods)
            {
                var goodDict = good.Value as Hashtable;
                input.Skus.Add(goodDict["id"].ToString());
            }
        }
        AmazonIapV2Impl.Instance.GetProductData(input);
    }

    #endregion

	#region Event Proccesing
    //"NOT_SUPPORTED", "SUCCESSFUL", "FAILED" 
    private void OnProductDataResponse (GetProductDataResponse productsData)
    {
        RtsDebug.Log("AmazonIAP", "OnInventoryLoaded: " + productsData.Status);

        // NOT_SUPPORTED and FAILED both report an inventory failure, but NOT_SUPPORTED passes
        // false as the second argument and FAILED passes true.
        if (productsData.Status == "NOT_SUPPORTED")
        {
            OnInventoryFail(productsData.ToString(), false);
            return;
        }

        if (productsData.Status == "FAILED")
        {
            RtsDebug.Log("AmazonIAP", "Failed to load inventory : " + productsData.ToJson());
            OnInventoryFail(productsData.ToString(), true);
            return;
        }

        // Both collections are replaced wholesale on each successful response.
        validProducts = productsData.ProductDataMap;
        unavailableProducts = productsData.UnavailableSkus;

        RtsDebug.Log("AmazonIAP", "Valid products: " + validProducts.Count);
        RtsDebug.Log("AmazonIAP", "Unavaliable products: " + unavailableProducts.Count);
        RtsDebug.Log("AmazonIAP", "Items to consume: " + notConsumedList.Count);

        OnInventorySuccess();

        // Runs after the inventory loads, so purchases saved but not confirmed in earlier sessions
        // are resent.
        ConsumeIfNeeded();
    }

    public override string getPriceLabel(string id)
    {
        if (validProducts != null && validProducts.ContainsKey(id))
        {
            return validProducts[id].Price;
        }
        else
        {
            // When products have not loaded yet or the id is unknown, a localized sign-in prompt
            // is shown instead of a price.
            return LanguageManager.get_key("billing_please_singin_amazon");
        }
    }

    public override void PurchaseConsumableProduct(string key, string action_id = "")
    {
        productInProgressId = key;
        productInProgressAction = action_id;

        // key is the goods config key. productInProgressId is first set to it, then overwritten
        // with the Amazon SKU from the entry's "id", so later steps see the SKU.
        var productHashtable = SharedConfig.goods[key] as Hashtable;
        string productId = productHashtable["id"] as string;
        productInProgressId = productId;

        if (IsValidProduct(productId))
        {
            if (CanPurchase(productId))
            {
                var input = new SkuInput { Sku = productId };
                AmazonIapV2Impl.Instance.Purchase(input);
            }
            else
            {
                OnPurchaseFailed("Product " + key + " can't be puchased");
            }
        }
        else
        {
            OnPurchaseFailed("Product " + key + " is invalid");
        }
    }

    private void OnPurchaseResponse(PurchaseResponse purchase)
    {
        RtsDebug.Log("AmazonIAP", "Purchase product: " + purchase.ToJson());

        if (purchase.Status != "SUCCESSFUL")
        {
            this.OnPurchaseFailed(purchase.ToJson());
            return;
        }

        Hashtable hash = new Hashtable()
        {
            {"product_id", productInProgressId},
            {"action_id", productInProgressAction},
            {"amazon_user_id", purchase.AmazonUserData.UserId},
            {"amazon_recepient", purchase.PurchaseReceipt.ToJson()},
            {"amazon_request_id", purchase.RequestId},
        };

        // The purchase is saved before the connectivity check, so a purchase made offline persists
        // and ConsumeAll resends it later.
        AddFakeNonConsumed(hash);

        if (!Config.is_connected) return;

        Hashtable goodsBundle = new Hashtable();
        // Here the bundle is keyed by product SKU, whereas ConsumeAll keys it by
        // amazon_request_id.
        goodsBundle[productInProgressId] = MiniJsonExtensions.toJson(hash);
        
        Hashtable adviserData = new Hashtable();
        adviserData.Add("purchases", MiniJsonExtensions.toJson(goodsBundle));

        socialapi.DORDAVIOSocApi.add_generic_user_info(adviserData);

        OnPurchaseSucceeded(adviserData);
    }
    #endregion

    #region Consume

    public void OnConsumeProductServerResponse(ArrayList data)
    {
        // onPurchaseFailedToReward fires at most once per server reply, even when several
        // transactions are rejected.
        bool rescindConsumeWarned = false;
        foreach (Hashtable transaction in data)
        {
            // The flag is parsed from its string form, so "True" and "false" both work, while any
            // other text throws FormatException.
            bool is_consumed = bool.Parse(transaction["is_consumed"].ToString());

            if (is_consumed)
            {
                FakeConsume(RtsHash.get_string(transaction, "amazon_request_id",string.Empty));
            }
            else
            {
                RtsDebug.Log("Amazon", "IAB, server rejected consume " + RtsHash.get_string(transaction, "product_id", string.Empty));
                if (!rescindConsumeWarned && onPurchaseFailedToReward != null)
                {
                    rescindConsumeWarned = true;
                    this.onPurchaseFailedToReward();
                }
            }
        }

        this.OnPurchaseFinished();
    }
    
    /// <summary>
    /// The notConsumedList getter deserializes a new list from settings on every access, so the
    /// entry must be added to the local copy and then written back.
    /// </summary>
    private void AddFakeNonConsumed(Hashtable data)
    {
        ArrayList notconsumed = notConsumedList;
        notconsumed.Add(data);
        notConsumedList = notconsumed;
    }
    
    private void FakeConsume(string amazon_request_id)
    {
        ArrayList notconsumed = notConsumedList;
        for (int i = 0; i < notconsumed.Count; i++)
        {
            Hashtable data = notconsumed[i] as Hashtable;
            if (RtsHash.get_string(data, "amazon_request_id", string.Empty) == amazon_request_id)
            {
                RtsDebug.Log("Amazon", "Succesfully consumed " + RtsHash.get_string(data, "product_id", string.Empty) +
                    ", request id is: " + amazon_request_id);

                notconsumed.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that shifted into slot i from
                // being skipped, so every entry with a matching request id is removed.
                i--;
            }
        }
        notConsumedList = notconsumed;
        
    }

    private ArrayList notConsumedList
    {
        get
        {
            // With nothing saved, the default "[]" yields an empty list.
            ArrayList data = MiniJsonExtensions.arrayListFromJson(SettingsManager.read_string_global("amazon_fake_notconsumed","[]"));
            return data;
        }
        set
        {
            // A null value is stored as "[]", which is how ForceConsumeAll clears the list.
            SettingsManager.write_string_global("amazon_fake_notconsumed",value == null ? "[]" : MiniJsonExtensions.toJson(value));
        }
    }

    public override void ConsumeIfNeeded()
    {
        if(notConsumedList.Count > 0)
            ConsumeAll();
    }

    public void ForceConsumeAll()
    {
        // Discarding saved purchases is allowed only in dev builds.
        if (!Config.is_dev) return;

        notConsumedList = null;
    }

    private void ConsumeAll()
    {
        RtsDebug.Log("Amazon", "Trying to consume...");

        if (!Config.is_connected)
        {
            // Retries by name every 3 seconds until the game is connected.
            Invoke("ConsumeAll", 3f);
            return;
        }

        RtsDebug.Log("Amazon", "Game connected, consuming");

        if (notConsumedList.Count > 0)
        {
            Hashtable goodsBundle = new Hashtable();

            // The list is read from settings again here. Entries without a request id all map to
            // the empty key, so only the last of them is sent.
            foreach (Hashtable item in notConsumedList)
            {
                RtsDebug.Log("Amazon", "Consuming " + RtsHash.get_string(item, "amazon_request_id", string.Empty));

                goodsBundle[RtsHash.get_string(item, "amazon_request_id", string.Empty)] = MiniJsonExtensions.toJson(item);
            }

            if (goodsBundle.Count > 0)
            {
                Hashtable adviserData = new Hashtable();
                adviserData.Add("purchases", MiniJsonExtensions.toJson(goodsBundle));

                socialapi.DORDAVIOSocApi.add_generic_user_info(adviserData);

                OnPurchaseSucceeded(adviserData);
            }
        }
    }
    #endregion

	#region Product Validation

    public override bool IsValidProduct(string productId)
    {
        return validProducts != null && validProducts.ContainsKey(productId);
    }

    public override bool CanPurchase(string productId)
    {
        // A null list means every product can be purchased. Find returns null when no SKU matches.
        return unavailableProducts == null ||
            unavailableProducts.Find((string x) => x == productId) == null;
    }
    	#endregion
}
