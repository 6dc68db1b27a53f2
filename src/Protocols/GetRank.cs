/*
 * Defines the leaderboard request and reply. Rank is one entry: an os byte, userName, a double
 * score and an int rank; the reply uses it for its selfRank and for each item of its top list.
 * GetRank sends mode, userId and topN, which defaults to 20. GetRankRe reads mode, selfRank and
 * topRankList only when retcode is 0.
 */
using System;
using System.Collections.Generic;

using Protocols.Util;

namespace Protocols
{
    public class Rank : Protocol
    {
        public byte os;
        public string userName;
        public double score;
        public int rank;

        /// <summary>
        /// Rank has no message type id; the base Protocol() constructor sets type to 0.
        /// </summary>
        public Rank()
        {
        }

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteByte(os);
            output.WriteString(userName);
            output.WriteDouble(score);
            output.WriteInt(rank);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            os = input.ReadByte();
            userName = input.ReadString();
            score = input.ReadDouble();
            rank = input.ReadInt();

            return input;
        }
    }


    public class GetRank:Protocol
    {
        public byte mode;

        public Int64 userId;

        // 排行榜显示topN条数据
        public int topN = 20;


        public GetRank(int type)
            :base(type)
        {}

        public GetRank():this(IDGame.GET_RANK)
        {}

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteByte(mode);
            output.WriteLong(userId);
            output.WriteInt(topN);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            mode = input.ReadByte();
            userId = input.ReadLong();
            topN = input.ReadInt();

            return input;
        }
    }

    public class GetRankRe:Protocol
    {
        /// <summary>
        /// retcode starts at -1, so an instance not yet filled from input reports a nonzero
        /// retcode.
        /// </summary>
        public GetRankRe(int type)
            :base(type)
        {
            this.retcode = -1;
        }

        public GetRankRe():this(IDGame.GET_RANK_RE)
        {}

        public short retcode { get; set; }

        public byte mode { get; set; }

        public Rank selfRank { get; set; }

        public List<Rank> topRankList { get; set; }

        /// <summary>
        /// Serialize writes every field whatever the retcode, while Deserialize stops after the
        /// retcode unless it is 0.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteByte(mode);

            output.WriteObject(selfRank);
            output.WriteList(topRankList);

            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            if (retcode == 0)
            {
                mode = input.ReadByte();

                selfRank = input.ReadObject<Rank>();
                topRankList = input.ReadList<Rank>();
            }

            return input;
        }
    }
}
