/*
 * Loops an iTween animation of a hand sprite sliding from `from` to `to` with a trail stretching
 * behind it. Each step names the next by its oncomplete string, so renaming a method breaks the
 * chain: PerformSlide → Trailing → TrailFade → HandFade → PerformSlide. The cycle repeats until
 * the object is destroyed, and from and to must be set before the first PerformSlide.
 */
using UnityEngine;

public class SlideGestureController : MonoBehaviour
{
    public enum TrailSide
    {
        Left,
        Right
    }

    public UISprite hand = null;
	public UISprite trail = null;

    /// <summary>
    /// Left points the hand along the travel direction, and Right turns it a further 180 degrees.
    /// </summary>
    public TrailSide side;

    public Vector2 from = new Vector2(0.0f, 0.0f);
    public Vector2 to = new Vector2(0.0f, 0.0f);
	
    public void PerformSlide()
    {
        float deltaY = to.y - from.y;
        float deltaX = to.x - from.x;

        hand.transform.localPosition = new Vector3(from.x, from.y, 0);
        if (side == TrailSide.Left)
        {
            // Atan2 gives the travel angle in degrees: (-200, 0) to (200, 0) gives 0, and (35,
            // 200) to (35, -200) gives -90.
            hand.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI);
        }
        else
        {
            hand.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(-deltaY, -deltaX) * 180 / Mathf.PI);
        }
        // ignoretimescale makes every step run on real time, unaffected by Time.timeScale.
        iTween.FadeTo(hand.gameObject, iTween.Hash("alpha", 1.0f, "time", 0.3f,"ignoretimescale", true, "easetype", iTween.EaseType.linear,
                                            "oncompletetarget", gameObject, "oncomplete", "Trailing"));
    }

    private void Trailing()
    {
        iTween.MoveTo(hand.gameObject, iTween.Hash("position", new Vector3(to.x , to.y, 0), "time", 0.3f, "islocal", true, "ignoretimescale", true,
                                                        "easetype", iTween.EaseType.linear));

		// A 400-unit slide scales the trail's x to 4, and TrailFade later collapses it back to 0.
		var scale = Vector2.Distance (from, to) / 100;
		iTween.ScaleTo (trail.gameObject, iTween.Hash("scale", new Vector3 (scale, 1, 1), "time", 0.3f, "ignoretimescale", true,
			"easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "TrailFade"));
    }

	private void TrailFade()
	{
		iTween.ScaleTo(trail.gameObject, iTween.Hash("scale", new Vector3(0.0f, 1, 1),"time", 0.3f, "ignoretimescale", true, 
			"easetype", iTween.EaseType.linear, "oncompletetarget",gameObject, "oncomplete", "HandFade"));
	}

    private void HandFade()
    {
        iTween.FadeTo(hand.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear,
                                        "oncompletetarget", gameObject, "oncomplete", "PerformSlide"));
    }
}
