/*
 * Runs the four-tab activity window through the static instance. Start selects the initial tab's
 * toggle and may hide tab 1 and shift the later toggles up. It shows tab 3 when any gift is
 * active. Toggle changes call OnTabChanged, which shows the matching container, hides the previous
 * one and copies the toggle's label into the title. Destroying the window sets tagBack to
 * TAG_QUIT.
 */
using UnityEngine;

public class UIActivityController : MonoBehaviour
{
    private const int Count_Tab = 4;
    public static UIActivityController instance = null;
    public UIToggle[] uiToggles = new UIToggle[Count_Tab];
    public GameObject[] container = new GameObject[Count_Tab];
    public UILabel labelTitle;
    public Transform leftTop;
    public Transform rightBottom;

    private int _tabIndex = 0;

    private void Start()
    {
        instance = this;
        GameAttribute.instance.tagBack = Config.TAG_NOTHING;
        // SetDefaultTab only takes effect if called before Start runs.
        uiToggles[_tabIndex].value = true;

        if (!Config.isNeedShowActivityCode)
        {
            NGUITools.SetActive(uiToggles[1].gameObject, false);
            // Tab 3 takes tab 2's old position before tab 2 moves into tab 1's slot; reversing
            // these lines would stack them both on tab 1's slot.
            uiToggles[3].transform.localPosition = uiToggles[2].transform.localPosition;
            uiToggles[2].transform.localPosition = uiToggles[1].transform.localPosition;
        }
        
        if (ItemManager.Instance.IsFreeGiftAlive() || ItemManager.Instance.IsGiftListAlive() || ItemManager.Instance.IsGiftAlive())
        {
            NGUITools.SetActive(uiToggles[3].gameObject, true);
        }
    }

    private void OnDestroy()
    {
        instance = null;
        GameAttribute.instance.tagBack = Config.TAG_QUIT;
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    public void SetDefaultTab(int which)
    {
        _tabIndex = which;
    }

    public void OnCloseClicked()
    {
        Destroy(gameObject);
    }

    public void OnTabChanged()
    {
        for (int i = 0; i < Count_Tab; i++)
        {
            if (UIToggle.current == uiToggles[i] && UIToggle.current.value)
            {
                DisplayTab(i);
                // Line breaks in the toggle label are removed so the title fits on one line.
                labelTitle.text = UIToggle.current.GetComponentInChildren<UILabel>().text.Replace("\n", string.Empty);
                break;
            }
        }
    }

    void DisplayTab(int which)
    {
        NGUITools.SetActive(container[which], true);
        // The old container is hidden only when it differs, so showing the current tab again
        // doesn't hide it.
        if (_tabIndex != which)
        {
            NGUITools.SetActive(container[_tabIndex], false);
            _tabIndex = which;
        }
        InitWebView();
    }

    private void InitWebView()
    {
    }
}
