/*
 * Plays the shared cancel sound through AudioManager.instance whenever OnClick is invoked.
 */
using UnityEngine;

public class PlayCancel : MonoBehaviour {

    void OnClick() {
        AudioManager.instance.PlayCancel();
    }
}
