/*
 * Maps each int message type id to the Protocol subclass for it, so code that has read a message's
 * leading int can create the object that deserializes the rest. The table is built once in the
 * static constructor and shared by all instances, and GetInstance returns one static Stub.
 * GetProtocol returns a new instance, or null for an unknown id or a type that does not derive
 * from Protocol. GetProtocolType throws for an unknown id.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{

    /// <summary>
    /// Client 端 数据交换协议：
    /// 
    /// 交互格式： 根据协议编号发送数据 --> 客户端接收数据根据协议编号转换 --> 反序列化数据
    /// 
    /// 客户端发送数据格式： 
    /// |-- int --||--- byte[] ---|
    /// 
    /// |int|byte[]|  bye[] 对应可序列化对象的Byte[] 用以反序列化客户端提交的对象
    /// </summary>
    public class Stub
    {
        private static Stub _instance = new Stub();
        private static Dictionary<int, Type> _protocolDictionary;

        static Stub()
        {
            // Dictionary.Add throws on a duplicate key, so two id constants with the same value
            // would make this static constructor fail and leave Stub unusable with a
            // TypeInitializationException.
            _protocolDictionary = new Dictionary<int, Type>();

            #region 登录请求 & 响应
            _protocolDictionary.Add(IDLogin.DEFAULT, typeof(DefaultLogin));
            _protocolDictionary.Add(IDLogin.TAOBAO, typeof(IOSTBLogin));
            _protocolDictionary.Add(IDLogin.ANDROID_CM, typeof(AndroidCMLogin));
            _protocolDictionary.Add(IDLogin.ANDROID_MM, typeof(AndroidMMLogin));
            _protocolDictionary.Add(IDLogin.IOS91, typeof(IOS91Login));
            _protocolDictionary.Add(IDLogin.IOS, typeof(IOSLogin));
            _protocolDictionary.Add(IDLogin.IOSPP, typeof(IOSPPLogin));
            _protocolDictionary.Add(IDLogin.LOGIN_RE, typeof(LoginRe));
            #endregion

            #region 游戏请求 & 响应
            _protocolDictionary.Add(IDChallenge.CHALLENGE, typeof(Challenge));
            _protocolDictionary.Add(IDGame.SAVE_ROLE, typeof(SaveRole));
            _protocolDictionary.Add(IDGame.GET_ROLE, typeof(GetRole));
            _protocolDictionary.Add(IDChallenge.CHALLENGE_RE, typeof(ChallengeRe));
            _protocolDictionary.Add(IDGame.SAVE_ROLE_RE, typeof(SaveRoleRe));
            _protocolDictionary.Add(IDGame.GET_ROLE_RE, typeof(GetRoleRe));
            _protocolDictionary.Add(IDGame.GET_RANK, typeof(GetRank));
            _protocolDictionary.Add(IDGame.GET_RANK_RE, typeof(GetRankRe));
            _protocolDictionary.Add(IDProtocol.ACTIVITY_CODE_VERIFY, typeof(ActivityCodeVerify));
            _protocolDictionary.Add(IDProtocol.ACTIVITY_CODE_VERIFY_RE, typeof(ActivityCodeVerifyRe));
            #endregion

            #region 支付


            _protocolDictionary.Add(IDPay.CreateOrder,typeof(CreateOrder));
            _protocolDictionary.Add(IDPay.CheckOrder,typeof(CheckOrder));

            _protocolDictionary.Add(IDPay.CheckOrder_RE, typeof(CheckOrderRe));

            _protocolDictionary.Add(IDPay.ReportOrder, typeof(ReportOrder));
            _protocolDictionary.Add(IDPay.ReportOrder_RE, typeof(ReportOrderRe));

             _protocolDictionary.Add(IDPay.PP_CREATE_ORDER_RE,typeof(PPCreateOrderRe));

             _protocolDictionary.Add(IDPay.TB_CREATE_ORDER_RE, typeof(TBCreateOrderRe));
             _protocolDictionary.Add(IDPay.UPMP_CREATE_ORDER_RE,typeof(UpmpCreateOrderRe));

            #endregion

        }

        public Stub()
        {
        }

        /// <summary>
        /// 获取协议实例
        /// </summary>
        /// <returns></returns>
        public static Stub GetInstance()
        {
            return _instance;
        }


        /// <summary>
        /// 根据类型获取对应负荷类型对象
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Protocol GetProtocol(int type)
        {
            if (_protocolDictionary.ContainsKey(type))
            {
                Type protocolType = _protocolDictionary[type];

                if (protocolType.IsSubclassOf(typeof(Protocol)))
                {
                    // Uses each class's parameterless constructor, which sets that class's default
                    // type id. For example, GetProtocol(IDLogin.LOGIN_RE) returns a new LoginRe
                    // whose type is LOGIN_RE and whose retcode is -1.
                    return (Protocol)Activator.CreateInstance(protocolType);
                }
            }

            return null;
        }

        /// <summary>
        /// 根据类型获取协议对象类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Type GetProtocolType(int type)
        {
            // The indexer throws KeyNotFoundException for an id that is not in the table, whereas
            // GetProtocol returns null.
            return _protocolDictionary[type];
        }

    }
}
