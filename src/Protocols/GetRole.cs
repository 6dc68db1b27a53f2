/*
 * Defines the role fetch request, with default type IDGame.GET_ROLE and a long userId, and its
 * reply GetRoleRe, which holds a short retcode and a byte array of role data. Both are registered
 * in Stub.
 */
using System;

using Protocols.Util;

namespace Protocols
{
    public class GetRole:Protocol
    {
        public Int64 userId;

        public GetRole(int type)
            :base(type)
        { }

        public GetRole():this(IDGame.GET_ROLE)
        {}

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteLong(userId);
            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            userId = input.ReadLong();
            return input;
        }
    }

    public class GetRoleRe:Protocol
    {
        public GetRoleRe(int type)
            :base(type)
        {}

        public GetRoleRe():this(IDGame.GET_ROLE_RE)
        {}

        public short retcode;

        public byte[] roleData;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteBytes(roleData);
            return output;    
        }

        /// <summary>
        /// Reads roleData whatever the retcode, in the same order Serialize writes it, so a failure
        /// reply still needs the roleData entry.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            roleData = input.ReadBytes();
            return input;
        }



    }
}
