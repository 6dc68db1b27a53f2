/*
 * Drives one shop cell for a leveled item: it shows the item's name, level, description and next
 * price, and buys the next level when the buy button is clicked. display must run after
 * middleWidgets is set, since it fills those widgets with a character model or an icon before
 * calling refreshDisplayNormal with the stored level. Level changes reported through the
 * GameAttribute normal-value delegate redraw the cell when the id matches, and OnDestroy removes
 * that subscription. A failed purchase shows an alert whose confirm action opens a platform
 * purchase or another shop tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopCellNormalController : MonoBehaviour {
	private const string PRE_NAME_PLAYER = "Prefabs/UI/Shop/UI_Player_";
	

	public UILabel labelName;
	public UILabel labelLevel;
	public UILabel labelPrice;
	public UIButton btnBuy;
	public UISprite costTypeIcon;
	public UIWidget containerMiddle;
	public GameObject containerCost;
	public UIShopCellNormalMiddleWidgets middleWidgets;

	private ItemNormal mItem;
	private int mIndex = -1;

	private bool isFullLevel;
	private bool isClothesInfoShowing;
	// Use this for initialization
	void Start () {
		GameAttribute.instance.AddDelegateNormal (OnItemValueChanged);
		isFullLevel = false;
		isClothesInfoShowing = false;
	}
	void OnDestroy() {
		GameAttribute.instance.RemoveDelegateNormal(OnItemValueChanged);
		if (middleWidgets != null && middleWidgets.btnSwitch != null) {
			// Removes every handler on the switch button, including the one added in display.
			middleWidgets.btnSwitch.onClick.RemoveRange(0, middleWidgets.btnSwitch.onClick.Count);
		}
	}
	public void display(int index, ItemNormal item) {
		mIndex = index;
		mItem = item;

		ItemType itemType = item.type;
		labelName.text = item.name;
		if (itemType == ItemType.MALE || itemType == ItemType.FEMALE || itemType == ItemType.CHARACTER) {
			middleWidgets.btnSwitch.GetComponentInChildren<TweenAlpha>().enabled = false;
			middleWidgets.btnSwitch.onClick.Add (new EventDelegate (OnSwitchClicked));

			string path = PRE_NAME_PLAYER + item.id;

			// Loads the prefab for this item's id, centers it on the model anchor and keeps the
			// prefab's own rotation and scale.
			Object obj = Resources.Load(path) as GameObject;
			GameObject model = GameObject.Instantiate(obj) as GameObject;
			model.transform.parent = middleWidgets.posOfModel.transform;
			model.transform.localPosition = new Vector3(0, 0, 0);
			model.transform.localRotation = (obj as GameObject).transform.localRotation;
			model.transform.localScale = (obj as GameObject).transform.localScale;
		} else if (itemType == ItemType.IN_GAME || itemType == ItemType.START_GAME) {
			middleWidgets.spriteIcon.spriteName = "daoju_" + item.id;
			middleWidgets.spriteIcon.MakePixelPerfect();
		}
		int currentValue = GameAttribute.instance.GetNormalValue(item.id);
		refreshDisplayNormal(currentValue);
	}

	private void refreshDisplayNormal(int value) {
		StringManager sm = StringManager.Instance;
		ItemType itemType = mItem.type;
	
		// Levels index costTypeList, so a level equal to its count means maxed: with three
		// entries, level 3 stays 3, is flagged full, and costTypeList is not indexed with it
		// below.
		if(value >= mItem.costTypeList.Count) {
			value = mItem.costTypeList.Count;
			isFullLevel = true;
		}

		if(value == 0) {
			labelLevel.text = sm.stringMapper.unlock;
		} else {
			labelLevel.text = "LV." + value;
		}

		//switch
		if(itemType == ItemType.MALE || itemType == ItemType.FEMALE || itemType == ItemType.CHARACTER) {
			// The switch button appears only when the level has a non-zero described value.
			NGUITools.SetActive(middleWidgets.btnSwitch.gameObject, mItem.CostDesList(value) == 0 ? false : true);
		}

		//num des 
		if(mItem.CostDesList(value) == 0) {
			NGUITools.SetActive(middleWidgets.labelDes.transform.gameObject, false);
		} else {
			middleWidgets.labelDes.text = string.Format(mItem.des, mItem.CostDesList(value));
		}

		//button
		if(isFullLevel) {
			Destroy(containerCost);
			btnBuy.GetComponentInChildren<UILabel>().text = sm.stringMapper.levelfull;
			btnBuy.GetComponent<UISprite>().spriteName = "anniu_lv3";
			btnBuy.normalSprite = "anniu_lv3";
			btnBuy.isEnabled = false;
		} else {
			labelPrice.text = mItem.CostPriceList(value) + string.Empty;
			int costType = mItem.costTypeList[value];
			// Cost type 1 picks one currency icon; every other value picks the second.
			if(costType == 1) {
				costTypeIcon.spriteName = "zjm_yijihuobi";
			} else {
				costTypeIcon.spriteName = "zjm_erjihuobi";
			}
			// Level 0 offers a first purchase, higher levels an upgrade.
			if(value == 0) {
				btnBuy.GetComponentInChildren<UILabel>().text = sm.stringMapper.buy;
				btnBuy.GetComponent<UISprite>().spriteName = "anniu_hong3";
				btnBuy.normalSprite = "anniu_hong3";
			} else {
				btnBuy.GetComponentInChildren<UILabel>().text = sm.stringMapper.update;
				btnBuy.GetComponent<UISprite>().spriteName = "anniu_lv3";
				btnBuy.normalSprite = "anniu_lv3";
			} 
		}
	}

	public void OnBuyClicked() {
		//if current level is maxLevel, return
		if(isFullLevel) {
			Debug.Log("It is already full level");
			return;
		}

		StringManager sm = StringManager.Instance;


		int currentNormalLevel = GameAttribute.instance.GetNormalValue(mItem.id);
		// The current level selects both the currency and the price of the next level.
		int costType = mItem.costTypeList[currentNormalLevel];

		//check whether money is enough, if enough all ok
		if(GameAttribute.instance.ChangeChargeValue((ItemType)costType, -mItem.CostPriceList(currentNormalLevel)))
		{
			Dictionary<string, string> purchase = new Dictionary<string, string>();
			purchase["id"] = mItem.id.ToString();
			if(mItem.costTypeList[currentNormalLevel] == 1)
			{
				purchase["type"] = "RMB";
			}
			else if(mItem.costTypeList[currentNormalLevel] == 2)
			{
				purchase["type"] = "ECoin";
			}

			// Only the stored level changes here; the cell redraws when the matching
			// OnItemValueChanged call arrives.
			GameAttribute.instance.ChangeNormalValue(mItem.id, 1);
		} 
		//check whether all money no enough, tell cannot
		else 
		{
			Debug.Log("Money is not enough!!!");

			// For cost type 1 the alert's confirm opens a platform purchase; otherwise the first
			// E-coin pack's cost type decides between switching to tab 4 and another platform
			// purchase.
			if (costType == 1)
			{
				GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_money, StringManager.Instance.stringMapper.ok, new EventDelegate(PlatformManager.instance.BuyItem));
			}
			else
			{
				if(ItemManager.Instance.listEcoin[0].costType == 1)
					GameAttribute.ShowAlert(sm.stringMapper.no_ecoin, sm.stringMapper.ok, new EventDelegate(showTabGold));
				else
					GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_ecoin, StringManager.Instance.stringMapper.ok, new EventDelegate(PlatformManager.instance.BuyItem2));
			}
				
		}


	}
	public void OnItemValueChanged(int id, int value) {
		if(id == mItem.id) {
			refreshDisplayNormal(GameAttribute.instance.GetNormalValue(id));
		}
	}

	public void OnSwitchClicked() {
		if(isClothesInfoShowing) {
			// UIButton.current is the switch button being clicked; its child fade and the
			// description fade run in opposite directions, and the description is activated before
			// it fades in.
			UIButton.current.transform.GetComponentInChildren<TweenAlpha>().Play();
			middleWidgets.labelDes.transform.GetComponent<TweenAlpha>().PlayReverse();
			isClothesInfoShowing = false;
		} else {
			UIButton.current.transform.GetComponentInChildren<TweenAlpha>().PlayReverse();
			NGUITools.SetActive(middleWidgets.labelDes.gameObject, true);
			middleWidgets.labelDes.transform.GetComponent<TweenAlpha>().Play();
			isClothesInfoShowing = true;
		}
	}
	/// <summary>
	/// Tab 4 is the tab UIShopTableController fills with the E-coin list.
	/// </summary>
	public void showTabGold ()
	{
		UIShopController.instance.ChangeTab(4);
	}
	/// <summary>
	/// Tab 5 holds the RMB list.
	/// </summary>
	public void showTabMoney ()
	{
		UIShopController.instance.ChangeTab(5);
	}
}
