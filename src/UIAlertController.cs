/*
 * Generic alert popup that destroys itself on either button, then runs the matching optional
 * callback. Config.AlertViewZ is lowered by one while each alert exists and restored on destroy.
 */
using UnityEngine;

public class UIAlertController : MonoBehaviour {
    public UILabel      closeLabel;
    public UILabel      contentLabel;

    public UIButton     confirmBtn;
    public UILabel      confirmLabel;

    // Confirm button is clicked
    public EventDelegate confirmEventDelegate;
    // Close button is clicked
    public EventDelegate closeEventDelegate;

    void Start() {
        Config.AlertViewZ--;
    }

    void OnDestroy() {
        Config.AlertViewZ++;
    }

    public void OnConfirm() {
        // The popup is destroyed before the callback runs, so a callback that opens another alert
        // sees the counter already restored.
        Object.DestroyImmediate(gameObject);
        if (confirmEventDelegate != null) {
            confirmEventDelegate.Execute();
        }
    }

    public void OnClick() {
        Object.DestroyImmediate(gameObject);
        if (closeEventDelegate != null) {
            closeEventDelegate.Execute();
        }
    }
}
