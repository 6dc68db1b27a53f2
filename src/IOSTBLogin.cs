/*
 * Login request message whose default type is IDLogin.TAOBAO and whose body is three strings.
 */
using Protocols.Util;

using Protocols;
public class IOSTBLogin : Protocol
{
    public IOSTBLogin(int type)
        : base(type)
    {
    }

    public IOSTBLogin()
        : this(IDLogin.TAOBAO)
    { }

    //设备ID
    public string deviceId;

    //淘宝会话
    public string token;

    //淘宝用户ID
    public string tbUserId;

    /// <summary>
    /// Writes deviceId, token, tbUserId in the same order Deserialize reads them. The int type is
    /// not written here; the sender writes it first.
    /// </summary>
    public override BinaryOutputStream Serialize(BinaryOutputStream output)
    {
        output.WriteString(deviceId);
        output.WriteString(token);
        output.WriteString(tbUserId);
        return output;
    }

    public override BinaryInputStream Deserialize(BinaryInputStream input)
    {
        deviceId = input.ReadString();
        token = input.ReadString();
        tbUserId = input.ReadString();
        return input;
    }
}
