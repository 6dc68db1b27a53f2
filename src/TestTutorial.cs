/*
 * Replays a scripted hand-slide demo with NGUI tweens, starting 1 second after Start and repeating
 * every 1.8 seconds. Each cycle resets the object and schedules a fade-in at 0.1 s, a move with a
 * spawned trail at 0.6 s and a fade-out at 1.1 s, finishing by 1.4 s.
 */
using UnityEngine;

public class TestTutorial : MonoBehaviour
{
    public GameObject trailPrefab = null;
    public Transform tipPos = null;
    private Transform selfTrans = null;
    private Transform trail = null;

    // Use this for initialization
    void Start()
    {
        selfTrans = transform;
        InvokeRepeating("PerformSlide", 1.0f, 1.8f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void PerformSlide()
    {
        selfTrans.localPosition = new Vector3(-200, 200, 0);
        var tweenAlpha = selfTrans.GetComponent<TweenAlpha>();
        var tweenPosition = selfTrans.GetComponent<TweenPosition>();
        // Leftover tween components are removed at once rather than at frame end, so they stop
        // acting on the reset position.
        DestroyImmediate(tweenAlpha);
        DestroyImmediate(tweenPosition);

        Invoke("TweenAlphaOne", 0.1f);
        Invoke("TweenPositionRight", 0.6f);
        Invoke("TweenAlphaZero", 1.1f);
    }

    private void TweenAlphaOne()
    {
        TweenAlpha tAlpha = TweenAlpha.Begin(gameObject, 0.3f, 1.0f);
    }

    private void TweenPositionRight()
    {
        GameObject go = (GameObject)Instantiate(trailPrefab, tipPos.position, tipPos.rotation);
        trail = go.transform;

        // Parented to tipPos so the trail follows it; TweenAlphaZero destroys it 0.2 s after the
        // fade-out starts.
        trail.parent = tipPos;

        TweenPosition tPosition = TweenPosition.Begin(gameObject, 0.5f, new Vector3(400, 200, 0));
    }

    private void TweenAlphaZero()
    {
        TweenAlpha tAlpha = TweenAlpha.Begin(gameObject, 0.3f, 0.0f);

        if (trail != null)
        {
            Destroy(trail.gameObject, 0.2f);
        }
    }
}
