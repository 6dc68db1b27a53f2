/*
 * Gives each message type a fixed integer code, grouped by feature, together with a serialization
 * interface and a byte-order enum. Every code shown is distinct across all groups, so one integer
 * identifies a message without knowing its group. Requests and their replies follow per-group
 * numbering: 100-range logins reply with 200, 300-range payments reply in the 400 range, and
 * 1000-range server calls reply at their code plus 1000.
 */
namespace Protocols {
  public static class TypeStub {
    
    /// <summary>
    /// Request 1003 pairs with reply 2003, the request code plus 1000.
    /// </summary>
    public static class ActivityCode{
    
      // 验证活动码
      public const int ActivityCodeVerify = 1003;
      
    
      // 验证活动码返回
      public const int ActivityCodeVerifyRe = 2003;
    }
    /// <summary>
    /// Each request 1000 to 1002 maps to its reply by adding 1000, so 1001 replies as 2001.
    /// </summary>
    public static class GameServer{
    
      // 挑战服务器
      public const int Challenge = 1000;
      
    
      // 保存角色
      public const int SaveRole = 1001;
      
    
      // 获取角色
      public const int GetRole = 1002;
      
    
      // 挑战服务器返回
      public const int ChallengeRe = 2000;
      
    
      // 保存角色返回
      public const int SaveRoleRe = 2001;
      
    
      // 获取角色返回
      public const int GetRoleRe = 2002;
    }
    /// <summary>
    /// All nine platform logins, 100 to 108, share the single reply code 200.
    /// </summary>
    public static class Login{
    
      // 默认登陆
      public const int DefaultLogin = 100;
      
    
      // IOS平台登陆
      public const int IOSPPLogin = 101;
      
    
      // 安卓移动平台登陆
      public const int AndroidCMLogin = 102;
      
    
      // 安卓联通平台登陆
      public const int AndroidMMLogin = 103;
      
    
      // 苹果登陆
      public const int IOSLogin = 104;
      
    
      // 91
      public const int IOS91Login = 105;
      
    
      // TB
      public const int IOSTBLogin = 106;
      
    
      // KY
      public const int IOSKYLogin = 107;
      
    
      // 小米
      public const int AndroidMiLogin = 108;
      
    
      // 登陆返回
      public const int LoginRe = 200;
    }
    /// <summary>
    /// Payment replies do not offset uniformly: 301 replies as 400 and 302 as 401, while 403 to 405
    /// are platform-specific order-creation replies.
    /// </summary>
    public static class Payment{
    
      // 创建订单
      public const int CreateOrder = 300;
      
    
      // 检测订单
      public const int CheckOrder = 301;
      
    
      // 上报订单
      public const int ReportOrder = 302;
      
    
      // 检测订单返回
      public const int CheckOrderRe = 400;
      
    
      // 上报订单返回
      public const int ReportOrderRe = 401;
      
    
      // PP生成订单返回
      public const int PPCreateOrderRe = 403;
      
    
      // TB生成订单返回
      public const int TBCreateOrderRe = 404;
      
    
      // 银联支付(PPS)
      public const int UpmpCreateOrderRe = 405;
    }
    /// <summary>
    /// Like the server calls, request 1004 replies at 2004.
    /// </summary>
    public static class Rank{
    
      // 获取排行榜
      public const int GetRank = 1004;
      
    
      // 获取排行榜返回
      public const int GetRankRe = 2004;
    }
  }
}





namespace Protocols.Util {
  /// <summary>
  /// 序列化-反序列化接口
  /// </summary>
  public interface ISerializable {
    /// <summary>
    /// Each method takes a stream and returns one, so implementations can be chained across several
    /// objects.
    /// </summary>
    BinaryOutputStream Serialize(BinaryOutputStream output);
    BinaryInputStream Deserialize(BinaryInputStream input);
  }

  /// <summary>
  /// 字节序
  /// </summary>
  public enum Endianness
  {
    /// <summary>
    /// As the first member it has value 0, so default(Endianness) is LittleEndian.
    /// </summary>
    LittleEndian,
    BigEndian
  }
}
