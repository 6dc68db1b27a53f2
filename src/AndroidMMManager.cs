/*
 * Drives an Android Java purchase class through JNI behind a persistent singleton. Init passes the
 * current activity, this object's name and the two callback method names, which the Java side uses
 * to report results. Each BuyItem variant orders a pay code from its own table. OnBillingFinish
 * maps a returned pay code back to its position: ItemPoint1 codes credit listRMB and ItemPoint2
 * codes credit listEcoin at the same index.
 */
using UnityEngine;
using System;

public class AndroidMMManager : MonoBehaviour
{
    const int INIT_FINISH = 10000;
    const int BILL_FINISH = 10001;
    const int BILL_FAILED = 10002;
    const int QUERY_FINISH = 10003;
    const int UNSUB_FINISH = 10004;

    /// <summary>
    /// Position i here pairs with ItemManager.Instance.listRMB[i] in OnBillingFinish.
    /// </summary>
    public static string[] ItemPoint1 = new string[] { "MM_PAYCODE_01", "MM_PAYCODE_02", "MM_PAYCODE_03", "MM_PAYCODE_04", "MM_PAYCODE_05" };
    /// <summary>
    /// Position i here pairs with ItemManager.Instance.listEcoin[i].
    /// </summary>
    public static string[] ItemPoint2 = new string[] { "MM_PAYCODE_06", "MM_PAYCODE_07", "MM_PAYCODE_08", "MM_PAYCODE_09", "MM_PAYCODE_10" };

    /// <summary>
    /// BuyItem and BuyItem2 create this if Init has not run. Only Init passes the activity and the
    /// callback names.
    /// </summary>
    private AndroidJavaClass _mmClass = null;

    private static AndroidMMManager _instance;
    public static AndroidMMManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AndroidMMManager");
                _instance = go.AddComponent<AndroidMMManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        Destroy(gameObject);
    }

    public void Init()
    {
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jclass.GetStatic<AndroidJavaObject>("currentActivity");

        _mmClass = new AndroidJavaClass("com.renraria.BreakupMaster.MobileMMManager");
        _mmClass.CallStatic("initMMIAP", activity, gameObject.name, "OnBillingFinish", "OnBillingFaild");
    }

    public void BuyItem(int index)
    {
        if (_mmClass == null)
        {
            _mmClass = new AndroidJavaClass("com.renraria.BreakupMaster.MobileMMManager");
        }
        _mmClass.CallStatic("order", ItemPoint1[index]);
    }

    public void BuyItem2(int index)
    {
        if (_mmClass == null)
        {
            _mmClass = new AndroidJavaClass("com.renraria.BreakupMaster.MobileMMManager");
        }
        _mmClass.CallStatic("order", ItemPoint2[index]);
    }

    /// <summary>
    /// result is the pay code string. Both tables are scanned, and no code appears in both, so at
    /// most one ItemCharge is credited. For example, "MM_PAYCODE_07" credits listEcoin[1]. An
    /// unknown code changes nothing.
    /// </summary>
    private void OnBillingFinish(string result)
    {
        for (int i = 0; i < ItemPoint1.Length; i++)
        {
            if (ItemPoint1[i].Equals(result))
            {
                ItemCharge itemCharge = ItemManager.Instance.listRMB[i];
                if (itemCharge != null)
                {
                    GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);
                }
                break;
            }
        }

        for (int i = 0; i < ItemPoint2.Length; i++)
        {
            if (ItemPoint2[i].Equals(result))
            {
                ItemCharge itemCharge = ItemManager.Instance.listEcoin[i];
                if (itemCharge != null)
                {
                    GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only logs; nothing is credited or changed on failure.
    /// </summary>
    private void OnBillingFaild(string result)
    {
        Debug.Log("OnBillingFaild = " + result);
    }
}
