/*
 * Builds the contents of one shop tab. SetTab needs shopController set first: it aligns the table
 * with the shop's top-left corner, points this tab's viewport camera at the shop camera and
 * corners, and calls InitTab. InitTab instantiates a cell per item, tabs 0 to 3 from the leveled
 * item lists and tabs 4 and 5 from the charge lists, adds an empty filler cell when the cells are
 * narrower than the visible area, and lets the table lay them out.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopTableController : MonoBehaviour {
	public UIDraggableCamera camera;
	public UITable table;
	public UIShopController shopController; 
	private const string PrefabsKey = "Prefabs/UI/Shop/ShopCell";
	private const string PreNoraml = "Prefabs/UI/Shop/ShopCellNormal";
	private const string PreMiddleClothes = "Prefabs/UI/Shop/ShopCell_Middle_Clothes";
	private const string PreMiddleProp = "Prefabs/UI/Shop/ShopCell_Middle_Prop";
	private const string PreNotOpen = "Prefabs/UI/Shop/ShopCellNotOpen";
	private const string PreCharge = "Prefabs/UI/Shop/ShopCellCharge";
	private const string PreCharge2 = "Prefabs/UI/Shop/ShopCell2Charge";
	private const string PreEmpty = "Prefabs/UI/Shop/ShopCellEmpty";


	private Vector3 _posOfCamera;
	private Transform _topLeft;
	private Transform _bottomRight;
	private float _offsetX = 0;
	private const float offsetY = 995; // height of main camera
	private int _tabIndex = 0;
	// Use this for initialization
	void Start () {
	}
	public void SetTab(int index) {
		_tabIndex = index;
		Vector3 pos = table.transform.localPosition;
		float x1 = shopController.topLeft.transform.localPosition.x;
		float y1 = shopController.topLeft.transform.localPosition.y;
		// The table takes the corner's x outright but adds the corner's y to its own.
		table.transform.localPosition = new Vector3(x1, pos.y + y1, pos.z);


		camera.transform.GetComponent<UIViewport>().sourceCamera = shopController.camera;


		_topLeft = shopController.topLeft.transform;
		camera.transform.GetComponent<UIViewport>().topLeft = _topLeft;

		_bottomRight = shopController.bottomRight.transform;
		camera.transform.GetComponent<UIViewport>().bottomRight = _bottomRight;

		InitTab();
	}
	void InitTab() {
		_offsetX = 8;
		// Every tab's scroll camera starts at the same fixed offset.
		camera.transform.localPosition = new Vector3(_offsetX, offsetY, camera.transform.localPosition.z);
		//load different kind of ui
		Object middlePrefab = null;
		float width = 0;
		if(_tabIndex < 4) {
			List<ItemNormal> items = null;
			// Tabs 0 to 2 use the clothes middle prefab and tab 3 the prop one.
			switch(_tabIndex) {
			case 0:
				items = ItemManager.Instance.listClothesMale ;
				middlePrefab = Resources.Load(PreMiddleClothes) as GameObject;
				break;
			case 1:
				items = ItemManager.Instance.listClothesFemale;
				middlePrefab = Resources.Load(PreMiddleClothes) as GameObject;
				break;
			case 2:
				items = ItemManager.Instance.listCharacter;
				middlePrefab = Resources.Load(PreMiddleClothes) as GameObject;
				break;
			case 3:
				items =ItemManager.Instance.listProp;
				middlePrefab = Resources.Load(PreMiddleProp) as GameObject;
				break;
			}
			
			int count = items.Count;
			for (int i = 0; i < count; ++i) {
				GameObject go = null;
				// Only male and female items can be shown as not opened; character and prop items
				// always get a normal cell.
				bool notOpened = items[i].opened == 0 && (items[i].type == ItemType.FEMALE || items[i].type == ItemType.MALE);
				if(notOpened) 
				{
					go = GameObject.Instantiate(Resources.Load(PreNotOpen) as GameObject) as GameObject;	
				} 
				else 
				{
					go = GameObject.Instantiate(Resources.Load(PreNoraml) as GameObject) as GameObject;
				}
				
				go.transform.parent = table.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
		
				go.transform.GetComponent<UIDragCamera>().draggableCamera = camera;
				// Summed cell widths feed the filler check after the loop.
				width += go.GetComponent<UIWidget>().width;

					
				//initialize middle part
				if(notOpened) 
				{
					
					UISprite[] sprites = go.transform.GetComponentsInChildren<UISprite>();
					for(int index = 0; index < sprites.Length; index++) 
					{
						// Only the child sprite named "Sprite" gets the male or female placeholder
						// background.
						if(sprites[index].name == "Sprite") 
						{
							if(items[i].type == ItemType.MALE) 
							{
								sprites[index].spriteName = "shangchen_fuzhuangditu";
							} 
							else 
							{
								sprites[index].spriteName = "shangchen_fuzhuangditu1";
							}
							sprites[index].MakePixelPerfect();
						}
					}
				} 
				else 
				{
					GameObject middleGo = UnityEngine.Object.Instantiate(middlePrefab) as GameObject;
					// middleWidgets must be set before display, which reads the switch button,
					// model anchor and icon from it.
					middleGo.transform.parent = go.GetComponentInChildren<UIShopCellNormalController>().containerMiddle.transform;
					middleGo.transform.localScale = Vector3.one;
					middleGo.transform.localPosition = Vector3.zero;
					go.GetComponentInChildren<UIShopCellNormalController>().middleWidgets = middleGo.GetComponent<UIShopCellNormalMiddleWidgets>();
			
			
					go.GetComponentInChildren<UIShopCellNormalController>().display(i, items[i]);
				}
			}
		} 
		else 
		{
			List<ItemCharge> items = null;
			switch(_tabIndex) {
			case 4:
				items = ItemManager.Instance.listEcoin;
				break;
			case 5:
				items = ItemManager.Instance.listRMB;
				break;
			}


			int count = items.Count;
			for(int i = 0; i < count; i++) {
				GameObject go = GameObject.Instantiate(Resources.Load(PreCharge) as GameObject) as GameObject;
				go.transform.parent = table.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				
				go.transform.GetComponent<UIDragCamera>().draggableCamera = camera;
				width += go.GetComponent<UIWidget>().width;
				
				go.GetComponentInChildren<UIShopCellChargeController>().display(i, items[i]);
			}
		}
		// Example: with corners 1000 apart and cells totalling 760 wide, a 240-wide empty cell
		// fills the gap; cells at least as wide as the gap add nothing.
		float margin = _bottomRight.localPosition.x - _topLeft.localPosition.x;
		if(width < margin) {
			GameObject go = Object.Instantiate(Resources.Load(PreEmpty)) as GameObject;
			go.name = "z1";
			go.transform.parent = table.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			go.transform.GetComponent<UIDragCamera>().draggableCamera = camera;

			go.GetComponent<UISprite>().width = (int)(margin - width);
		}
		// Reposition lays out all children, filler included, once the cells exist.
		table.Reposition();
	}
}
