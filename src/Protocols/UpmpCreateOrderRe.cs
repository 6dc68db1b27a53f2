/*
 * Order creation reply with default type IDPay.UPMP_CREATE_ORDER_RE. Its layout is the
 * PPCreateOrderRe layout of retcode and orderId with a trailing string tn.
 */
using Protocols.Util;

namespace Protocols
{
    public class UpmpCreateOrderRe : Protocol
    {
        public UpmpCreateOrderRe(int type)
            : base(type)
        {
        }


        public UpmpCreateOrderRe()
            : this(IDPay.UPMP_CREATE_ORDER_RE)
        { }


        public short retcode;

        public long orderId;

        public string tn;


        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteLong(orderId);

            output.WriteString(tn);
            return output;
        }

        /// <summary>
        /// All three fields are read in write order whatever the retcode.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            orderId = input.ReadLong();
            tn = input.ReadString();
            return input;
        }
    }
}
