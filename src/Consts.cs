/// <summary>
/// Base URLs for the login, game and payment servers; order creation and order checking share one
/// payment base.
/// </summary>
public class Consts
{
	//登录服务器
	public const string URL_LOGIN = "http://203.0.113.10:6000/loginserver/";
	
	//游戏服务器
	public const string GAMEURL = "http://203.0.113.10:6100/gameserver/";
	
	//支付服务器
	public const string CREATEORDERURL = "http://203.0.113.10:6001/payserver/";
	public const string CHECKORDERURL = "http://203.0.113.10:6001/payserver/";
}
