/*
 * Shows a live character count for a text input; OnSendClicked only writes the text to the log.
 */
using UnityEngine;

public class UISettingContainer_2 : MonoBehaviour
{

    public UIInput input;
    public UILabel labelCount;
	// Use this for initialization
	void Start ()
	{
	    Debug.Log("count = " + input.value.Length);
        labelCount.text = string.Empty + input.value.Length;
	}

    public void OnInputChanged()
    {
        labelCount.text = string.Empty + input.value.Length;
    }

    public void OnSendClicked()
    {
        string text = input.value;
        Debug.Log("text = " + text);
    }
}
