/*
 * Game-server challenge request with default type IDChallenge.CHALLENGE, carrying a long userId
 * and a string token. LoginManager fills both from the login reply.
 */
using System;
using Protocols.Util;

namespace Protocols
{
    public class Challenge : Protocol
    {
        public Int64 userId;
        public string token;

        public Challenge(int type)
            : base(type)
        { }

        public Challenge()
            : this(IDChallenge.CHALLENGE)
        { }

        /// <summary>
        /// The order is userId then token when writing and when reading.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteLong(userId);
            output.WriteString(token);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            userId = input.ReadLong();
            token = input.ReadString();
            return input;
        }
    }
}
