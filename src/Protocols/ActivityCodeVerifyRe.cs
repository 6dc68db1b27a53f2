/*
 * Reply to ACTIVITY_CODE_VERIFY: a short retcode, followed by a list of Gift objects only when the
 * retcode is 0.
 */
using System.Collections.Generic;
using Protocols.Util;

namespace Protocols
{
    public class ActivityCodeVerifyRe:Protocol
    {
        public ActivityCodeVerifyRe(int type)
            :base(type)
        {}

        public ActivityCodeVerifyRe():this(IDProtocol.ACTIVITY_CODE_VERIFY_RE)
        {

        }

        public short retcode { get; set; }

        public List<Gift> listGift;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            if (retcode == 0)
            {
                output.WriteList(listGift);
            }

            return output;
        }

        /// <summary>
        /// After a nonzero retcode nothing more is read, so listGift is not assigned and stays null
        /// on a new instance.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            if (retcode == 0)
            {
                listGift = input.ReadList<Gift>();
            }

            return input;
        }
    }
}
