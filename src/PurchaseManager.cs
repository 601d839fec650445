/*
 * Buys StoreBilling products and reports each paid order to the server through
 * CShop.buyAppStoreItem. A paid order is appended to the JSON list under PURCHASE_DATA before it
 * is sent, and removed by order_id once the server accepts it. Orders that fail to send stay
 * stored for SendUnsentBuyData. Purchase needs Setup to have connected first, and m_IsBuying
 * allows one purchase at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Core.Base;

/// <summary>
/// 課金管理。ストア（課金サービス）での購入と、購入情報のサーバー送信を行う。
/// 支払いの済んだ購入はサーバーに届くまで CHash の PURCHASE_DATA に残し、届かなかった分は
/// SendUnsentBuyData で送り直す（サーバーは同じ注文を二度付与しない）
/// </summary>
public class PurchaseManager : MonoSingleton<PurchaseManager>
{
	public enum ePurchaseResult
	{
		Success,
		Cancel,
		Error,
	}

	/// <summary>
	/// サーバーへ未送信の購入情報
	/// </summary>
	public class BuyData
	{
		public int store_id;
		public string product_id;
		public string order_id;
	}

	bool m_IsReady = false;
	bool m_IsBuying = false;

	/// <summary>
	/// ストアにつながり購入できる状態か
	/// </summary>
	public bool IsReady
	{
		get { return m_IsReady; }
	}

	/// <summary>
	/// この端末で課金が使えるか
	/// </summary>
	public bool IsSupport
	{
		get { return StoreBilling.IsSupported; }
	}

	/// <summary>
	/// ストアへの接続を始める
	/// </summary>
	public void Setup()
	{
		// A failed connect leaves IsReady false, so Setup can be called again.
		if (m_IsReady || !IsSupport)
		{
			return;
		}
		StoreBilling.Connect((bool result) =>
		{
			m_IsReady = result;
		});
	}

	/// <summary>
	/// この端末のストアで買える商品（m_store のうちストアが売っているもの）
	/// </summary>
	public void GetMasterData(Action<List<CIMstStore>> result)
	{
		// Keeps master rows for this platform, then only the product ids the store reports back.
		List<CIMstStore> stores = DataControllerBase.GetMasterStore(this).FindAll((a) => a.platform == (int)Utiles.getPlatformType());
		StoreBilling.QueryProducts(stores.ConvertAll((a) => a.product_id), (List<string> sold) =>
		{
			result(stores.FindAll((a) => sold.Contains(a.product_id)));
		});
	}

	/// <summary>
	/// 商品を購入する。支払い後にサーバーへ送り、付与まで済んだら Success
	/// </summary>
	public void Purchase(CIMstStore store, Action<ePurchaseResult, string, CIMstStore> result)
	{
		if (!m_IsReady || m_IsBuying)
		{
			result(ePurchaseResult.Error, "購入できる状態ではありません。", store);
			return;
		}
		m_IsBuying = true;
		StoreBilling.Purchase(store.product_id, (StoreBilling.PurchaseState state, StoreBilling.Receipt receipt) =>
		{
			// Any state other than Purchased is reported as Cancel, and nothing is stored.
			if (state != StoreBilling.PurchaseState.Purchased)
			{
				m_IsBuying = false;
				result(ePurchaseResult.Cancel, string.Empty, store);
				return;
			}

			// 支払い済み：サーバーに届くまで未送信として残す
			BuyData data = new BuyData();
			data.store_id = store.id;
			data.product_id = receipt.product_id;
			data.order_id = receipt.order_id;
			// Stored before sending, so a paid order whose send fails is kept for retry.
			List<BuyData> unsent = LoadBuyData();
			unsent.Add(data);
			SaveBuyData(unsent);

			SendBuyData(data, (bool sent) =>
			{
				// Cleared only after the server reply, so new purchases stay blocked during the
				// send.
				m_IsBuying = false;
				if (!sent)
				{
					result(ePurchaseResult.Error, "購入情報を送信できませんでした。", store);
					return;
				}
				AdjustManager.SendAdjustBuyEvent(store, data.order_id);
				PartyTrackData.SendPayment(store);
				result(ePurchaseResult.Success, string.Empty, store);
			});
		});
	}

	/// <summary>
	/// 未送信の購入情報を順に送り、終わったら end を呼ぶ（送れなかった分は残る）
	/// </summary>
	public void SendUnsentBuyData(Action end)
	{
		StartCoroutine(SendUnsent(end));
	}

	IEnumerator SendUnsent(Action end)
	{
		// Sends run one at a time over the list loaded once at the start. Each accepted order
		// removes itself from storage, while failures stay and do not stop the loop.
		foreach (BuyData data in LoadBuyData())
		{
			bool wait = true;
			SendBuyData(data, (bool sent) =>
			{
				wait = false;
			});
			while (wait)
			{
				yield return null;
			}
		}
		end();
	}

	/// <summary>
	/// 未送信の購入情報を消す
	/// </summary>
	public void ClearBuyData()
	{
		CHash.Del(chash_key.PURCHASE_DATA);
	}

	void SendBuyData(BuyData data, Action<bool> end)
	{
		new CShop().buyAppStoreItem(this, data.store_id, data.product_id, data.order_id, (bool result) =>
		{
			if (result)
			{
				// Reloads storage rather than reusing the snapshot, so orders added since are
				// kept.
				SaveBuyData(LoadBuyData().FindAll((a) => a.order_id != data.order_id));
			}
			end(result);
		}, new NetworkTemplate.NonBasePopUp());
	}

	List<BuyData> LoadBuyData()
	{
		if (!CHash.isExistKey(chash_key.PURCHASE_DATA))
		{
			return new List<BuyData>();
		}
		return JsonMapper.ToObject<List<BuyData>>(CHash.Get<string>(chash_key.PURCHASE_DATA));
	}

	void SaveBuyData(List<BuyData> list)
	{
		// An empty list deletes the key, so LoadBuyData then returns a new empty list.
		if (list.Count == 0)
		{
			CHash.Del(chash_key.PURCHASE_DATA);
		}
		else
		{
			CHash.Add(chash_key.PURCHASE_DATA, JsonMapper.ToJson(list));
		}
	}
}
