/*
 * Defines a payment order status query and its reply. CheckOrder sends two longs, userId then
 * orderId, under IDPay.CheckOrder. CheckOrderRe, under IDPay.CheckOrder_RE, carries a short
 * retcode, a long orderId and a status byte.
 */
using System;

using Protocols.Util;

namespace Protocols
{
    public class CheckOrder : Protocol
    {
        public CheckOrder(int type)
            : base(type)
        { }

        public CheckOrder()
            : this(IDPay.CheckOrder)
        {
        }

        public Int64 userId;

        public Int64 orderId;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteLong(userId);
            output.WriteLong(orderId);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            userId = input.ReadLong();
            orderId = input.ReadLong();

            return input;
        }
    }


    public class CheckOrderRe : Protocol
    {
        public CheckOrderRe(int type)
            : base(type)
        {
        }

        public CheckOrderRe()
            : this(IDPay.CheckOrder_RE)
        { }

        public short retcode;

        public Int64 orderId;

        public byte status;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteLong(orderId);
            output.WriteByte(status);

            return output;
        }

        /// <summary>
        /// Reads all three fields even when retcode is nonzero, matching Serialize, so a failure
        /// reply still has to carry orderId and status.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            orderId = input.ReadLong();
            status = input.ReadByte();

            return input;
        }
    }
}
