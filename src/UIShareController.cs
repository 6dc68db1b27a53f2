/*
 * Captures the screen area between two marker objects as a texture and shares it to the timeline
 * scene through WeiXinManager. Share2Circle captures once and reuses the cached texture for later
 * shares until OnCloseClicked destroys it. _isSharing blocks repeated taps while a capture is
 * still pending.
 */
using UnityEngine;
using System.Collections;

public class UIShareController : MonoBehaviour
{

    public GameObject panelShare;
    private Texture2D _texture;
    public UITexture texture;
    public UISprite button;
    public GameObject leftTop;
    public GameObject rightBottom;
    public UILabel labelPoints;

    private bool _isSharing = false;

    void Start()
    {
        StartCoroutine(AdjustTexture());
    }

    private IEnumerator AdjustTexture()
    {
        // Runs after layout so that button.width is final; the preview is then made square at that
        // width.
        yield return new WaitForEndOfFrame();
        texture.height = button.width;
        texture.width = button.width;
    }

    public void OnCloseClicked()
    {
        Destroy(_texture);
        _texture = null;
        _isSharing = false;
        NGUITools.SetActive(panelShare, false);
    }

    public void Share2Circle()
    {
        if (_isSharing)
        {
            return;
        }

        _isSharing = true;
        if (_texture == null)
        {
            StartCoroutine(PostWXScreenshot());
        }
        else
        {
            CommitShare();
        }
    }

    private void CommitShare()
    {
        WeiXinManager.Instance.ChangeScene(WeiXinManager.WXScene.WXSceneTimeline);
        WeiXinManager.Instance.SendImage(_texture, UIGameEndController.instance.onRespResult);
        _isSharing = false;
    }

    IEnumerator PostWXScreenshot()
    {
        // ReadPixels reads the rendered screen, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        var pos1 = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(leftTop.transform.position);
        var pos2 = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(rightBottom.transform.position);

        // Screen y grows upward, so the top-left marker has the larger y: markers at (100, 900)
        // and (500, 300) give a 400 by 600 rect starting at (100, 300).
        int width = (int)(pos2.x - pos1.x);
        int height = (int)(pos1.y - pos2.y);

        _texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        //截取屏幕
        _texture.ReadPixels(new Rect(pos1.x, pos2.y, width, height), 0, 0);
        _texture.Apply();

        yield return 0;

        CommitShare();
    }
}
