using System;

#region 序列化
using Protocols;
using Protocols.Util;

#endregion

namespace Protocols
{
    /// <summary>
    /// Base class for binary protocol messages (contains the parameter values for the request).
    /// </summary>
    public abstract class Protocol : ISerializable, ICloneable
    {
        /// <summary>
        /// Creates a new instance of the Protocol class.
        /// </summary>
        public Protocol(int type)
        {
            this.type = type;
        }

        public Protocol()
            :this(0)
        {}

        public int type
        {
            get;
            set;
        }

        public virtual BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            return output;
        }

        public virtual BinaryInputStream Deserialize(BinaryInputStream input)
        {
            return input;
        }

        /// <summary>
        /// Create a copy of this protocol.
        /// </summary>
        /// <returns>
        /// A Clone of this protocol instance.
        /// </returns>
        public Protocol Clone()
        {
            return (Protocol)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
