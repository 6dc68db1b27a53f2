/*
 * Login request with default type IDLogin.ANDROID_MM whose body is just a device id string.
 */
using Protocols.Util;

namespace Protocols
{
    public class AndroidMMLogin : Protocol
    {
        public AndroidMMLogin(int type)
            : base(type)
        {
        }

        public AndroidMMLogin()
            : this(IDLogin.ANDROID_MM)
        { }

        public string deviceId;

        /// <summary>
        /// Writes the body only; the int type that precedes it on the wire is written by the
        /// sender.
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
