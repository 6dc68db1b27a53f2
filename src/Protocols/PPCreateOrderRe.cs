/*
 * Order creation reply with default type IDPay.PP_CREATE_ORDER_RE, holding a short retcode and a
 * long orderId. Both are read whatever the retcode.
 */
using Protocols.Util;

namespace Protocols
{
    public class PPCreateOrderRe : Protocol
    {
        public PPCreateOrderRe(int type)
            : base(type)
        {
        }

        
        public PPCreateOrderRe()
            : this(IDPay.PP_CREATE_ORDER_RE)
        { }

        /// <summary>
        /// 错误码
        /// </summary>
        public short retcode;

        /// <summary>
        /// 自己诗诗那种的订单ID
        /// </summary>
        public long orderId;


        /// <summary>
        /// Same layout as TBCreateOrderRe; only the type id differs, and Stub maps each id to its
        /// own class.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);

            output.WriteLong(orderId);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            orderId = input.ReadLong();
            return input;
        }
    }
}
