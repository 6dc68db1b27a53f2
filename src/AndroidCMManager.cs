/*
 * Wraps static CmBillingAndroid calls behind a lazily created singleton that survives scene loads.
 * A purchase passes this object's name and the name of OnBillingFinish, which the billing side
 * uses to report back. A successful result credits the matching ItemCharge.
 */
using UnityEngine;

public class AndroidCMManager : MonoBehaviour
{
    /// <summary>
    /// Each entry is cut with Substring(9) before billing, so "CM_APP_ID003" is sent as "003".
    /// </summary>
    private static string[] ItemPoint = new string[6] { "CM_APP_ID001", "CM_APP_ID002", "CM_APP_ID003", "CM_APP_ID004", "CM_APP_ID005", "CM_APP_ID006" };

    private static AndroidCMManager _instance;

    public static AndroidCMManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AndroidCMManager");
                _instance = go.AddComponent<AndroidCMManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public void Init()
    {
        CmBillingAndroid.InitializeApp();
    }

    public bool CheckGameBackgroundMusic()
    {
        return CmBillingAndroid.IsMusicEnabled();
    }

    /// <summary>
    /// index must be 0 to 5 to stay inside ItemPoint.
    /// </summary>
    public void BuyItem(int index)
    {
        CmBillingAndroid.DoBilling(true, true, ItemPoint[index].Substring(9), string.Empty, gameObject.name, "OnBillingFinish");
    }

    public void ShowMoreGames()
    {
        CmBillingAndroid.ShowMoreGames();
    }

    public void Exit()
    {
        CmBillingAndroid.ExitWithUI();
    }

    /// <summary>
    /// The result is read as "index|status". The index is one-based, so "2|1" credits listRMB[1].
    /// Any status other than "1" only logs.
    /// </summary>
    private void OnBillingFinish(string result)
    {
        string[] results = result.Split('|');
        int index = int.Parse(results[0]);
        if (!string.IsNullOrEmpty(results[1]) && "1".Equals(results[1]))
        {
            Debug.Log("Billing Success! Result = " + result);
            ItemCharge itemCharge = ItemManager.Instance.listRMB[index - 1];
            GameAttribute.instance.AddChargeValueByItemCharge(itemCharge);

        }
        else
        {
            Debug.Log("Billing Failed! Result = " + result);
        }
    }
}
