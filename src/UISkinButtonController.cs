/*
 * Shows one skin button whose sprite and lock overlay follow the skin's stored level, locked at
 * level 0, and updates when that skin's level changes. Turning the toggle on passes this button to
 * HomeController if one exists.
 */
using UnityEngine;

public class UISkinButtonController : MonoBehaviour {
	public GameObject lockObject;
	public bool locked;
	public int skinId;
	private bool _isEnabled;
	// Use this for initialization
	void Start () {
		GameAttribute.instance.AddDelegateNormal(OnItemValueChanged);
		Refresh();
	}
	void OnDestroy() {
		GameAttribute.instance.RemoveDelegateNormal(OnItemValueChanged);
	}
	public void SetSkinId(int id) {
		skinId = id;
		Refresh();
	}
	void Refresh() {
		// An unknown id leaves sprites and lock unchanged.
		if (ItemManager.Instance.GetItemById(skinId) != null)
		{
			int backupSkinId = skinId;
			// Skin 204 uses the sprites of skin 104; its lock state still uses 204.
			if(skinId == 204)
				backupSkinId = 104;

			gameObject.GetComponent<UISprite>().spriteName = "Skin_" + backupSkinId;
			gameObject.GetComponent<UISprite>().MakePixelPerfect();
			gameObject.GetComponent<UIToggle>().activeSprite.GetComponent<UISprite>().spriteName = "Skin_" + backupSkinId + "_highlight";
			gameObject.GetComponent<UIToggle>().activeSprite.GetComponent<UISprite>().MakePixelPerfect();

			int currentSkinNormal = GameAttribute.instance.GetNormalValue(skinId);
			Lock(currentSkinNormal == 0);
		}
	}
	public void SetSelected() {
		gameObject.GetComponent<UIToggle>().value = true;
	}
	public void Lock(bool locked) {
		this.locked = locked;
		NGUITools.SetActive(lockObject, locked);
	}
	public void OnToggle() {
		// Reacts only to the toggle turning on.
		if(UIToggle.current.value) {
			//dilivery values to homecontroller
			if(HomeController.instance != null) {
				HomeController.instance.SelectedSkin(this);
			}

		}
	}
	public void OnItemValueChanged(int id, int value) {
		if(id == skinId) {
			Lock(GameAttribute.instance.GetNormalValue(id) == 0);
		}
	}
}
