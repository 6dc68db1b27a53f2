/*
 * Bridges image sharing to a Java class on Android. The lazily created singleton registers itself
 * on Awake, and SendImage hands PNG bytes to the Java side. The Java side's answer arrives in
 * OnResq, which forwards the error code to the callback from the most recent SendImage. On other
 * platforms nothing is registered or sent.
 */
using UnityEngine;

public class WeiXinManager:EventDispatcher
{
    AndroidJavaObject activity;
    AndroidJavaClass _weiXinManager;
    public delegate void OnResult(string errorCode);
    /// <summary>
    /// Only the latest callback is kept; each SendImage replaces it.
    /// </summary>
    OnResult onResult;

    const string AppId = "YOUR_WECHAT_APP_ID";//游戏AppId
    public enum WXScene
    {
        /// <summary>
        /// 聊天界面
        /// </summary>
        WXSceneSession = 0,    // 聊天界面　
        /// <summary>
        /// 朋友圈
        /// </summary>
        WXSceneTimeline = 1,   // 朋友圈
        WXSceneFavorite = 2,   // 收藏
    };
    static WeiXinManager _instance = null;
    /// <summary>
    /// Awake runs inside AddComponent in Instance, so registration happens as soon as the singleton
    /// is first requested.
    /// </summary>
    private void Awake()
    {
        RegisterWx(AppId);
    }

    public static WeiXinManager Instance {
        get
        {
            if (_instance==null)
            {
                // The object name set here is what RegisterWx passes to Java as the callback
                // target.
                GameObject o = new GameObject("WeiXinManager");
                _instance = o.AddComponent<WeiXinManager>();
                GameObject.DontDestroyOnLoad(o);
            }
            return WeiXinManager._instance;
        }
    }

    private void OnDestroy()
    {
        Destroy(this.gameObject);
    }
    
    /// <summary>
    /// 注册微信/android
    /// Register the app with WeChat/android
    /// </summary>
    /// <param name="appid">AppId</param>
    public void RegisterWx(string appid)
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            _weiXinManager = new AndroidJavaClass("com.renraria.BreakupMaster.wxapi.WXEntryActivity");
            if (_weiXinManager != null)
            {
                // Passes this object's name and the method name OnResq so the result can be sent
                // back to this component by name; renaming OnResq or the object breaks that route.
                _weiXinManager.CallStatic("RegisterWx", appid, this.gameObject.name, "OnResq");

            }
        }

    }
    /// <summary>
    /// 切换场景/android
    /// Switch the scene/android
    /// </summary>
    /// <param name="scene">场景</param>
    public void ChangeScene(WXScene scene)
    {
    }

    public void SendImage(Texture2D texture, OnResult callback)
    {
        // Stored before the platform check, so off Android or with a null texture the callback is
        // kept but never called.
        this.onResult = callback;
        if (Application.platform == RuntimePlatform.Android)
        {
            if (texture != null)
            {
                var bytes = texture.EncodeToPNG();
                _weiXinManager.CallStatic("SendImage", bytes);
            }
        }
    }

    public void OnResq(string errorCode)
    {
        Debug.Log("error code = " + errorCode);
        if (this.onResult != null)
        {
            this.onResult.Invoke(errorCode);
        }
    }
}
