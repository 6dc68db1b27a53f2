/*
 * Fills one shop cell for a purchasable currency or vigour pack and routes its buy button to the
 * matching payment path. display picks the icon, the price slot and the artwork tier from the item
 * type and index, and shows the first-charge and bonus badges. Every live cell registers in a
 * static list, so OnBuySuccess can find the cell for a bought item and refresh its badges.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShopCellChargeController : MonoBehaviour
{
    public UILabel labelName;
    public UISprite spriteIcon;
    public UILabel labelPrice_0;
    public UILabel labelPrice_1;
    public UIButton btnBuy;
    public GameObject containerCost_0;
    public GameObject containerCost_1;
    public UIWidget containerMiddle;
    public UISprite spriteFirst;
    public UILabel labelFirst;
    public UISprite spriteCharge;
    public UILabel labelCharge;

    public GameObject[] preYiji = new GameObject[3];
    public GameObject[] preErji = new GameObject[3];
    public GameObject[] preVigour = new GameObject[3];

    /// <summary>
    /// Cells add themselves in Start and remove themselves in OnDestroy; OnBuySuccess searches this
    /// list.
    /// </summary>
    static List<UIShopCellChargeController> _listController = new List<UIShopCellChargeController>();

    private ItemCharge mItemCharge;
    /// <summary>
    /// -1 means display was called without an item; OnBuyClicked passes this index to
    /// PlatformManager.
    /// </summary>
    private int mIndex = -1;

    // Use this for initialization
    void Start()
    {
        _listController.Add(this);
    }

    void OnDestroy()
    {
        _listController.Remove(this);
    }

    /// <summary>
    /// Displays item in UI. Include icon, name, item count.
    /// Meanwhile, check and display discount and charge activity.
    /// </summary>
    /// <param name="index">
    /// ItemBuy index, different from ItemResource index!
    /// </param>
    /// <param name="item"></param>
    public void display(int index, ItemCharge item)
    {
        mIndex = index;
        if (mIndex == -1)
        {
            return;
        }

        mItemCharge = item;
        ItemType type = mItemCharge.type;

        GameObject[] prefabs = null;
        // Each type shows its price in one of two cost containers and destroys the other: RMB uses
        // slot 0, VIGOUR uses slot 1, and E_COIN uses slot 0 when costType is 0 and slot 1
        // otherwise.
        switch (type)
        {
            case ItemType.RMB:
                spriteIcon.spriteName = "zjm_yijihuobi";
                prefabs = preYiji;
                labelPrice_0.text = string.Empty + item.Price();
                Destroy(containerCost_1);
                break;
            case ItemType.E_COIN:
                spriteIcon.spriteName = "zjm_erjihuobi";
                prefabs = preErji;
                int costType = mItemCharge.costType;
                if (costType == 0)
                {
                    labelPrice_0.text = string.Empty + item.Price();
                    Destroy(containerCost_1);
                }
                else
                {
                    labelPrice_1.text = string.Empty + item.Price();
                    Destroy(containerCost_0);
                }
                break;
            case ItemType.VIGOUR:
                spriteIcon.spriteName = "zjm_yaowan";
                prefabs = preVigour;
                labelPrice_1.text = string.Empty + item.Price();
                Destroy(containerCost_0);
                break;
        }

        labelName.text = "X" + item.Value();
        GameObject obj = null;
        // Artwork grows with the index: indexes 0 and 1 use prefab 0, indexes 2 and 3 use prefab
        // 1, and index 4 or more uses prefab 2.
        if (index < 2)
        {
            obj = Instantiate(prefabs[0]) as GameObject;
        }
        else if (index < 4)
        {
            obj = Instantiate(prefabs[1]) as GameObject;
        }
        else
        {
            obj = Instantiate(prefabs[2]) as GameObject;
        }
        obj.transform.parent = containerMiddle.transform;
        obj.transform.localScale = Vector3.one;

        UISprite tempSprite = obj.GetComponent<UISprite>();
        // Larger artwork is shifted left by part of its sprite size; for an E_COIN cell at index 4
        // or more with a 100 by 80 sprite, the offset is (-70, 8).
        if (index < 2)
        {
            obj.transform.localPosition = Vector3.zero;
        }
        else if (index < 4)
        {
            obj.transform.localPosition = new Vector3(-tempSprite.width * 0.5f, 0f, 0f);
        }
        else if (type == ItemType.RMB)
        {
            obj.transform.localPosition = new Vector3(-tempSprite.width * 0.5f, tempSprite.height * 0.2f, 0f);
        }
        else if (type == ItemType.E_COIN)
        {
            obj.transform.localPosition = new Vector3(-tempSprite.width * 0.7f, tempSprite.height * 0.1f, 0f);
        }
        else if (type == ItemType.VIGOUR)
        {
            obj.transform.localPosition = new Vector3(-tempSprite.width * 0.7f, tempSprite.height * 0.3f, 0f);
        }

        Gift gift = ItemManager.Instance.GetGiftFirstById(item.id);
        // The first-charge badge needs both a first-charge gift and Config.IsFirstCharge true for
        // the item; a gift count of 50 reads as x1.5.
        if (gift != null && Config.IsFirstCharge(item.id))
        {
            NGUITools.SetActive(spriteFirst.gameObject, true);
            labelFirst.text = StringManager.Instance.stringMapper.charge_first + "x" + (1f + gift.Count() / 100f);
        }
        else
        {
            NGUITools.SetActive(spriteFirst.gameObject, false);
        }

        // The bonus badge shows the charge gift count as a percentage, so a count of 20 reads
        // +20%.
        gift = ItemManager.Instance.GetGiftChargeById(item.id);
        if (gift != null)
        {
            NGUITools.SetActive(spriteCharge.gameObject, true);
            labelCharge.text = "+" + gift.Count() + "%";
        }
        else
        {
            NGUITools.SetActive(spriteCharge.gameObject, false);
        }
    }

    public void OnBuyClicked()
    {
        // RMB items go to the platform purchase by index. E_COIN items use BuyItem2 when costType
        // is 0 and are otherwise paid from the RMB balance. VIGOUR items do nothing here.
        switch (mItemCharge.type)
        {
            case ItemType.RMB:
                PlatformManager.instance.BuyItem(mIndex);
                break;
            case ItemType.E_COIN:
                int costType = mItemCharge.costType;
                if (costType == 0)
                {
                    PlatformManager.instance.BuyItem2(mIndex);
                }
                else
                {
                    ConfirmBuyItem();
                }
                break;
            case ItemType.VIGOUR:
                break;
        }
    }

    private void ConfirmBuyItem()
    {
        // The price is negated before the int cast, so a price of 30 requests a change of -30; the
        // item's value is credited only when ChangeChargeValue returns true.
        if (GameAttribute.instance.ChangeChargeValue(ItemType.RMB, (int)-mItemCharge.Price()))
        {
            GameAttribute.instance.AddChargeValueByItemCharge(mItemCharge);
        }
        else
        {
            // If the deduction fails, the alert's button opens the platform purchase.
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_money, StringManager.Instance.stringMapper.ok
                , new EventDelegate(PlatformManager.instance.BuyItem));
        }
    }

    public void showTabMoney()
    {
        // Opens the platform purchase for index 1.
        PlatformManager.instance.BuyItem(1);
    }

    private void RefreshActivity()
    {
        // After a purchase the first-charge badge is hidden, while the bonus badge stays only if a
        // charge gift still exists for the item.
        NGUITools.SetActive(spriteFirst.gameObject, false);
        if (ItemManager.Instance.GetGiftChargeById(mItemCharge.id) == null)
        {
            NGUITools.SetActive(spriteCharge.gameObject, false);
        }
    }

    public static void OnBuySuccess(Item item)
    {
        // Stops at the first cell whose item id matches, so only that cell is refreshed; cells
        // without an item are skipped.
        for (int i = 0; i < _listController.Count; ++i)
        {
            if (_listController[i].mItemCharge != null && _listController[i].mItemCharge.id == item.id)
            {
                _listController[i].RefreshActivity();
                return;
            }
        }
    }
}
