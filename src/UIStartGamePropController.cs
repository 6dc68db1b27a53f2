/*
 * Shows one pre-game prop offer and buys it. Display disables the offer when the item is unknown
 * or its level is 0; otherwise it fills name, description and sprite, then shows the free button
 * when a stored count exists, or the button matching the cost type when the balance covers the
 * price, or a disabled button with a message. BuyProp spends a stored count first and money only
 * if that fails, then reports to UIGameStartShopController and marks the offer bought.
 */
using UnityEngine;

public class UIStartGamePropController : MonoBehaviour {
	int _id;
	int _costType;
	int _price;

	public UILabel labelPrice;
	public UILabel labelName;
	public UILabel labelDes;
	public UISprite sprite;

	public UIButton lv1MoneyButton;
	public UIButton lv2MoneyButton;
	public UIButton lv3MoneyButton;
	public GameObject disableButton;
	public UILabel disableButtonLabel;
	public bool isButtonEnabled = true;

	public void SetId(int id) {
		_id = id;

		Display();
	}

	public void Display()
	{
		isButtonEnabled = true;
		NGUITools.SetActive(disableButton, false);
		// A null lookup passes through the cast and leads to Disable.
		ItemNormal itemNormal = (ItemNormal)ItemManager.Instance.GetItemById(_id);
		
		if(itemNormal == null)
		{
			Disable();
			return;
		}

		int lv = GameAttribute.instance.GetNormalValue(_id);
		if(lv == 0) {
			Disable();
			return;
		}


		labelName.text = itemNormal.name;
		labelDes.text = string.Format(itemNormal.des, itemNormal.CostDesList(lv));
		// Only ids 502 and 503 set a sprite; others keep the current one.
		if(_id == 502)
			sprite.spriteName = "kaijushangdian_qiqiuhong";
		else if(_id == 503)
			sprite.spriteName = "kaijushangdian_qiqiulan";
		sprite.MakePixelPerfect();

		if(GameAttribute.instance.GetNormalCount(_id) > 0) {
			//Set UI Free buy,
			NGUITools.SetActive(lv1MoneyButton.gameObject, false);
			NGUITools.SetActive(lv2MoneyButton.gameObject, false);
			NGUITools.SetActive(lv3MoneyButton.gameObject, true);
			NGUITools.SetActive(labelPrice.gameObject, false);
			NGUITools.SetActive(disableButton, false);
		} else {
			// Cost type and price are stored only here, for BuyProp; cost type 1 is checked
			// against the RMB balance, any other against E-coin.
			_costType = itemNormal.costType;
			_price = itemNormal.CostPrice();
			labelPrice.text = _price.ToString();
			NGUITools.SetActive(labelPrice.gameObject, true);
			if(_costType == 1) {
				if(GameAttribute.instance.GetChargeValue(ItemType.RMB) >= _price) {
					NGUITools.SetActive(lv1MoneyButton.gameObject, true);
					NGUITools.SetActive(lv2MoneyButton.gameObject, false);
					NGUITools.SetActive(lv3MoneyButton.gameObject, false);
					NGUITools.SetActive(disableButton, false);
					labelPrice.text = _price.ToString();
				} else {
					NGUITools.SetActive(lv1MoneyButton.gameObject, false);
					NGUITools.SetActive(lv2MoneyButton.gameObject, false);
					NGUITools.SetActive(lv3MoneyButton.gameObject, false);
					NGUITools.SetActive(disableButton, true);
					disableButtonLabel.text = StringManager.Instance.stringMapper.no_money_2;
				}
			} else {
				if(GameAttribute.instance.GetChargeValue(ItemType.E_COIN) >= _price) {
					NGUITools.SetActive(lv1MoneyButton.gameObject, false);
					NGUITools.SetActive(lv2MoneyButton.gameObject, true);
					NGUITools.SetActive(lv3MoneyButton.gameObject, false);
					NGUITools.SetActive(disableButton, false);
					labelPrice.text = _price.ToString();
				} else {
					NGUITools.SetActive(lv1MoneyButton.gameObject, false);
					NGUITools.SetActive(lv2MoneyButton.gameObject, false);
					NGUITools.SetActive(lv3MoneyButton.gameObject, false);
					NGUITools.SetActive(disableButton, true);
					disableButtonLabel.text = StringManager.Instance.stringMapper.no_ecoin_2;
				}
			}
		}
	}

	public void Disable() {
		NGUITools.SetActive(lv1MoneyButton.gameObject, false);
		NGUITools.SetActive(lv2MoneyButton.gameObject, false);
		NGUITools.SetActive(lv3MoneyButton.gameObject, false);
		NGUITools.SetActive(disableButton, true);
		disableButtonLabel.text = StringManager.Instance.stringMapper.can_not_buy;

		isButtonEnabled = false;
	}
	public void BuyProp() {
		//check money
		if(GameAttribute.instance.ChangeNormalCount(_id, -1) || GameAttribute.instance.ChangeChargeValue((ItemType)_costType, -_price)) {
			//change UI
			UIGameStartShopController.instance.PerformBuy(this);
			NGUITools.SetActive(lv1MoneyButton.gameObject, false);
			NGUITools.SetActive(lv2MoneyButton.gameObject, false);
			NGUITools.SetActive(lv3MoneyButton.gameObject, false);
			NGUITools.SetActive(disableButton, true);
			// Once bought, the offer stays disabled until Display runs again.
			disableButtonLabel.text = StringManager.Instance.stringMapper.already_buy;
		}
	}
}
