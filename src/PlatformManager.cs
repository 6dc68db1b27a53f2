/*
 * Holds the platform and channel identifiers. On Start it becomes the shared instance, starts
 * Umeng Analytics with the current channel, refreshes the online config, turns the ad flag off and
 * subscribes to login results. CheckVersion and the login callback compare the installed Android
 * version code with the server's installVersion; when it is lower, an alert is shown whose confirm
 * starts the update from installUrl. On Android, Init and the purchase methods hand on to the billing
 * manager of the platform (China Mobile or MM); the parameterless purchase methods pass index 1 on.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class PlatformManager : MonoBehaviour {
	/// <summary>
	/// 默认平台(自测)
	/// </summary>
	public static int PLATFORM_DEFAULT = 100;
	public static string CHANNEL_DEFAULT = "default";
	
	/// <summary>
	/// 安卓平台(移动)
	/// </summary>
	public static int PLATFORM_ANDROID_CM = 101;
	public static string CHANNEL_ANDROID_CM = "cm";
	
	/// <summary>
	/// 安卓平台(MM)
	/// </summary>
	public static int PLATFORM_ANDROID_MM = 102;
	public static string CHANNEL_ANDROID_MM = "mm";
	
	/// <summary>
	/// 安卓平台(联通)
	/// </summary>
	public static int PLATFORM_ANDROID_UNICOM = 103;
	public static string CHANNEL_ANDROID_UNICOM = "unicom";
	
	/// <summary>
	/// 苹果平台(AppStore)
	/// </summary>
	public static int PLATFORM_IOS = 200;
	public static string CHANNEL_IOS = "app store";
	
	/// <summary>
	/// 苹果平台(91)
	/// </summary>
	public static int PLATFORM_IOS_91 = 201;
	public static string CHANNEL_IOS_91 = "91";
	
	/// <summary>
	/// 苹果平台(pp助手)
	/// </summary>
	public static int PLATFORM_IOS_PP = 202;
	public static string CHANNEL_IOS_PP = "PP_IOS";

	/// <summary>
	/// 苹果平台(TB助手)
	/// </summary>
	public static string CHANNEL_IOS_TB = "TB_IOS";
	public static int PLATFORM_IOS_TB = 203;

	/// <summary>
	/// 苹果平台(韩国KY助手)
	/// </summary>
	public static string CHANNEL_IOS_KY = "KY_IOS";
	public static int PLATFORM_IOS_KY = 204;
	
	/// <summary>
	/// 当前平台类型
	/// </summary>
	public static int platform = PLATFORM_DEFAULT;
	public static string channel = CHANNEL_DEFAULT;

	public static PlatformManager instance;

	void Start()
	{
		instance = this;

		Init ();
	}

	void Init() 
	{
		Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channel);

		Umeng.Analytics.UpdateOnlineConfig();

		Config.isNeedShowAD = false;

		// Removed again in OnDestroy so the login manager keeps no callback to a destroyed object.
		LoginManager.Instance.AddDelegateLogin(OnLoginResult);
		
		if (Application.platform == RuntimePlatform.Android)
		{
			if (platform == PLATFORM_ANDROID_CM)
				AndroidCMManager.Instance.Init();
			else if (platform == PLATFORM_ANDROID_MM)
				AndroidMMManager.Instance.Init();
		}
	}

	void OnDestroy()
	{
		LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
	}

	/// <summary>
	/// 购买道具(默认购买第1种)
	/// </summary>
	public void BuyItem()
	{

		BuyItem(1);
	}
	
	/// <summary>
	/// 购买道具(购买第n种)
	/// </summary>
	/// <param name="index">道具索引</param>
	public void BuyItem(int index)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (platform == PLATFORM_ANDROID_CM)
				AndroidCMManager.Instance.BuyItem(index);
			else if (platform == PLATFORM_ANDROID_MM)
				AndroidMMManager.Instance.BuyItem(index);
		}
	}

	/// <summary>
	/// 购买道具(默认购买第1种)
	/// </summary>
	public void BuyItem2()
	{
		BuyItem2(1);
	}
	
	/// <summary>
	/// 购买道具(购买第n种)
	/// </summary>
	/// <param name="index">道具索引</param>
	public void BuyItem2(int index)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (platform == PLATFORM_ANDROID_MM)
				AndroidMMManager.Instance.BuyItem2(index);
		}
	}

	/// <summary>
	/// 检测更新(由客户端调用)
	/// </summary>
	public void CheckVersion()
	{
		// Once user info is available the flag is set whether or not an update is found, so later
		// calls return here.
		if (Config.hasCheckedUpdate)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			if (User.Instance.userInfo == null)
			{
				// Without user info it logs in first, and OnLoginResult performs the version check
				// if the login succeeds.
				LoginManager.Instance.LoginUserServer();
			}
			else
			{
				Config.hasCheckedUpdate = true;

				if (AndroidUtil.Instance.GetVersionCode() < User.Instance.userInfo.installVersion)
				{
					GameAttribute.ShowAlert(StringManager.Instance.stringMapper.has_new_version, 
				                        StringManager.Instance.stringMapper.ok,
				                        new EventDelegate(UpdateVersion));
				}
			}
		}
	}

	void OnLoginResult(int retCode)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Only return code 0 counts as success; otherwise the flag stays unset and a later
			// CheckVersion tries again.
			if (retCode == 0)
			{
				Config.hasCheckedUpdate = true;

				// Example: version code 12 against installVersion 13 shows the update alert, while
				// equal or higher shows nothing.
				if (AndroidUtil.Instance.GetVersionCode() < User.Instance.userInfo.installVersion)
				{
					GameAttribute.ShowAlert(StringManager.Instance.stringMapper.has_new_version, 
				                        StringManager.Instance.stringMapper.ok,
				                        new EventDelegate(UpdateVersion));
				}
			}
		}
	}

	/// <summary>
	/// 检测AppStore版本
	/// </summary>
	void DidCheckAppStoreVersion(string code)
	{
	}

	void UpdateVersion()
	{
		AndroidUtil.Instance.UpdateVersion(User.Instance.userInfo.installUrl);
	}

}
