/*
 * Runs the client's startup network sequence from a scene singleton. On Start it posts a device-id
 * login and stores a successful LoginRe in User.Instance.userInfo, then challenges the game server
 * and checks the downloaded resources. Each request runs as a coroutine that sends an int message
 * type and then the serialized message body through WWW, waits for the reply, checks the reply's
 * leading type and retcode, and passes the retcode to the registered delegates. Challenge,
 * DoGetRole and DownloadResource read userId, token, gameserver and resource fields from userInfo,
 * so a login must succeed before they run. Resources are reused when the saved version matches and
 * the activity list has content; otherwise a zip is downloaded and extracted.
 */
using UnityEngine; 
using System.Collections;
using Protocols;
using Protocols.Util;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class LoginManager : MonoBehaviour 
{
    /// <summary>
    /// Each callback receives the reply's retcode, or -1 when the request failed or the reply had
    /// the wrong type before a retcode was parsed.
    /// </summary>
    public delegate void DelegateLogin(int retCode);
    public delegate void DelegateChallenge(int retCode);
    public delegate void DelegateSaveRole(int retCode);

    /// <summary>
    /// Set in Awake, so Instance is null until a LoginManager has awoken, and a later Awake
    /// replaces it.
    /// </summary>
    private static LoginManager _instance = null;

    //标志是否正在登录,避免重复提交登录
    private bool _isLogining = false;

    /// <summary>
    /// Becomes true when the first DoLogin finishes, so only the first completed login can raise
    /// the network error alert.
    /// </summary>
    private bool _hasShowLoginResult = false;

    private DelegateLogin _delegateLogin = null;
    private DelegateChallenge _delegateChallenge = null;
    private DelegateSaveRole _delegateSaveRole = null;

    /// <summary>
    /// Delegates are multicast: adding the same handler twice runs it twice per notification until
    /// it is removed twice.
    /// </summary>
    public void AddDelegateLogin(DelegateLogin d)
    {
        _delegateLogin += d;
    }

    public void RemoveDelegateLogin(DelegateLogin d)
    {
        _delegateLogin -= d;
    }

    /// <summary>
    /// The null check skips the call when no handler is registered, because invoking a null
    /// delegate throws.
    /// </summary>
    private void NotifyDelegateLogin(int retCode)
    {
        if (_delegateLogin != null)
        {
            _delegateLogin(retCode);
        }
    }

    public void AddDelegateChallenge(DelegateChallenge d)
    {
        _delegateChallenge += d;
    }

    public void RemoveDelegateChallenge(DelegateChallenge d)
    {
        _delegateChallenge -= d;
    }

    private void NotifyDelegateChallenge(int retCode)
    {
        if (_delegateChallenge != null)
        {
            _delegateChallenge(retCode);
        }
    }

    public void AddDelegateSaveRole(DelegateSaveRole d)
    {
        _delegateSaveRole += d;
    }

    public void RemoveDelegateSaveRole(DelegateSaveRole d)
    {
        _delegateSaveRole -= d;
    }

    private void NotifyDelegateSaveRole(int retCode)
    {
        if(_delegateSaveRole != null)
        {
            _delegateSaveRole(retCode);
        }
    }

    /// <summary>
    /// The static Instance of LoginManager.
    /// </summary>
    public static LoginManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The MonoBehaviour Awake method.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The MonoBehaviour Start method.
    /// </summary>
    private void Start()
    {
        // Login starts DoLogin without setting _isLogining, so only logins begun through
        // LoginUserServer block each other.
        Init();
        Login();
    }

    private void Init()
    {
    }

    /// <summary>
    /// 登录
    /// </summary>
    private void Login()
    {
        StartCoroutine(DoLogin());
    }

    /// <summary>
    /// 登录 返回商城界面自动调用
    /// </summary>
    public void LoginUserServer()
    {
        // DoLogin clears the flag as soon as the reply or error arrives, before parsing, so a new
        // call is accepted from that point on.
        if (_isLogining)
        {
            return;
        }
        _isLogining = true;

        StartCoroutine(DoLogin());
    }

    /// <summary>
    /// 登录验证
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoLogin()
    {
        // The body is the int type followed by the serialized DefaultLogin, the int-then-bytes
        // layout that Stub describes.
        BinaryOutputStream output = new BinaryOutputStream();

        //COMUMON
        int type = IDLogin.DEFAULT;
        DefaultLogin login = new DefaultLogin(type);
        login.deviceId = SystemInfo.deviceUniqueIdentifier;
        output.WriteInt(login.type);
        login.Serialize(output);

        // Supplying a byte body makes WWW send a POST to the login URL.
        WWW data = new WWW(Consts.URL_LOGIN, output.ToBytes());

        // Yielding the WWW suspends the coroutine until the request completes or fails.
        yield return data; // Wait until the download is done	

        _isLogining = false;
        // Stays -1 when the request errors or the reply type is wrong.
        int retCode = -1;

        // The loop body runs once. Each break acts as an early exit to the notify-and-alert code
        // after the loop.
        while (true)
        {
            if (!string.IsNullOrEmpty(data.error))
            {
                Debug.Log("DoLogin Error:" + data.error);
                break;
            }

            byte[] bytes = data.bytes;
            BinaryInputStream input = new BinaryInputStream(bytes);
            type = input.ReadInt();

            // Any leading type other than LOGIN_RE is logged and handled as a failure.
            if (type != IDLogin.LOGIN_RE)
            {
                Debug.Log("DoLogin type error : " + type);
                input.Close();
                break;
            }

            LoginRe loginRe = new LoginRe();
            loginRe.Deserialize(input);

            retCode = loginRe.retcode;
            // A nonzero retcode is kept and passed on to the delegates and the alert check.
            if (retCode != 0)
            {
                Debug.Log("DoLogin retCode : " + retCode);
                input.Close();
                break;
            }

            // 登录数据
            User.Instance.userInfo = loginRe;

            // 获取当前服务器时间
            PlayerPrefs.SetString("CurrentServerTimeKey", User.Instance.userInfo.currentServerTime.ToString());
            // 获取当前本地时间
            int timestamp = GameAttribute.ConvertDateTimeInt(System.DateTime.Now);
            PlayerPrefs.SetString("LoginLocalTimeKey", timestamp.ToString());

            // 登录成功检测是否有登录礼包
            if (HomeController.instance!=null && User.Instance.CheckLoginReward() && !Config.hasPopupWindowLoginRewardShowed)
            {
                    GameAttribute.ShowLoginReward();
            }

            // Both calls read the userInfo stored above, so they must stay after that assignment.
            // LoginGameServer only starts a coroutine, so UpdateResource runs without waiting for
            // the challenge.
            LoginGameServer();
            UpdateResource();
            input.Close();
            break;
        }

        // Delegates are notified on every outcome, with 0 meaning success.
        NotifyDelegateLogin(retCode);

        if ((retCode != 0) && !_hasShowLoginResult)
        {
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.ok);
        }

        _hasShowLoginResult = true;
    }

    private void DidKYCheckUpdate()
    {
        Application.LoadLevel("Home");
    }

    public void LoginGameServer()
    {
        StartCoroutine(Challenge());
    }

    /// <summary>
    /// 游戏登录
    /// </summary>
    /// <returns></returns>
    private IEnumerator Challenge()
    {
        // Sends the userId and token from the stored login reply to the gameserver URL that login
        // returned. Success is a CHALLENGE_RE reply with retcode 0; nothing else is kept from it.
        BinaryOutputStream output = new BinaryOutputStream();

        Challenge challenge = new Challenge();
        challenge.userId = User.Instance.userInfo.userId;
        challenge.token = User.Instance.userInfo.token;
        output.WriteInt(challenge.type);
        challenge.Serialize(output);

        WWW data = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        yield return data; // Wait until the download is done	

        int retCode = -1;
        while (true)
        {
            if (!string.IsNullOrEmpty(data.error))
            {
                Debug.Log("Challenge Error:" + data.error);
                break;
            }
                byte[] bytes = data.bytes;
                BinaryInputStream input = new BinaryInputStream(bytes);
                int type = input.ReadInt();

                if (type != IDChallenge.CHALLENGE_RE)
                {
                    Debug.Log("Challenge type error : " + type);
                    input.Close();
                    break;
                }

                ChallengeRe challengeRe = new ChallengeRe();
                challengeRe.Deserialize(input);

                retCode = challengeRe.retcode;
                if (retCode != 0)
                {
                    Debug.Log("Challenge retCode : " + retCode);
                    input.Close();
                    break;
                }

                input.Close();
            
            break;
        }

        NotifyDelegateChallenge(retCode);
    }

    /// <summary>
    /// 读取角色
    /// </summary>
    /// <returns></returns>
    public void GetRole()
    {
        StartCoroutine(DoGetRole());
    }

    /// <summary>
    /// 读取角色
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoGetRole()
    {
        // Reads the role by sending a SaveRole message with mode 1, a single-space userName and a
        // zero score. On retcode 0 the reply's userName is copied to User.Instance.
        BinaryOutputStream output = new BinaryOutputStream();

        SaveRole saveRole = new SaveRole();
        saveRole.mode = 1;
        saveRole.os = 2;
        saveRole.userId = User.Instance.userInfo.userId;
        saveRole.userName = " ";
        saveRole.score = 0;
        output.WriteInt(saveRole.type);
        saveRole.Serialize(output);

        WWW data = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        yield return data; // Wait until the download is done	

        int retCode = -1;
        while (true)
        {
            if (!string.IsNullOrEmpty(data.error))
            {
                Debug.Log("DoGetRole Error:" + data.error);
                break;
            }
          
                byte[] bytes = data.bytes;
                BinaryInputStream input = new BinaryInputStream(bytes);
                int type = input.ReadInt();

                // Expects SAVE_ROLE_RE, the reply type that matches the SaveRole request above.
                if (type != IDGame.SAVE_ROLE_RE)
                {
                    Debug.Log("DoGetRole type error : " + type);
                    input.Close();
                    break;
                }

                SaveRoleRe saveRoleRe = new SaveRoleRe();
                saveRoleRe.Deserialize(input);

                retCode = saveRoleRe.retcode;
                if (retCode != 0)
                {
                    Debug.Log("DoGetRole retCode : " + retCode);
                    input.Close();
                    break;
                }

                User.Instance.userName = saveRoleRe.userName;

                input.Close();
           
            break;
        }

        // Handlers get 0 on success, the server retcode on refusal, or -1 on a transport or type
        // error.
        NotifyDelegateSaveRole(retCode);
    }

    /// <summary>
    /// 更新游戏资源检测
    /// </summary>
    public void UpdateResource()
    {
        //有更新过本地资源
        if(PlayerPrefs.HasKey(Config.RESOURCE_VERSION))
        {
            try
            {
                string key = PlayerPrefs.GetString(Config.RESOURCE_VERSION);
                //如果资源版本匹配
                if (key.Equals(User.Instance.userInfo.resourceVersion))
                {
                    string itemList = File.ReadAllText(Config.ACTIVITY_LIST_PATH);
                    if (!string.IsNullOrEmpty(itemList))
                    {
                        ItemManager.Instance.ParseActivity(itemList);
                        return;
                    }
                }
                else
                {
                    Config.ResetActivty();
                }
            }
            catch(System.Exception e)
            {
                Debug.LogError(e);    
            }
        }

        // Deleting the saved version before downloading means an interrupted download leaves no
        // version recorded, so the next check downloads again.
        PlayerPrefs.DeleteKey(Config.RESOURCE_VERSION);
        StartCoroutine(DownloadResource());
    }


    /// <summary>
    /// 下载更新资源
    /// </summary>
    /// <returns></returns>
  
    private IEnumerator DownloadResource()
    {
        // The version is appended directly to resourceUrl; for example, resourceUrl "R/" with
        // version "5" gives "R/5".
        string resourceUrl = User.Instance.userInfo.resourceUrl + User.Instance.userInfo.resourceVersion;

        WWW data = new WWW(resourceUrl);
        yield return data;

        if (string.IsNullOrEmpty(data.error))
        {
            try
            {
                byte[] bytes = data.bytes;
                string directory = Config.RESOURCE_PATH;
                Directory.CreateDirectory(directory);

                // Each file is written to RESOURCE_PATH + platform + "_" + entry name. baseFolder
                // is the folder that holds that prefix, ending in a separator, so the StartsWith
                // check below cannot match a sibling folder whose name merely begins the same.
                string entryPrefix = directory + PlatformManager.platform + "_";
                string baseFolder = Path.GetDirectoryName(Path.GetFullPath(entryPrefix));
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFolder += Path.DirectorySeparatorChar;
                }

                MemoryStream memoryStream = new MemoryStream(bytes);
                using(ZipInputStream zipStream = new ZipInputStream(memoryStream))
                {
                    ZipEntry zipEntry = null;
                    while((zipEntry = zipStream.GetNextEntry()) != null)
                    {
                        string binPath = entryPrefix + zipEntry.Name;
                        // An entry whose full path, after resolving segments such as "..", falls
                        // outside baseFolder is logged and skipped.
                        if (!Path.GetFullPath(binPath).StartsWith(baseFolder, System.StringComparison.Ordinal))
                        {
                            UnityEngine.Debug.Log("Skip zip entry:" + zipEntry.Name);
                            continue;
                        }

                        string directoryName = Path.GetDirectoryName(zipEntry.Name);
                        string fileName = Path.GetFileName(zipEntry.Name);
                        // Folders are created for entries in subfolders. An entry with an empty
                        // file name is a directory entry and writes no file.
                        if(directoryName.Length>0)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(binPath));
                        }

                        if(fileName != string.Empty)
                        {
                            using (FileStream streamWriter = File.Create(binPath))
                            {
                                // Copies the current entry in 2048-byte chunks.
                                // ZipInputStream.Read returns 0 at the end of this entry, which
                                // ends the loop.
                                int size = 2048;
                                byte[] buffer = new byte[2048];
                                while (true)
                                {
                                    size = zipStream.Read(buffer, 0, buffer.Length);

                                    if (size > 0) streamWriter.Write(buffer, 0, size);
                                    else break;
                                }
                            }
                        }
                    }
                }

                // The version is recorded only after every entry has been written, so a failure
                // during extraction leaves it unset and forces another download.
                if (User.Instance.userInfo != null)
                {
                    PlayerPrefs.SetString(Config.RESOURCE_VERSION, User.Instance.userInfo.resourceVersion.ToString());
                    string itemList = File.ReadAllText(Config.ACTIVITY_LIST_PATH);
                    ItemManager.Instance.ParseActivity(itemList);
                }
                else
                {
                    UnityEngine.Debug.Log("Error:" + data.error);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("Exception:" + ex);
            }
        }
        else
        {
            UnityEngine.Debug.Log("Error:" + data.error);
        }
    }
}
