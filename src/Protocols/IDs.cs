// The message ids by the names the protocol classes, Stub and LoginManager use; each points at
// its number in TypeStub (Proto.cs).
namespace Protocols
{
    public static class IDLogin
    {
        public const int DEFAULT = TypeStub.Login.DefaultLogin;
        public const int IOSPP = TypeStub.Login.IOSPPLogin;
        public const int ANDROID_CM = TypeStub.Login.AndroidCMLogin;
        public const int ANDROID_MM = TypeStub.Login.AndroidMMLogin;
        public const int IOS = TypeStub.Login.IOSLogin;
        public const int IOS91 = TypeStub.Login.IOS91Login;
        public const int TAOBAO = TypeStub.Login.IOSTBLogin;
        public const int LOGIN_RE = TypeStub.Login.LoginRe;
    }

    public static class IDChallenge
    {
        public const int CHALLENGE = TypeStub.GameServer.Challenge;
        public const int CHALLENGE_RE = TypeStub.GameServer.ChallengeRe;
    }

    public static class IDGame
    {
        public const int SAVE_ROLE = TypeStub.GameServer.SaveRole;
        public const int SAVE_ROLE_RE = TypeStub.GameServer.SaveRoleRe;
        public const int GET_ROLE = TypeStub.GameServer.GetRole;
        public const int GET_ROLE_RE = TypeStub.GameServer.GetRoleRe;
        public const int GET_RANK = TypeStub.Rank.GetRank;
        public const int GET_RANK_RE = TypeStub.Rank.GetRankRe;
    }

    public static class IDPay
    {
        public const int CreateOrder = TypeStub.Payment.CreateOrder;
        public const int CheckOrder = TypeStub.Payment.CheckOrder;
        public const int CheckOrder_RE = TypeStub.Payment.CheckOrderRe;
        public const int ReportOrder = TypeStub.Payment.ReportOrder;
        public const int ReportOrder_RE = TypeStub.Payment.ReportOrderRe;
        public const int PP_CREATE_ORDER_RE = TypeStub.Payment.PPCreateOrderRe;
        public const int TB_CREATE_ORDER_RE = TypeStub.Payment.TBCreateOrderRe;
        public const int UPMP_CREATE_ORDER_RE = TypeStub.Payment.UpmpCreateOrderRe;
    }

    public static class IDProtocol
    {
        public const int ACTIVITY_CODE_VERIFY = TypeStub.ActivityCode.ActivityCodeVerify;
        public const int ACTIVITY_CODE_VERIFY_RE = TypeStub.ActivityCode.ActivityCodeVerifyRe;
    }
}
