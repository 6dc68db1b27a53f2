/*
 * Pages through fixed help entries, showing one title and body at a time with a 1-based page
 * counter. GoLeft and GoRight move the page within range and redraw it, and the scroll panel
 * returns to the top both immediately and again in LateUpdate.
 */
using UnityEngine;
public class UISettingContainer_1 : MonoBehaviour
{
    public UIScrollView scrollView;
    public UILabel labelTitle;
    public UILabel labelContent;
    public UILabel labelPage;

    #region 策划文案

    private string[] titleArray = new string[]
    {
        "增益道具",
        "负面道具",
        "开局使用道具",
    };
    /// <summary>
    /// Must have at least as many entries as titleArray, since the page count comes from titleArray
    /// alone.
    /// </summary>
    private string[] contenteArray = new string[]
    {
        "筹码：一定时间内金币双倍出现" + "\n\n" +
        "防毒面具：保护玩家的防护罩抵挡一次伤害" + "\n\n" +
        "章鱼：超强的吸力让赛道上金币无处可藏",

        "铁裤衩：下滑动作一定时间内被禁止操作" + "\n\n" +
        "达斯王：速度成倍增加，你有能力驾驭它吗？",

        "飞行心：开局无视一切飞行一段距离" + "\n\n" +
        "爱情魔法球-男：不限时防护罩，猛男专用款哦" + "\n\n" +
        "爱情魔法球-女：不限时防护罩，美女专用款哦",
    };

    #endregion

    private int _page;
    private int _pageCount;
    private bool _isNeedReset;

	// Use this for initialization
	void Start ()
	{
        _page = 0;
        _pageCount = titleArray.Length;
        _isNeedReset = false;
        Display(_page);
	}

    void LateUpdate()
    {
        if (_isNeedReset)
        {
            ResetOffset();
            _isNeedReset = false;
        }
    }

    public void GoLeft()
    {
        // Pages run from 0 to _pageCount - 1; with three pages, GoRight on page 2 or GoLeft on
        // page 0 does nothing.
        if (_page > 0)
        {
            --_page;
            _isNeedReset = true;
            Display(_page);
        }
    }

    public void GoRight()
    {
        if (_page < _pageCount - 1)
        {
            ++_page;
            _isNeedReset = true;
            Display(_page);
        }
    }

    void Display(int page)
    {
        // The counter is shown 1-based: page 0 of three reads 1/3.
        labelPage.text = (_page + 1) + "/" + _pageCount;
        labelTitle.text = titleArray[_page];
        labelContent.text = contenteArray[_page];
        ResetOffset();
    }

    void ResetOffset()
    {
        // Keeps the horizontal clip offset and zeroes the vertical one, which scrolls the body
        // back to its top.
        Vector2 offset = scrollView.gameObject.GetComponent<UIPanel>().clipOffset;
        scrollView.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(offset.x, 0f);
    }
}
