/*
 * Wraps an Android Java payment class behind a lazily created singleton. Init hands the SDK the
 * current activity, this object's name and three callback method names. BuyItem and BuyItem2
 * record the item being bought, log in first when needed, then request payment. The Java side
 * reports back through OnLoginResult, OnPaySuccess and OnPayFailed, which resume, credit or drop
 * the pending purchase. Only one purchase is tracked at a time.
 */
using UnityEngine;

public class XiaoMiMananger : MonoBehaviour
{
    public delegate void DidLogin();

    const string PRODUCT_ID_PRE = "com.renraria.BreakupMaster.money";
    const string PRODUCT_ID_PRE_2 = "com.renraria.BreakupMaster.coin";

    private AndroidJavaClass _xmClass;
    private static XiaoMiMananger _instance;

    /// <summary>
    /// Set true on the first successful login and never cleared here.
    /// </summary>
    bool isLogined;

    DidLogin didLogin;

    /// <summary>
    /// Pending purchase: an index into listRMB or listEcoin, chosen by buyingType; -1 means none.
    /// </summary>
    int buyItemIndex = -1;
    ItemType buyingType = ItemType.UNKNOWN;
    /// <summary>
    ///     实例
    /// </summary>
    public static XiaoMiMananger Instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = new GameObject("XiaoMiMananger");
                _instance = obj.AddComponent<XiaoMiMananger>();
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }
    //初始化SDK
    public void Init()
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        _xmClass = new AndroidJavaClass("com.renraria.BreakupMaster.XiaoMiPayUnity");
        Debug.Log("xiaomi Manager Init");
        // The three method names must match the callbacks below, which are reached by name rather
        // than by reference.
        _xmClass.CallStatic("InitSDK", activity, this.gameObject.name, "OnLoginResult", "OnPaySuccess", "OnPayFailed");
    }

    public void AddLoginDelegate(DidLogin d)
    {
        this.didLogin += d;
    }

    public void RemoveLoginDelegate(DidLogin d)
    {
        this.didLogin -= d;
    }

    public void miLogin()
    {
        if (_xmClass == null)
        {
            // Created lazily so login can run even if Init was not called first.
            _xmClass = new AndroidJavaClass("com.renraria.BreakupMaster.XiaoMiPayUnity");
        }

        this._xmClass.CallStatic("login");
    }

	public void BuyItem(int index)
	{
		if (_xmClass == null)
		{
			_xmClass = new AndroidJavaClass("com.renraria.BreakupMaster.XiaoMiPayUnity");
		}

        // Recorded before the login check so OnLoginResult can resume this purchase; a second call
        // before then overwrites the first.
        this.buyingType = ItemType.RMB;
        buyItemIndex = index;

        if (!this.isLogined)
        {
            this.miLogin();
            return;
        }

        ItemCharge charge = ItemManager.Instance.listRMB[ index];
		// The product id is the prefix followed by the price text, and the price itself is sent as
		// text; e.g. a price of 6 gives the prefix with 6 appended and the amount 6.
		this._xmClass.CallStatic("Pay", PRODUCT_ID_PRE + charge.Price().ToString(), charge.Price().ToString());
	}

    public void BuyItem2(int index)
    {
        if (_xmClass == null)
        {
            _xmClass = new AndroidJavaClass("com.renraria.BreakupMaster.XiaoMiPayUnity");
        }

        this.buyingType = ItemType.E_COIN;
        buyItemIndex = index;

        if (!this.isLogined)
        {
            this.miLogin();
            return;
        }

        ItemCharge charge = ItemManager.Instance.listEcoin[index];
        this._xmClass.CallStatic("Pay", PRODUCT_ID_PRE_2 + charge.Price().ToString(), charge.Price().ToString());
    }

    void OnLoginResult(string uId)
    {
        // "0" is treated as a failed login; the alert's OK button retries miLogin.
        if (uId.Equals("0"))
        {
            GameAttribute.ShowAlert("something wrong happened, Try Again?", "OK", new EventDelegate(this.miLogin), null, false, true);
        }
        else
        {
            this.isLogined = true;
            if (this.didLogin != null)
            {
                this.didLogin();
            }
            // Resumes the purchase that triggered the login; isLogined is now true, so the call
            // goes straight to payment.
            if (buyItemIndex != -1)
            {
                if (buyingType == ItemType.RMB)
                {
                    BuyItem(buyItemIndex);
                }
                else if (buyingType == ItemType.E_COIN)
                {
                    BuyItem2(buyItemIndex);
                }
            }
        }
    }

    void OnPaySuccess(string result)
    {
        // The item is looked up again from the stored type and index, so the lists must not change
        // while a payment is pending.
        if (buyItemIndex != -1)
        {
            ItemCharge charge = null;
            if (buyingType == ItemType.RMB)
            {
                charge = ItemManager.Instance.listRMB[buyItemIndex];
            }
            else if (buyingType == ItemType.E_COIN)
            {
                charge = ItemManager.Instance.listEcoin[buyItemIndex];
            }

            if (charge != null)
            {
                GameAttribute.instance.AddChargeValueByItemCharge(charge);
            }
        }
        // Cleared on success and on failure alike so a later login does not replay the purchase.
        this.buyItemIndex = -1;
        this.buyingType = ItemType.UNKNOWN;
    }

    void OnPayFailed(string result)
    {
        Debug.Log("on pay failed");
        this.buyItemIndex = -1;
        this.buyingType = ItemType.UNKNOWN;
    }
}
