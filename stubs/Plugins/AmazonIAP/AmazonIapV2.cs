// Stand-in for the Amazon IAP v2 plug-in (com.amazon.device.iap.cpt): billing that answers unpaid.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	public class SkuInput { public string Sku { get; set; } }

	public class SkusInput { public List<string> Skus { get; set; } }

	public class RequestOutput { public string RequestId { get; set; } }

	public class ProductData { public string Price { get; set; } }

	public class AmazonUserData { public string UserId { get; set; } }

	public class PurchaseReceipt
	{
		public string ReceiptId { get; set; }
		public string Sku { get; set; }

		public string ToJson() { return JsonConvert.SerializeObject(this); }
	}

	public class GetProductDataResponse
	{
		public Dictionary<string, ProductData> ProductDataMap { get; set; }
		public List<string> UnavailableSkus { get; set; }
		public string Status { get; set; }

		public string ToJson() { return JsonConvert.SerializeObject(this); }
	}

	public class PurchaseResponse
	{
		public string RequestId { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public PurchaseReceipt PurchaseReceipt { get; set; }
		public string Status { get; set; }

		public string ToJson() { return JsonConvert.SerializeObject(this); }
	}

	public interface IAmazonIapV2
	{
		RequestOutput GetProductData(SkusInput skusInput);
		RequestOutput Purchase(SkuInput skuInput);
		void AddGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate);
		void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate);
		void AddPurchaseResponseListener(Action<PurchaseResponse> responseDelegate);
		void RemovePurchaseResponseListener(Action<PurchaseResponse> responseDelegate);
	}

	// Products come back as asked, with no price; a purchase fails unless a test sets TestPurchasesSucceed.
	public class AmazonIapV2Impl : IAmazonIapV2
	{
		public static bool TestPurchasesSucceed;
		public static IAmazonIapV2 Instance { get; } = new AmazonIapV2Impl();

		Action<GetProductDataResponse> productDataListeners;
		Action<PurchaseResponse> purchaseListeners;

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			RequestOutput o = new RequestOutput { RequestId = Guid.NewGuid().ToString() };
			// Unlike the Amazon service, which reports SKUs it does not know under
			// UnavailableSkus, this always leaves that list empty and marks the response
			// SUCCESSFUL.
			GetProductDataResponse r = new GetProductDataResponse { Status = "SUCCESSFUL", ProductDataMap = new Dictionary<string, ProductData>(), UnavailableSkus = new List<string>() };
			foreach (string sku in skusInput.Skus)
				r.ProductDataMap[sku] = new ProductData { Price = string.Empty };
			PluginCallbacks.Later(() => { if (productDataListeners != null) productDataListeners(r); });
			return o;
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			RequestOutput o = new RequestOutput { RequestId = Guid.NewGuid().ToString() };
			PurchaseResponse r = new PurchaseResponse { RequestId = o.RequestId, Status = "FAILED" };
			if (TestPurchasesSucceed)
			{
				r.Status = "SUCCESSFUL";
				// The Amazon service fills this with the real customer's id; here it is always the
				// same fixed value.
				r.AmazonUserData = new AmazonUserData { UserId = "test_user" };
				r.PurchaseReceipt = new PurchaseReceipt { ReceiptId = Guid.NewGuid().ToString(), Sku = skuInput.Sku };
			}
			else Debug.Log("AmazonIap: purchase of " + skuInput.Sku + " failed");
			PluginCallbacks.Later(() => { if (purchaseListeners != null) purchaseListeners(r); });
			return o;
		}

		public void AddGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate) { productDataListeners += responseDelegate; }

		public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> responseDelegate) { productDataListeners -= responseDelegate; }

		public void AddPurchaseResponseListener(Action<PurchaseResponse> responseDelegate) { purchaseListeners += responseDelegate; }

		public void RemovePurchaseResponseListener(Action<PurchaseResponse> responseDelegate) { purchaseListeners -= responseDelegate; }
	}
}
