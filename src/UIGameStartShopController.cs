/*
 * Runs the pre-run shop: it shows the two charge balances, offers three opening items and counts
 * waitTime seconds down before closing and starting the run. Init must run before any buy: it
 * allocates idList, subscribes to charge changes and assigns item ids from the players' item
 * types. PerformBuy marks slots as bought; ReadyToRun closes the shop and, 0.1 s later, UseProps
 * applies the bought slots.
 */
using UnityEngine;

public class UIGameStartShopController : MonoBehaviour {

	public static UIGameStartShopController instance = null;
	
	public UIStartGamePropController[] items;
	
	public UILabel lv1MoneyLabel;//金币价格
	public UILabel lv2MoneyLabel;//钻石价格
	
	public  bool[] idList; //道具的id
	
	public UISprite coundDown;
	
	private float time;
	public bool pause;
	public float waitTime = 5f;

	// Use this for initialization
	void Start () {
		// The static instance is set here in Start and cleared in OnDestroy.
		instance = this;
	}
	
	public void Init()
	{
		lv1MoneyLabel.text = GameAttribute.instance.GetChargeValue(ItemType.RMB).ToString();
		lv2MoneyLabel.text = GameAttribute.instance.GetChargeValue(ItemType.E_COIN).ToString();

		// idList[i] marks whether items[i] was bought; it is reset on each Init.
		idList = new bool[3];

		GameAttribute.instance.AddDelegateCharege(OnChargeValueChanged);

		items[0].SetId(501);
		ItemType type = ItemManager.Instance.GetItemById(GameAttribute.instance.leftId).type;
		// Ids 301 and 302 take the MALE ordering whatever their type. A type that is neither MALE
		// nor FEMALE leaves slots 1 and 2 with their earlier ids.
		if (type == ItemType.MALE
			|| GameAttribute.instance.leftId == 301 || GameAttribute.instance.leftId == 302)
		{
			items[1].SetId(503);
			items[2].SetId(502);
		}
		else if (type == ItemType.FEMALE)
		{
			items[1].SetId(502);
			items[2].SetId(503);
		}

		// In two-player mode slot 2 is reassigned from the right player's type; otherwise it is
		// disabled.
		if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers)
		{
			type = ItemManager.Instance.GetItemById(GameAttribute.instance.rightId).type;
			if (type == ItemType.MALE
				|| GameAttribute.instance.rightId == 301 || GameAttribute.instance.rightId == 302)
			{
				items[2].SetId(503);
			}
			else if (type == ItemType.FEMALE)
			{
				items[2].SetId(502);
			}
		}
		else
		{
			items[2].Disable();
		}
	}

	void OnEnable()
	{
		// Resets the timer on each enable, so the countdown restarts each time the shop is shown.
		time = 0;
	}

	void Update()
	{
		if (!pause) {
			time += Time.deltaTime;
			if (time < waitTime) {
				// For example, with waitTime 5 and time 2 the fill is 1 - 0.4 = 0.6.
				coundDown.fillAmount = 1 - time / waitTime;
			} else {
				coundDown.fillAmount = 0;
				ReadyToRun ();
			}
		}
	}

	void OnDestroy()
	{
		GameAttribute.instance.RemoveDelegateCharge(OnChargeValueChanged);
		instance = null;
	}

	void OnChargeValueChanged(ItemType type, int value)
	{
		switch(type)
		{
		case ItemType.RMB:
			lv1MoneyLabel.text = GameAttribute.instance.GetChargeValue(ItemType.RMB).ToString();
			break;
		case ItemType.E_COIN:
			lv2MoneyLabel.text = GameAttribute.instance.GetChargeValue(ItemType.E_COIN).ToString();
			break;
		}
	}

	public void PerformBuy(UIStartGamePropController item)
	{
		// Marks the matching slot as bought and calls Display again on every slot that is unbought
		// and still enabled. Assumes items has at least three entries.
		for(int i=0; i<3; i++)
		{
			if (item == items[i]) 
			{
				idList[i] = true;
			}
			if (!idList[i] && items[i].isButtonEnabled)
			{
				items[i].Display ();
			}
		}
	}

	public void ReadyToRun()
	{
		GUIController.instance.CloseStartShopUI();
		GameAttribute.instance.tagBack = Config.TAG_PAUSE;

		if(idList[0]||idList[1]||idList[2]){
			Invoke("UseProps", .1f);
		}
	}

	void UseProps()
	{
		// When slot 0 is bought, the shields are added to endOpeningSprintDelegate so they start
		// only after the sprint ends; otherwise they start at once.
		if(idList[0]){
			GameManager.instance.UseOpeningSprint();
			if(idList[1])
				GameManager.instance.endOpeningSprintDelegate += GameManager.instance.LeftPlayerUseOpeningShield;
			
			if(idList[2])
				GameManager.instance.endOpeningSprintDelegate += GameManager.instance.RightPlayerUseOpeningShield;			
		}
		else{
			
			if(idList[1])
				GameManager.instance.LeftPlayerUseOpeningShield();
			
			if(idList[2])
				GameManager.instance.RightPlayerUseOpeningShield();
		}
	}
}
