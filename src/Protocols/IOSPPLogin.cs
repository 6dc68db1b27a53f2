/*
 * Login request with default type IDLogin.IOSPP whose body is a device id followed by a token,
 * both strings.
 */
using Protocols.Util;

namespace Protocols
{
    public class IOSPPLogin : Protocol
    {
        public IOSPPLogin(int type)
            : base(type)
        {
        }

        public IOSPPLogin()
            : this(IDLogin.IOSPP)
        { }


        public string deviceId;

        public string token;

        /// <summary>
        /// deviceId comes before token when writing and when reading.
        /// </summary>
        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteString(deviceId);
            output.WriteString(token);
            return output;
        }

        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            deviceId = input.ReadString();
            token = input.ReadString();
            return input;
        }
    }

    
}
