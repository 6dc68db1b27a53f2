/*
 * Runs the shop window: Start registers the static instance, shows the loading overlay and starts
 * Init, which builds six table panels, one per tab, and then turns on the default tab's toggle.
 * Toggle changes land in OnTabChanged, which starts SwitchTab to show the chosen panel, hide the
 * previous one, point the drag camera at it and dismiss the loading overlay. OnCloseClicked
 * destroys the window and every panel.
 */
using UnityEngine;
using System.Collections;

public class UIShopController : MonoBehaviour {
	private const int Count_Tab = 6;
	private int _tabIndex = 0;
	public GameObject topLeft;
	public GameObject bottomRight;
	public GameObject bottomRightPos;
	public UIDragCamera dragCamera;
	public UIViewport viewPort;
	public Camera camera;
	public static UIShopController instance;

	public UIToggle[] uiToggles = new UIToggle[Count_Tab];
	private GameObject[] shopTables = new GameObject[Count_Tab];
	// Use this for initialization
	void Start () {
		instance = this;
		camera = NGUITools.FindCameraForLayer(gameObject.layer);

		GameAttribute.ShowLoading();

		StartCoroutine(Init());
	}
	/// <summary>
	/// Takes effect only if called before Init selects the toggle.
	/// </summary>
	public void SetDefaultTab(int which) {
		_tabIndex = which;
	}
	IEnumerator Init () {
		// WaitForSeconds counts scaled time, so scaling by timeScale makes this about half a real
		// second at any non-zero time scale.
		yield return new WaitForSeconds(0.5f * Time.timeScale);
		//instantialize six tab
		for(int i = 0; i < shopTables.Length; i++) {
			Object obj = Resources.Load("Prefabs/UI/Shop/ShopTableUI") as GameObject;
			GameObject ui = GameObject.Instantiate(obj) as GameObject;
			ui.transform.localPosition = new Vector3(0, 0, 0);
			ui.transform.localScale = Vector3.one;
			ui.transform.GetComponent<UIShopTableController>().shopController = this;
			ui.transform.GetComponent<UIShopTableController>().SetTab(i);
			shopTables[i] = ui;
			NGUITools.SetActive(ui, false);
		}

		yield return new WaitForEndOfFrame();
		//displek the tab with the specific value
		uiToggles[_tabIndex].value = true;
	}

	public void ChangeTab(int which) {
		uiToggles[which].value = true;
	}
	public void OnCloseClicked() {
		Destroy(gameObject);
		GameAttribute.DismissLoading();
		for(int i = 0; i < shopTables.Length; i++) {
			Destroy(shopTables[i]);
		}
		Resources.UnloadUnusedAssets();
	}
	public void OnTabChanged() {
		GameAttribute.ShowLoading();
		for(int i = 0; i < Count_Tab; i++) {
			// Only the toggle that just turned on switches tabs; the one turning off is ignored.
			if(UIToggle.current == uiToggles[i] && UIToggle.current.value) {
				StartCoroutine(SwitchTab(i));
				break;
			}
		}
	}
	IEnumerator SwitchTab(int which) {
		yield return new WaitForEndOfFrame();
		NGUITools.SetActive(shopTables[which], true);
		dragCamera.draggableCamera = shopTables[which].GetComponent<UIShopTableController>().camera;
		// Skips hiding when the same tab is selected again.
		if(_tabIndex != which && _tabIndex != -1) {
			NGUITools.SetActive(shopTables[_tabIndex], false);
		}
		_tabIndex = which;
		GameAttribute.DismissLoading();
	}
}
