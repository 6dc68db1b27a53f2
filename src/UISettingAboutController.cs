using UnityEngine;

public class UISettingAboutController : MonoBehaviour
{
    public UILabel label;
    public UILabel label_no_weibo;

	// Use this for initialization
	void Start ()
	{
	    bool open = true;
	    label.gameObject.SetActive(open);
	    label_no_weibo.gameObject.SetActive(!open);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
