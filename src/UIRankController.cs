/*
 * Shows a two-tab leaderboard and fetches each tab's data over HTTP once the player is logged in
 * and has a name. A tab change walks a chain of steps: login, then role lookup, then ReportScore
 * posts the local high score, then GetRank fetches the list, and finally DisplayTab builds the
 * rows. LoginManager results arrive through delegates that Start registers and OnDestroy removes.
 * Each tab's reply is cached in _rankData, so returning to a loaded tab redraws it without a new
 * request. Errors end in alerts that either close the panel or reopen the name input.
 */
using System.Collections;
using UnityEngine;

public class UIRankController : MonoBehaviour
{
    public UILabel labelTitle;
    public UIGrid grid;
    public UIScrollView scrollView;
    /// <summary>
    /// Index 0 is the single-player tab and index 1 the two-player tab; OnTabChanged matches
    /// UIToggle.current against these two.
    /// </summary>
    public UIToggle[] uiToggles = new UIToggle[2];
    public GameObject panelInput;
    public UILabel labelInput;

    /// <summary>
    /// Fixed row below the list that shows the player's own rank; it stays hidden until a reply
    /// carries selfRank.
    /// </summary>
    public UIRankCellController cellController;

    /// <summary>
    /// Set by DisplayTab so the scroll view is reset in LateUpdate, after the rebuilt grid has had
    /// its layout pass.
    /// </summary>
    private bool _isNeedResetPosition;
    private float _width;
    /// <summary>
    /// Tab currently selected; it also decides which high score ReportScore sends and whether a
    /// finished GetRank redraws the list.
    /// </summary>
    private int _which;
    /// <summary>
    /// Per-tab cache of the last successful GetRankRe; a null slot means that tab has not been
    /// loaded yet.
    /// </summary>
    private Protocols.GetRankRe[] _rankData;
    /// <summary>
    /// Name sent with the score: copied from User.Instance, or typed into labelInput when the
    /// server asks for one.
    /// </summary>
    private string _userName;

    void Start()
    {
        _rankData = new Protocols.GetRankRe[2];
        LoginManager.Instance.AddDelegateLogin(OnLoginResult);
        LoginManager.Instance.AddDelegateSaveRole(OnGetRoleResult);
        StartCoroutine(Init());
    }

    void OnDestroy()
    {
        LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
        LoginManager.Instance.RemoveDelegateSaveRole(OnGetRoleResult);
    }

    void LateUpdate()
    {
        if (_isNeedResetPosition)
        {
            scrollView.ResetPosition();
            _isNeedResetPosition = false;
        }
    }

    IEnumerator Init()
    {
        // Waits one fixed step before reading the panel's clip region, then fits the grid and the
        // self row to it.
        yield return new WaitForFixedUpdate();
        Vector4 v4 = scrollView.GetComponent<UIPanel>().baseClipRegion;
        // baseClipRegion holds centre x, centre y, width and height; only the width is used to
        // size the cells.
        _width = v4.z;
        grid.cellWidth = _width;
        // Places the grid at the top edge of the clip area; a region of (0, 0, 600, 800) puts it
        // at (0, 400).
        grid.gameObject.transform.localPosition = new Vector3(v4.x, v4.y + v4.w / 2, 0f);
        cellController.gameObject.GetComponent<UISprite>().width = (int)_width;
        NGUITools.SetActive(cellController.gameObject, false);
    }

    public void OnCloseClicked()
    {
        // Stops any pending request coroutines before the panel is destroyed at once; the login
        // delegates are released in OnDestroy.
        StopAllCoroutines();
        DestroyImmediate(gameObject);
    }

    public void OnTabChanged()
    {
        for (int i = 0; i < 2; i++)
        {
            // A toggle group also fires for the toggle being switched off; only the toggle that
            // became on is handled.
            if (UIToggle.current == uiToggles[i] && uiToggles[i].value)
            {
                _which = i;
                GameAttribute.ShowLoading();

                // Starts at the first step still missing; each later step is reached through
                // OnLoginResult, OnGetRoleResult or ReportScore.
                if (User.Instance.userInfo == null)
                {
                    LoginManager.Instance.LoginUserServer();
                }
                else if (string.IsNullOrEmpty(User.Instance.userName))
                {
                    LoginManager.Instance.GetRole();
                }
                else if(_rankData[i] == null)
                {
                    _userName = User.Instance.userName;
                    StartCoroutine(ReportScore(_which));
                }
                else
                {
                    // Cached data is redrawn immediately; DisplayTab also hides the loading
                    // indicator shown above.
                    DisplayTab();
                }

                break;
            }
        }
    }

