/*
 * Request message with default type IDProtocol.ACTIVITY_CODE_VERIFY that carries a long user id
 * and an activation code string.
 */
using System;
using Protocols.Util;

namespace Protocols
{
    public class ActivityCodeVerify:Protocol
    {
        public ActivityCodeVerify(int type)
            :base(type)
        {}

        public ActivityCodeVerify():this(IDProtocol.ACTIVITY_CODE_VERIFY)
        {}

        public Int64 userId { get; set; }

        //激活码
        public string activityCode { get; set; }

        /// <summary>
        /// userId is written before activityCode, and Deserialize reads them in the same order, so
        /// both sides must agree on that order.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteLong(userId);
            output.WriteString(activityCode);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            userId = input.ReadLong();
            activityCode = input.ReadString();
            
            return input;
        }
    }
}
