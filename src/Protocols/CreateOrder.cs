/*
 * Order creation request with default type IDPay.CreateOrder whose body is userId (long),
 * commodityId (int), totalFee (float) and platform (int), in that order.
 */
using System;

using Protocols.Util;


namespace Protocols
{
    public class CreateOrder : Protocol
    {
        public CreateOrder(int type)
            : base(type)
        { }

        public CreateOrder()
            : this(IDPay.CreateOrder)
        {

        }

        public Int64 userId;

        public int commodityId { get; set; }

        public float totalFee { get; set; }

        public int platform { get; set; }


        /// <summary>
        /// Same layout as ReportOrder; only the default type id tells the two apart.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteLong(userId);
            output.WriteInt(commodityId);
            output.WriteFloat(totalFee);
            output.WriteInt(platform);
            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            userId = input.ReadLong();
            commodityId = input.ReadInt();
            totalFee = input.ReadFloat();
            platform = input.ReadInt();
            return input;
        }
    }
}
