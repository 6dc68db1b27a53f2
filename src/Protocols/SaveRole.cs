/*
 * Defines the role save request and its reply. SaveRole writes mode and os bytes, a long userId,
 * userName and a double score. LoginManager's DoGetRole sends it with mode 1 and copies the
 * reply's userName. SaveRoleRe reads mode and userName only after a zero retcode, although its
 * Serialize always writes them.
 */
using Protocols.Util;

namespace Protocols
{
    public class SaveRole : Protocol
    {
        public byte mode;

        public byte os;

        public long userId;

        public string userName;

        public double score;

        public SaveRole(int type)
            : base(type)
        {
            
        }

        public SaveRole():this(IDGame.SAVE_ROLE)
        { }

        /// <summary>
        /// The field order mode, os, userId, userName, score must match Deserialize.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteByte(mode);
            output.WriteByte(os);
            output.WriteLong(userId);
            output.WriteString(userName);
            output.WriteDouble(score);

            return output;
        }


        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            mode = input.ReadByte();
            os = input.ReadByte();
            userId = input.ReadLong();
            userName = input.ReadString();
            score = input.ReadDouble();

            return input;
        }

    }

    public class SaveRoleRe : Protocol
    {
        public short retcode;

        public byte mode;

        public string userName;

        public SaveRoleRe(int type)
            : base(type)
        {

        }

        public SaveRoleRe()
            : this(IDGame.SAVE_ROLE_RE)
        { }

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteByte(mode);
            output.WriteString(userName);
            return output;
        }


        /// <summary>
        /// On a nonzero retcode, mode and userName are not read, so a new instance keeps 0 and
        /// null.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            if (retcode == 0)
            {
                mode = input.ReadByte();
                userName = input.ReadString();
            }

            return input;
        }

    }

}
