/*
 * Reply to ReportOrder with default type IDPay.ReportOrder_RE whose body is only a short retcode.
 */
using Protocols.Util;

namespace Protocols
{
    public class ReportOrderRe : Protocol
    {
        public ReportOrderRe(int type)
            : base(type)
        {
        }

        public ReportOrderRe()
            : this(IDPay.ReportOrder_RE)
        {

        }

        public short retcode;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);

            return output;
        }

        /// <summary>
        /// Reads just the two-byte retcode that Serialize writes.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();

            return input;
        }
    }
}
