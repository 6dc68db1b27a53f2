/*
 * Fills one leaderboard row from a Protocols.Rank and switches its background between the normal
 * and self-highlight sprites.
 */
using UnityEngine;

public class UIRankCellController : MonoBehaviour
{
    public UISprite background;
    public UILabel labelRank;
    public UISprite rankIcon;
    public UILabel labelName;
    public UILabel labelScore;
    public UISprite scoreSprite;

    /// <summary>
    /// An os of 1 picks score_ios and any other value picks score_android. Ranks 1 to 3 each get
    /// their own icon sprite, and all other ranks hide the icon.
    /// </summary>
    public void Display(int index, Protocols.Rank model)
    {
        int rank = model.rank;
        labelRank.text = rank + string.Empty;
        labelName.text = model.userName;
        labelScore.text = model.score + string.Empty;
        if (model.os == 1)
        {
            scoreSprite.spriteName = "score_ios";
        }
        else
        {
            scoreSprite.spriteName = "score_android";
        }

        NGUITools.SetActive(rankIcon.gameObject, true);
        if (rank == 1)
        {
            rankIcon.spriteName = "paihangbang_huangguan";
        }
        else if (rank == 2)
        {
            rankIcon.spriteName = "paihangbang_huangguan1";
        }
        else if (rank == 3)
        {
            rankIcon.spriteName = "paihangbang_huangguan2";
        }
        else
        {
            NGUITools.SetActive(rankIcon.gameObject, false);
        }
    }

    /// <summary>
    /// Called separately from Display, so the highlight is set independently of the row data.
    /// </summary>
    public void EnableSelf(bool isSelf)
    {
        if (isSelf)
        {
            background.spriteName = "paihangbang_paiweitiao_xuanzhong";
        }
        else
        {
            background.spriteName = "paihangbang_paiweitiao";
        }
    }
}
