/*
 * Login request with default type IDLogin.ANDROID_CM whose whole body is a single device id
 * string.
 */
using Protocols.Util;


namespace Protocols
{
    public class AndroidCMLogin : Protocol
    {
        public AndroidCMLogin(int type)
            : base(type)
        {
        }

        public AndroidCMLogin()
            : this(IDLogin.ANDROID_CM)
        { }

        public string deviceId;

        /// <summary>
        /// Writes only the body; the sender writes the int type in front of it.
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
