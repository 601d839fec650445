/*
 * Store requests. The product list comes from the server for each store and product type, and a
 * completed purchase is reported with its store id, product id and order id.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// ショップの API
/// </summary>
public class CShop
{
	/// <summary>
	/// ストアで売る商品（ストアの種類・商品の種類ごと）。取れなければ null
	/// </summary>
	public void getAppStoreItems(MonoBehaviour owner, int storeAppType, int storeType, Action<List<CIMstStore>> result)
	{
		JsonData param = new JsonData();
		// storeAppType and storeType are sent as store_app_type and store_type exactly as given.
		param["store_app_type"] = storeAppType;
		param["store_type"] = storeType;
		NetworkManager.Instance.Request(owner, "getAppStoreItems", param, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecords<CIMstStore>(res["list"]) : null);
		});
	}

	/// <summary>
	/// ストアで支払いの済んだ注文を送り、商品を付与してもらう（同じ注文は一度しか付与されない）
	/// </summary>
	public void buyAppStoreItem(MonoBehaviour owner, int storeId, string productId, string orderId, Action<bool> result, NetworkTemplate popup = null)
	{
		JsonData param = new JsonData();
		param["store_id"] = storeId;
		param["product_id"] = productId;
		param["order_id"] = orderId;
		NetworkManager.Instance.Post(owner, "buyAppStoreItem", param, popup, result);
	}
}