    void DisplayTab()
    {
        GameAttribute.DismissLoading();
        // Children are destroyed from the last index down because DestroyImmediate removes each
        // one from the child list at once, which would shift the forward indexes.
        int count = grid.transform.childCount;
        for (int i = count - 1; i >= 0; i--)
        {
            DestroyImmediate(grid.transform.GetChild(i).gameObject, false);
        }

        _isNeedResetPosition = true;

        System.Collections.Generic.List<Protocols.Rank> rankList = null;
        Protocols.Rank selfRankData = null;
        if (_which == 0)
        {
            labelTitle.text = StringManager.Instance.stringMapper.rank_single;
        }
        else
        {
            labelTitle.text = StringManager.Instance.stringMapper.rank_doubel;
        }

        // Reached only after _rankData[_which] has been filled, either from the cache or by
        // GetRank.
        rankList = _rankData[_which].topRankList;
        selfRankData = _rankData[_which].selfRank;

        if (rankList != null)
        {
            count = rankList.Count;
            if (count > 0)
            {
                //填充list
                for (int i = 0; i < count; ++i)
                {
                    var cell = Instantiate(Resources.Load("Prefabs/UI/RankCell") as GameObject) as GameObject;
                    cell.transform.parent = grid.transform;
                    cell.transform.localScale = Vector3.one;
                    cell.transform.localPosition = Vector3.zero;
                    cell.GetComponent<UISprite>().width = (int)_width;
                    cell.GetComponent<UIRankCellController>().Display(i, rankList[i]);
                    // Highlights the player's own row: both the rank and a non-empty user name
                    // must match selfRank.
                    cell.GetComponent<UIRankCellController>().EnableSelf(selfRankData != null && selfRankData.rank == rankList[i].rank && !string.IsNullOrEmpty(selfRankData.userName) && selfRankData.userName.Equals(rankList[i].userName));
                }
                grid.Reposition();
                scrollView.ResetPosition();
            }
        }

        //填充个人信息
        if (selfRankData != null)
        {
            NGUITools.SetActive(cellController.gameObject, true);
            // Index -1 marks the self row rather than a position in the list.
            cellController.Display(-1, selfRankData);
            cellController.EnableSelf(true);
        }
        else
        {
            NGUITools.SetActive(cellController.gameObject, false);
        }
    }

    void OnLoginResult(int retCode)
    {
        // -1 is a network failure: both alert buttons close the panel, and userInfo is cleared so
        // the next tab change starts again from login. Codes other than -1 and 0 take no action
        // here.
        if (retCode == -1)
        {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(
                StringManager.Instance.stringMapper.net_error,
                StringManager.Instance.stringMapper.confirm,
                new EventDelegate(OnCloseClicked),
                new EventDelegate(OnCloseClicked)
                );
            User.Instance.userInfo = null;
        }
        else if (retCode == 0)
        {
            LoginManager.Instance.GetRole();
        }
    }

    void OnGetRoleResult(int retCode)
    {
        // -1 fails the role lookup as in OnLoginResult. Code 20 means the player has no name yet,
        // so the input panel asks for one and OnInputConfirmClicked resumes with ReportScore.
        if (retCode == -1)
        {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(
                StringManager.Instance.stringMapper.net_error,
                StringManager.Instance.stringMapper.confirm,
                new EventDelegate(OnCloseClicked),
                new EventDelegate(OnCloseClicked)
                );
        }
        else if (retCode == 20)
        {
            GameAttribute.DismissLoading();
            NGUITools.SetActive(panelInput, true);
        }
        else if (retCode == 0)
        {
            _userName = User.Instance.userName;
            StartCoroutine(ReportScore(_which));
        }
    }

