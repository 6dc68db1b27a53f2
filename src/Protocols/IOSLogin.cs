/*
 * Login request with default type IDLogin.IOS whose body is one device id string.
 */
using Protocols.Util;

namespace Protocols
{
    public class IOSLogin : Protocol
    {
        public IOSLogin(int type)
            : base(type)
        {
        }

        public IOSLogin()
            : this(IDLogin.IOS)
        { }

        public string deviceId;

        /// <summary>
        /// Writes the body alone; the sender puts the int type in front.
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
