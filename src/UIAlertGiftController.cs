/*
 * Popup that lists received gifts in a grid and runs an optional callback after confirm. SetData
 * must be called before Start, because Start reads the list once to create one item per gift.
 * Gifts whose type is NONE are skipped. Like the plain alert, it lowers Config.AlertViewZ while it
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAlertGiftController : MonoBehaviour {
    public UIButton                 confirmBtn;
    public UILabel                  confirmLabel;

    public EventDelegate            confirmEventDelegate;

    public UIGrid                   grid;

    private List<Gift>              _list;

    void Start() {
        Config.AlertViewZ--;
        if (_list != null) {
            for (int i = 0; i < _list.Count; i++) {
                if (ItemManager.Instance.GetGiftType(_list[i]) == ItemType.NONE) {
                    continue;
                }
                GameObject item        = GameObject.Instantiate(Resources.Load("Prefabs/UI/AlertGiftItem") as GameObject);
                item.transform.parent  = grid.transform;
                item.transform.localPosition = new Vector3(0, 0, 0);
                item.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
                UIAlertGiftItemController controller = item.GetComponent<UIAlertGiftItemController>();
                controller.SetData(_list[i]);
            }
            // Arranges the grid once all items have been added.
            grid.Reposition();
        }
    }

    void OnDestroy() {
        Config.AlertViewZ++;
    }

    public void SetData(List<Gift> list) {
        _list = list;
    }

    public void OnConfirm() {
        Object.DestroyImmediate(gameObject);
        if (confirmEventDelegate != null) {
            confirmEventDelegate.Execute();
        }
    }

    public void OnClick() {
        // Closing destroys the popup without running the confirm callback.
        Object.DestroyImmediate(gameObject);
    }
}