    IEnumerator ReportScore(int which)
    {
        GameAttribute.ShowLoading();
        // Mode is the tab index plus one: tab 0 sends mode 1 with the single-player high score,
        // and tab 1 sends mode 2 with the two-player high score.
        byte mode = (byte)(which + 1);
        Protocols.Util.BinaryOutputStream output = new Protocols.Util.BinaryOutputStream();
        Protocols.SaveRole packet = new Protocols.SaveRole();
        packet.mode = mode;
        packet.os = 2;
        packet.userId = User.Instance.userInfo.userId;
        packet.userName = _userName;
        packet.score = (mode == 1) ? GameAttribute.instance.GetHighScore(GameAttribute.Mode.Single) : GameAttribute.instance.GetHighScore(GameAttribute.Mode.TwoPlayers);
        // The request body is the packet type as an int followed by the packet fields; the reply
        // is read back in the same layout.
        output.WriteInt(packet.type);
        packet.Serialize(output);
        WWW www = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        yield return www;

        int retCode = -1;
        // The loop runs at most once. Each break leaves the parse early, and retCode stays -1
        // unless the reply carried its own code.
        while (true)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("ReportScore error:" + www.error);
                break;
            }
            else
            {
                Protocols.Util.BinaryInputStream input = new Protocols.Util.BinaryInputStream(www.bytes);
                int type = input.ReadInt();
                if (type != Protocols.IDGame.SAVE_ROLE_RE)
                {
                    Debug.Log("ReportScore type error : " + type);
                    input.Close();
                    break;
                }

                Protocols.SaveRoleRe re = new Protocols.SaveRoleRe();
                re.Deserialize(input);
                // The server's code decides the alert below: 21 and 22 reopen the name input, and
                // any other non-zero code closes the panel.
                retCode = re.retcode;
                if (re.retcode != 0)
                {
                    input.Close();
                    break;
                }

                // Stores the name the server accepted, so later tab changes skip the role lookup.
                // It then chains to GetRank, which dismisses the loading indicator.
                User.Instance.userName = re.userName;
                StartCoroutine(GetRank(_which));
                input.Close();
                break;
            }
        }
        if (retCode != 0)
        {
            GameAttribute.DismissLoading();
            Debug.Log("ReportScore retcode = " + retCode);
            StringMapper stringMapper = StringManager.Instance.stringMapper;
            if (retCode == 21)
            {
                GameAttribute.ShowAlert(
                    stringMapper.error_same_name,
                    StringManager.Instance.stringMapper.confirm,
                    new EventDelegate(ShowInput),
                    new EventDelegate(OnCloseClicked)
                    );
            }
            else if (retCode == 22)
            {
                GameAttribute.ShowAlert(
                    stringMapper.error_illegal_name,
                    StringManager.Instance.stringMapper.confirm,
                    new EventDelegate(ShowInput),
                    new EventDelegate(OnCloseClicked)
                    );
            }
            else
            {
                GameAttribute.ShowAlert(
                    stringMapper.net_error,
                    StringManager.Instance.stringMapper.confirm,
                    new EventDelegate(OnCloseClicked),
                    new EventDelegate(OnCloseClicked)
                    );
            }
        }

    }

    IEnumerator GetRank(int which)
    {
        // Uses the same request and reply layout as ReportScore, with mode again the tab index
        // plus one.
        byte mode = (byte)(which + 1);
        Protocols.Util.BinaryOutputStream output = new Protocols.Util.BinaryOutputStream();
        Protocols.GetRank packet = new Protocols.GetRank();
        packet.mode = mode;
        packet.userId = User.Instance.userInfo.userId;
        output.WriteInt(packet.type);
        packet.Serialize(output);
        WWW www = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        yield return www;

        GameAttribute.DismissLoading();
        int retCode = -1;
        while (true)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("GetRank error:" + www.error);
                break;
            }
            else
            {
                Protocols.Util.BinaryInputStream input = new Protocols.Util.BinaryInputStream(www.bytes);
                int type = input.ReadInt();
                if (type != Protocols.IDGame.GET_RANK_RE)
                {
                    Debug.Log("GetRank type error " + type);
                    input.Close();
                    break;
                }

                Protocols.GetRankRe re = new Protocols.GetRankRe();
                re.Deserialize(input);
                retCode = re.retcode;
                if (re.retcode != 0)
                {
                    input.Close();
                    break;
                }

                // Cached under the tab it was requested for; if the player has switched tabs in
                // the meantime, the data is kept but not drawn.
                _rankData[which] = re;
                if (which == _which)
                {
                    DisplayTab();
                }

                input.Close();
                break;
            }
        }
        // Any failure, whether transport, wrong reply type or non-zero retcode, ends in an alert
        // that closes the panel.
        if (retCode != 0)
        {
            Debug.Log("GetRank retcode = " + retCode);
            GameAttribute.DismissLoading();
            StringMapper stringMapper = StringManager.Instance.stringMapper;
            string error = stringMapper.net_error;
            GameAttribute.ShowAlert(
                error,
                StringManager.Instance.stringMapper.confirm,
                new EventDelegate(OnCloseClicked),
                new EventDelegate(OnCloseClicked)
                );
        }
    }

    public void ShowInput()
    {
        NGUITools.SetActive(panelInput, true);
    }

    public void OnInputCloseClicked()
    {
        NGUITools.SetActive(panelInput, false);
        OnCloseClicked();
    }

    public void OnInputConfirmClicked()
    {
        NGUITools.SetActive(panelInput, false);
        // An empty name is not sent; the alert's confirm button reopens the input panel and its
        // other button closes the rank panel.
        _userName = labelInput.text;
        if (!string.IsNullOrEmpty(_userName))
        {
            StartCoroutine(ReportScore(_which));
        }
        else
        {
            GameAttribute.ShowAlert(
                StringManager.Instance.stringMapper.error_empty_name,
                StringManager.Instance.stringMapper.ok,
                new EventDelegate(ShowInput),
                new EventDelegate(OnCloseClicked)
                );
        }
    }
}
