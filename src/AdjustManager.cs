/*
 * Wraps the Adjust SDK. Init builds a config from the static token, environment and log level,
 * registers the attribution logger and starts the SDK; it is the only place the SDK is started.
 * The send methods each build an AdjustEvent and pass it to Adjust.trackEvent. Plain events find
 * their token by using the eSendEvent value as an index into AdjustGoogleEventID. Purchase events
 * find theirs by store id in _google_store_info, then attach revenue and a transaction id.
 * ADJUST_FLAG gates Init and every sender, and ChkToolMode additionally gates the two non-purchase
 * senders.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;
using Core.Base;
using System.Linq;
public static class AdjustManager
{
    private static string app_token = "YOUR_ADJUST_APP_TOKEN";
    /// <summary>
    /// When false, Init and all three senders return at once, so nothing reaches the SDK.
    /// </summary>
    private static bool ADJUST_FLAG = true;
    /// <summary>
    /// When true, SendAdjustCallBackEvent replaces whatever event the caller passed with
    /// banner_dev, so every callback event goes out under that single token; SendAdjustEvent does
    /// not look at this flag.
    /// </summary>
    private static bool DEBUG = false;
    static com.adjust.sdk.AdjustEnvironment environment = com.adjust.sdk.AdjustEnvironment.Production;
    static com.adjust.sdk.AdjustLogLevel log_level = com.adjust.sdk.AdjustLogLevel.Info;
    public enum ePaymentCode
    {
        JPY,
    }

    /// <summary>
    /// Each member's integer value is the index into AdjustGoogleEventID, so both must keep the
    /// same order and length; for example title_start (1) selects the second token. Adding a member
    /// without a matching array entry makes the lookup throw IndexOutOfRangeException.
    /// </summary>
    public enum eSendEvent
    {
        appli_start,
        title_start,
        title_end,
        loading01_start,
        loading01_end,
        prologue_start,
        prologue_end,
        loading02_start,
        loading02_end,
        character_select_start,
        character_select_end,
        tutorial_end,
        tutorial01_end,
        tutorial02_end,
        banner_dev,
        banner,
    }

    /// <summary>
    /// Sixteen tokens, one per eSendEvent member, in declaration order.
    /// </summary>
    private static readonly string[] AdjustGoogleEventID = 
    {
        "y9093y",
        "ihg4ni",
        "edsym9",
        "ey1srw",
        "6s3ta6",
        "x6gb70",
        "3fmkvl",
        "73v87t",
        "m752cz",
        "kf3t4i",
        "2oizxp",
        "txrhrc",
        "yl16g7",
        "87vvft",
        "wd9oi8",
        "wmiz59",
    };

    public class StoreInfo
    {
        public int id;
        public string event_id;

        public StoreInfo(int _id, string _event_id)
        {
            id = _id;
            event_id = _event_id;
        }
    }

    /// <summary>
    /// Searched with List.Find by id, so if ids repeat the first entry wins; a store id absent from
    /// this list makes SendAdjustBuyEvent log an error and send nothing.
    /// </summary>
    public static readonly List<StoreInfo> _google_store_info = new List<StoreInfo>
    {
        new StoreInfo(20201, "udb92y"),
        new StoreInfo(20202, "f17xb0"),
        new StoreInfo(20203, "boviv7"),
        new StoreInfo(20204, "7l0yjm"),
        new StoreInfo(20205, "6dxjqo"),
        new StoreInfo(20206, "ettocp"),
    };

    public enum eSendStoreEvent
    {
        buy_ticketA,
        buy_ticketB,
        buy_ticketC,
        buy_ticketD,
        buy_ticketE,
        buy_ticketF,
    }


    public static void Init()
    {
        if(!ADJUST_FLAG){return;}
        com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(app_token, environment);
        adjustConfig.setLogLevel(log_level);
        adjustConfig.setAttributionChangedDelegate(attributionChangedDelegate, "Adjust");
        Debug.Log("adjust AppToken : " + adjustConfig.appToken);
        Debug.Log("adjust Environment : " + environment);
        Debug.Log("adjust LogLevel : " + log_level);
        Debug.Log("adjust EventBufferingEnabled : " + adjustConfig.eventBufferingEnabled);
        com.adjust.sdk.Adjust.start(adjustConfig);
        return;
    }

    public static void SendAdjustCallBackEvent(eSendEvent eventID, List<string> key_list, List<string> param_list )
    {
        if (!ADJUST_FLAG) { return; }
        if (ChkToolMode()) { return; }
        // Keys and values are paired by position, so lists of different lengths drop the whole
        // event rather than send part of it.
        if (key_list.Count != param_list.Count) { return; }
        int event_id = (int)eventID;
        if (DEBUG) { event_id = (int)eSendEvent.banner_dev; }
        Debug.Log("adjust SendEvent : " + AdjustGoogleEventID[event_id]);
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(AdjustGoogleEventID[event_id]);
        for (int i = 0; i < key_list.Count; i++)
        {
            adjustEvent.addCallbackParameter(key_list[i], param_list[i]);
            Debug.Log("adjust key_list : " + key_list[i]); 
            Debug.Log("adjust param_list : " + param_list[i]);
        }
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }

    public static void SendAdjustEvent(eSendEvent eventID)
    {
        if(!ADJUST_FLAG){return;}
        if (ChkToolMode()) { return; }
        Debug.Log("adjust SendEvent : " + AdjustGoogleEventID[(int)eventID]);
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(AdjustGoogleEventID[(int)eventID]);
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }

    public static void SendAdjustBuyEvent(CIMstStore store, string transaction_id)
    {
        if(!ADJUST_FLAG){return;}
        // Matches on store.id; a null store throws NullReferenceException here.
        StoreInfo info = _google_store_info.Find(x => x.id == store.id);
        if (info == null)
        {
            Debug.LogError("商品IDに間違いがあります。");
            return;
        }
        Debug.Log("adjust Sendpayment : " + info.event_id);
        Debug.Log("adjust Price : " + store.price);
        Debug.Log("adjust StoreProductID : " + store.product_id);
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(info.event_id);
        // The currency code is always the string "JPY", produced by ePaymentCode.JPY.ToString().
        adjustEvent.setRevenue(store.price, ePaymentCode.JPY.ToString());
        adjustEvent.setTransactionId(transaction_id);
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// Returns true when either Utiles flag is set, which makes both non-purchase senders drop
    /// their event; SendAdjustBuyEvent does not call this.
    /// </summary>
    static bool ChkToolMode()
    {
        if (Utiles.StillCheck || Utiles.ScriptCheck) { return true; }
        return false;
    }

    /// <summary>
    /// Only logs. Each attribution field is printed when it is non-null, and nothing is stored or
    /// forwarded.
    /// </summary>
    static void attributionChangedDelegate(com.adjust.sdk.AdjustAttribution attribution)
    {
        Debug.Log("Attribution changed");

        if (attribution.trackerName != null)
        {
            Debug.Log("trackerName " + attribution.trackerName);
        }

        if (attribution.trackerToken != null)
        {
            Debug.Log("trackerToken " + attribution.trackerToken);
        }

        if (attribution.network != null)
        {
            Debug.Log("network " + attribution.network);
        }

        if (attribution.campaign != null)
        {
            Debug.Log("campaign " + attribution.campaign);
        }

        if (attribution.adgroup != null)
        {
            Debug.Log("adgroup " + attribution.adgroup);
        }

        if (attribution.creative != null)
        {
            Debug.Log("creative " + attribution.creative);
        }
    }
}
