/*
 * Login request with default type IDLogin.DEFAULT and a one-string body. LoginManager fills it
 * with SystemInfo.deviceUniqueIdentifier.
 */
using Protocols.Util;

namespace Protocols
{
    public class DefaultLogin : Protocol
    {
        public DefaultLogin(int type)
            : base(type)
        {
        }

        public DefaultLogin()
            : this(IDLogin.DEFAULT)
        { }

        public string deviceId;

        /// <summary>
        /// Writes just the body; the sender writes the int type first.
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
