/*
 * Builds the gift bag activity view. It has a free gift panel whose button is disabled once the
 * free bag is collected, plus a table of gift bag cells taken from ItemManager's activity data.
 * Claiming goes through a gift alert, whose confirm callback saves the free bag's gifts and
 * disables the button.
 */
using UnityEngine;

public class UIActivityController_3 : MonoBehaviour {

    public GameObject   giftFree;

    public GameObject buttonGet;

    public UITable      table;

    void Start() {
        if (ItemManager.Instance.IsFreeGiftAlive()) {
            NGUITools.SetActive(giftFree, true);
            if (!Config.HasNotGetFreeBag()) {
                DisabelButton();
            }
        } else {
            NGUITools.SetActive(giftFree, false);
        }
        InitGiftList();
    }

    private void DisabelButton() {
        buttonGet.GetComponentInChildren<UILabel>().text = StringManager.Instance.stringMapper.already_get;
        buttonGet.GetComponent<UIButton>().defaultColor  = buttonGet.GetComponent<UIButton>().disabledColor;
        buttonGet.GetComponent<UIButton>().isEnabled     = false;
    }

    private void InitGiftList() {
        // A gift bag list takes priority over the single gift bag; with neither, the table stays
        // empty.
        if (ItemManager.Instance.IsGiftListAlive()) {
            for (int i = 0; i < ItemManager.Instance.activity.listGiftBag.Count; i++) {
                AddChild(ItemManager.Instance.activity.listGiftBag[i]);
            }
        } else if (ItemManager.Instance.IsGiftAlive()) {
            AddChild(ItemManager.Instance.activity.giftBag);
        }
        // Lays out the table only after every cell has been added.
        table.Reposition();
    }

    private void AddChild(GiftBag giftBag) {
        GameObject go                        = GameObject.Instantiate(Resources.Load("Prefabs/UI/UIActivityCell") as GameObject);
        go.transform.parent                  = table.transform;
        go.transform.localScale              = Vector3.one;
        go.transform.localPosition           = new Vector3(0, 0, -500);
        go.GetComponent<UIActivityCellController>().SetData(giftBag);
    }

    public void OnGetClicked() {
        if (ItemManager.Instance.IsFreeGiftAlive()) {
            GameAttribute.ShowAlertGift(ItemManager.Instance.activity.freeGiftBag.list, new EventDelegate(OnGetConfirm));
        }
    }

    private void OnGetConfirm() {
        // Checked again at confirm time, so a second confirmation cannot save the free gifts
        // twice.
        if (Config.HasNotGetFreeBag()) {
            Config.CloseFreeBag();
            ItemManager.SaveGift(ItemManager.Instance.activity.freeGiftBag.list);
            DisabelButton();
        }
    }
}
