/*
 * Shows one login-reward gift as a tile with a count, a name, a sprite, and check and mask
 * overlays. SetData is called right after instantiation, before Start runs, so Start finds the
 * gift and fills the tile through DisplayData.
 */
using System;
using UnityEngine;

public class UILoginRewardItemController : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelCount;
    public UISprite sprite;
    public GameObject check;
    public GameObject mask;

    private Gift _gift;

    void Start()
    {
        if (_gift != null)
        {
            DisplayData();
        }
    }

    public void SetData(Gift gift)
    {
        _gift = gift;
    }

    public void SetChecked(bool isChecked)
    {
        NGUITools.SetActive(check, isChecked);
    }

    public void SetMask(bool isMask)
    {
        NGUITools.SetActive(mask, isMask);
    }

    /// <summary>
    /// The item type picks the name and sprite: skin types use "Skin_" plus the id, and start-game
    /// items use "daoju_" plus the id. Any other type leaves both empty.
    /// </summary>
    private void DisplayData()
    {
        int count = _gift.Count();
        labelCount.text = count.ToString();

        int id = _gift.id;
        string name = string.Empty;
        string spriteName = string.Empty;
        ItemType type = ItemManager.Instance.GetGiftType(_gift);
        if (type == ItemType.RMB)
        {
            name = StringManager.Instance.stringMapper.money;
            spriteName = "zjm_yijihuobi";
        }
        else if (type == ItemType.E_COIN)
        {
            name = StringManager.Instance.stringMapper.ecoin;
            spriteName = "zjm_erjihuobi";
        }
        else if (type == ItemType.MALE || type == ItemType.FEMALE || type == ItemType.CHARACTER)
        {
            name = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName = "Skin_" + id;
        }
        else if (type == ItemType.START_GAME)
        {
            name = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName = "daoju_" + id;
        }

        labelTitle.text = name;
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }
}
