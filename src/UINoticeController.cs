/*
 * Runs a notice window that sets GameAttribute's tagBack to TAG_NOTHING while it exists and to
 * TAG_QUIT when destroyed; it closes on the Escape key or OnCloseClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINoticeController : MonoBehaviour
{
    public Transform leftTop;
    public Transform rightBottom;

    void Start()
    {
        GameAttribute.instance.tagBack = Config.TAG_NOTHING;
        StartCoroutine(InitWebView());
    }

    void OnDestroy()
    {
        GameAttribute.instance.tagBack = Config.TAG_QUIT;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseClicked();
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    public void OnCloseClicked()
    {
        GameObject.Destroy(gameObject);
    }

    private IEnumerator InitWebView()
    {
        yield return new WaitForFixedUpdate();
    }
}
