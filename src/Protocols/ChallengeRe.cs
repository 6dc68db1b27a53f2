/*
 * Challenge reply whose only content is a short retcode; LoginManager treats 0 as success.
 */
using Protocols.Util;

namespace Protocols
{
    public class ChallengeRe : Protocol
    {
        public short retcode;

        public ChallengeRe(int type)
            : base(type)
        { }

        public ChallengeRe()
            : this(IDChallenge.CHALLENGE_RE)
        { }

        /// <summary>
        /// Both methods handle just the two-byte retcode.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            return input;
        }
    }
}
