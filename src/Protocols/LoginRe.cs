/*
 * Login reply whose contents LoginManager stores in User.Instance.userInfo. It carries the user id
 * and token for the game-server challenge, several server URLs, the server's current time, and
 * resource and install package URLs with their versions. Deserialize reads all fourteen fields in
 * a fixed order whatever the retcode, unlike replies such as SaveRoleRe that stop after a nonzero
 * retcode.
 */
using Protocols.Util;

namespace Protocols
{
    public class LoginRe : Protocol
    {
        public LoginRe(int type)
            : base(type)
        {
            this.retcode = -1; //-1 表示客户端调用失败
        }

        public LoginRe()
            : this(IDLogin.LOGIN_RE)
        { }

        public short retcode { get; set; }

        public long userId { get; set; }

        public string token { get; set; }

        /// <summary>
        /// LoginManager uses gameserver directly as the URL for challenge and role requests.
        /// </summary>
        public string gameserver { get; set; }

        public string payserver { get; set; }

        public int saveRolePeriod { get; set; }

        public byte enableGameServer { get; set; }

        public string adsUrl { get; set; }

        public string activityUrl { get; set; }

        /// <summary>
        /// LoginManager saves this as a string in PlayerPrefs alongside the local login time.
        /// </summary>
        public long currentServerTime { get; set; }

        //资源url
        public string resourceUrl;

        //资源版本
        public string resourceVersion;

        //安装包url
        public string installUrl;

        //安装包版本
        public int installVersion;

        public override BinaryOutputStream Serialize(BinaryOutputStream output)
        {
            output.WriteShort(retcode);
            output.WriteLong(userId);
            output.WriteString(token);
            output.WriteString(gameserver);
            output.WriteString(payserver);
            output.WriteInt(saveRolePeriod);
            output.WriteByte(enableGameServer);
            output.WriteString(adsUrl);
            output.WriteString(activityUrl);
            output.WriteLong(currentServerTime);
            output.WriteString(resourceUrl);
            output.WriteString(resourceVersion);
            output.WriteString(installUrl);
            output.WriteInt(installVersion);
            return output;
        }

        /// <summary>
        /// Must mirror Serialize field by field. For example, adding a field before resourceUrl
        /// would shift resourceVersion and break the version comparison in
        /// LoginManager.UpdateResource.
        /// </summary>
        public override BinaryInputStream Deserialize(BinaryInputStream input)
        {
            retcode = input.ReadShort();
            userId = input.ReadLong();
            token = input.ReadString();
            gameserver = input.ReadString();
            payserver = input.ReadString();
            saveRolePeriod = input.ReadInt();
            enableGameServer = input.ReadByte();
            adsUrl = input.ReadString();
            activityUrl = input.ReadString();
            currentServerTime = input.ReadLong();
            resourceUrl = input.ReadString();
            resourceVersion = input.ReadString();
            installUrl = input.ReadString();
            installVersion = input.ReadInt();
            return input;
        }
    }
}
