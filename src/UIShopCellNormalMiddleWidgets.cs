/*
 * Holds the widgets a shop cell fills: description, model anchor, switch button, icon.
 */
using UnityEngine;

public class UIShopCellNormalMiddleWidgets : MonoBehaviour {
	public UILabel labelDes;
	public GameObject posOfModel;
	public UIButton btnSwitch;


	public UISprite spriteIcon;
}
