/*
 * Login request with default type IDLogin.IOS91 whose body is one device id string.
 */
using Protocols.Util;

namespace Protocols
{
    public class IOS91Login : Protocol
    {
        public IOS91Login(int type)
            : base(type)
        {
        }

        public IOS91Login()
            : this(IDLogin.IOS91)
        { }

        public string deviceId;

        /// <summary>
        /// Only the body is written; the int type is written before it by the sender.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteString(deviceId);
            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            deviceId = input.ReadString();
            return input;
        }
    }
}
