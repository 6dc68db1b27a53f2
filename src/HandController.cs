/*
 * Holds what a tutorial hand needs: a trail prefab, a hand type, start and end transforms, and two
 * tip transforms that Start finds among its children.
 */
using UnityEngine;

public class HandController : MonoBehaviour
{
    public enum HandType
    {
        MoveToLeft,
        MoveToRight,
        MoveToUp,
         MoveToDown,
         MultiTap
    }

    public GameObject trailPrefab;

    public HandType handType;

    public Transform startPos;
    public Transform endPos;
    private Transform tipPosLeft = null;
    private Transform tipPosRight = null;
    private Transform trail;
    private Transform selfTrans = null;
    // Use this for initialization
    void Start()
    {
        selfTrans = transform;

        // Transform.Find matches only direct children by name (or a slash path) and returns null
        // when nothing matches, so both tips must be immediate children.
        tipPosLeft = selfTrans.Find("tipPosLeft");
        tipPosRight = selfTrans.Find("tipPosRight");
    }

    void TweenAlphaToOne()
    {
    }

    void TweenAlphaToZero()
    {
    }

    void TweenPositionToRight()
    {
    }

    void TweenPositionToLeft()
    {
    }

    void TweenPositionToUp()
    {
    }

    void TweenPositionToDown()
    {
    }

    /// <summary>
    /// 用于移动检测器的运行
    /// </summary>
    public void Run()
    {
    }
}
