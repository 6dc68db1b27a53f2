/*
 * Shows and sells one gift bag in the activity window. SetData must be called before Unity runs
 * Start, because Start reads the bag to show the price under cost type 1 or 2. Any other type
 * shows neither. A buy click opens a gift alert whose confirm button runs OnBuyConfirm.
 * OnBuyConfirm charges the matching currency and saves the gift, or offers a way to get more
 * currency when the charge is refused.
 */
using UnityEngine;

public class UIActivityCellController : MonoBehaviour
{
    public GameObject costType_1;
    public UILabel label_1;
    public GameObject costType_2;
    public UILabel label_2;
    private int _index;
    private GiftBag _giftBag;

    private void Start()
    {
        int costType = _giftBag.costType;
        int itemPrice = _giftBag.CostPrice();
        if (costType == 1)
        {
            NGUITools.SetActive(costType_1, true);
            NGUITools.SetActive(costType_2, false);
            label_1.text = itemPrice.ToString();
        }
        else if (costType == 2)
        {
            NGUITools.SetActive(costType_1, false);
            NGUITools.SetActive(costType_2, true);
            label_2.text = itemPrice.ToString();
        }
    }

    public void SetData(GiftBag giftBag)
    {
        this._giftBag = giftBag;
    }

    public void OnBuyClicked()
    {
        if (ItemManager.Instance.IsActivityAlive() && _giftBag != null)
        {
            GameAttribute.ShowAlertGift(_giftBag.list, new EventDelegate(OnBuyConfirm));
        }
    }

    private void OnBuyConfirm()
    {
        // Checked again because the activity may have ended while the confirmation alert was open.
        if (!ItemManager.Instance.IsActivityAlive() || _giftBag == null)
            return;

        int costType = _giftBag.costType;
        int itemPrice = _giftBag.CostPrice();
        if (costType == 1)
        {
            // Cost type 1 charges ItemType.RMB and type 2 charges ItemType.E_COIN. The gift is
            // saved only when ChangeChargeValue returns true.
            if (GameAttribute.instance.ChangeChargeValue(ItemType.RMB, -itemPrice))
            {
                ItemManager.SaveGift(_giftBag.list);
            }
            else
            {
                GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_money, StringManager.Instance.stringMapper.ok,
                        new EventDelegate(PlatformManager.instance.BuyItem));
            }
        }
        else if (costType == 2)
        {
            if (GameAttribute.instance.ChangeChargeValue(ItemType.E_COIN, -itemPrice))
            {
                ItemManager.SaveGift(_giftBag.list);
            }
            else
            {
                // The first entry of listEcoin decides the fallback. Cost type 1 sends the player
                // to the in-game e-coin shop, and any other type uses the platform purchase
                // BuyItem2.
                if (ItemManager.Instance.listEcoin[0].costType == 1)
                {
                    GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_ecoin, string.Empty, new EventDelegate(ShowShopEcoin));
                }
                else
                {
                    GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_ecoin, StringManager.Instance.stringMapper.ok,
                        new EventDelegate(PlatformManager.instance.BuyItem2));
                }
            }
        }
    }

    private void ShowShopEcoin()
    {
        // The activity window is closed before shop page 4 opens; ShowShopMoney does the same for
        // page 5.
        UIActivityController.instance.OnCloseClicked();
        HomeController.instance.ShowShop(4);
    }

    private void ShowShopMoney()
    {
        UIActivityController.instance.OnCloseClicked();
        HomeController.instance.ShowShop(5);
    }
}
