/*
 * Switches between four setting containers driven by a toggle group, starting on tab 0.
 */
using UnityEngine;

public class UISettingController : MonoBehaviour
{
    public UIToggle[] uiToggles = new UIToggle[4];
    public GameObject[] container = new GameObject[4];
    private int _tabIndex = 0;

	void Start ()
	{
        uiToggles[_tabIndex].value = true;
	}
	
	public void OnCloseClicked()
	{
        Object.Destroy(gameObject);
	}

    public void OnTabChanged()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (UIToggle.current == uiToggles[i] && UIToggle.current.value)
            {
                DisplayTab(i);
                break;
            }
        }
    }

    /// <summary>
    /// Shows the chosen container first, then hides the previous one only when it differs, so
    /// reselecting the current tab leaves it visible.
    /// </summary>
    void DisplayTab(int which)
    {
        NGUITools.SetActive(container[which], true);
        if (_tabIndex != which)
        {
            NGUITools.SetActive(container[_tabIndex], false);
            _tabIndex = which;
        }
    }
}
