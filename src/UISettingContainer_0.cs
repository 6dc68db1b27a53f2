/*
 * Binds the sound and music toggles to stored preferences, where a checked toggle means that
 * channel is off. Start copies the saved flags onto the toggles, and OnToggleChanged writes the
 * new flag back and updates AudioManager.
 */
using UnityEngine;

public class UISettingContainer_0 : MonoBehaviour
{
    public UIToggle[] toggles = new UIToggle[2];
    public UIButton[] buttons = new UIButton[3];
    private bool _isInitialed = false;

    // Use this for initialization
    void Start()
    {
        toggles[0].value = !CheckSound();
        toggles[1].value = !CheckMusic();
    }

    void LateUpdate()
    {
        if (!_isInitialed)
        {
        }
    }

    /// <summary>
    /// Reads the flag with 1 (on) as the default and writes it back, so the key exists after the
    /// first call.
    /// </summary>
    public static bool CheckSound()
    {
        bool sound = PlayerPrefs.GetInt(Config.SETTING_SOUND, 1) == 1;
        PlayerPrefs.SetInt(Config.SETTING_SOUND, ((sound) ? 1 : 0));
        return sound;
    }

    public static bool CheckMusic()
    {
        bool open = PlayerPrefs.GetInt(Config.SETTING_MUSIC, 1) == 1;
        PlayerPrefs.SetInt(Config.SETTING_MUSIC, ((open) ? 1 : 0));
        return open;
    }

    public void OnToggleChanged()
    {
        // Checked means muted, so the stored flag is the inverse: a checked Toggle_0 stores 0.
        bool isOpen = !UIToggle.current.value;
        int iOpen = isOpen ? 1 : 0;
        if (UIToggle.current.name == "Toggle_0")
        {
            PlayerPrefs.SetInt(Config.SETTING_SOUND, iOpen);
            AudioManager.instance.isSoundEnable = isOpen;

        }
        else if (UIToggle.current.name == "Toggle_1")
        {
            PlayerPrefs.SetInt(Config.SETTING_MUSIC, iOpen);
            AudioManager.instance.isMusicEnable = isOpen;
            AudioManager.instance.ToggleMusic(isOpen);
        }
    }

    public void OnButtonClicked()
    {
        if (UIButton.current.name == "Control_1")
        {
        }
    }
}
