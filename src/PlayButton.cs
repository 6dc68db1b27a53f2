/*
 * Plays the shared button-press sound through AudioManager.instance whenever OnClick is invoked.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

    void OnClick() {
        AudioManager.instance.PlayButton();
    }
}
