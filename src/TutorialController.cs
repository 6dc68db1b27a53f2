/*
 * Runs in-game gesture prompts for the single and two-player tutorials, reachable through the
 * static Current. Normal input is disabled from StartTutorial until ClickEndTutorial. A Show*
 * method shows a tip, slows the game to 0.2 and places a gesture prefab under uiRoot, with a
 * SlideGestureController given from/to points. Keyboard input (polled each Update) or an EasyTouch
 * swipe that matches the accepted direction for that side removes the prefab. It then restores
 * full speed, forwards the direction to the player and clears the accepted direction. Any other
 * input is dropped.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy; GestureTrigger does nothing while it is null.
    /// </summary>
    public static TutorialController Current = null;

    public bool isSingle = true;

    /// <summary>
    /// True from StartGestureTutorial until StopShowGesture; WaitingOpreation freezes the game only
    /// while it is set.
    /// </summary>
    public bool showing = false;

    public GameObject uiRoot;
    public GameObject tapGesturePrefab;
    public GameObject slideGesturePrefab;
    public GameObject slideGestureLeftHandPrefab;
    public GameObject splitPrefab;

    /// <summary>
    /// Overwritten in Start from the screen width, so the inspector value has no effect.
    /// </summary>
    public float SwipeMinDistance = 25;

    /// <summary>
    /// Consumed once: reset to None after the first matching input, so each prompt accepts a single
    /// answer per side.
    /// </summary>
    public DirectionInput leftAcceptDirection = DirectionInput.None;// 本次教学中左边玩家可接受的手势
    public DirectionInput rightAcceptDirection = DirectionInput.None;// 本次教学中右边玩家可接受的手势

    private float screenWidth = 0;

    /// <summary>
    /// Stored squared so SwipeHandler can compare against sqrMagnitude without a square root; Start
    /// replaces this default.
    /// </summary>
    private float swipeMinSqrDis = 20 * 20;
    private float swipeDistance = 0f;
    private float swipeAngle = 0f;
    private Vector2 swipeVector = Vector2.zero;

    /// <summary>
    /// One slot per EasyTouch finger index, 0 to 9. Set when a swipe from that finger has been
    /// classified, so its later On_Swipe events are ignored until SwipeEndHandler clears it.
    /// </summary>
    private bool[] touchCancelFlag = null;

    /// <summary>
    /// The prefab instance for the current prompt; StopShowGesture destroys it.
    /// </summary>
    private GameObject gestureObject = null;

    void Start()
    {
        // Current is set first so triggers can reach the controller as soon as it starts.
        Current = this;
        if (uiRoot == null)
            uiRoot = GUIController.instance.rootUI;
        StartTutorial();
        touchCancelFlag = new bool[10];
        ClearCancelFlag();
        // Cached for the split-screen hand positions and the left/right half test in SwipeHandler.
        screenWidth = Screen.width;
        // Set current SwipeMinDistance by screen width
        if (screenWidth <= 800f)
        {
            SwipeMinDistance = 20f;
        }
        else if (screenWidth <= 1136f)
        {
            SwipeMinDistance = 25f;
        }
        else if (screenWidth <= 1300)
        {
            SwipeMinDistance = 30f;
        }
        else
        {
            SwipeMinDistance = 35f;
        }
        swipeMinSqrDis = SwipeMinDistance * SwipeMinDistance;
    }

    void Update()
    {
        KeyInput();
    }

    void OnEnable()
    {
        // Handlers are removed in both OnDisable and OnDestroy; removing a delegate that is not
        // subscribed does nothing in C#, so the double removal is harmless.
        EasyTouch.On_Swipe += SwipeHandler;
        EasyTouch.On_SwipeEnd += SwipeEndHandler;
    }

    void OnDisable()
    {
        EasyTouch.On_Swipe -= SwipeHandler;
        EasyTouch.On_SwipeEnd -= SwipeEndHandler;
    }

    void OnDestroy()
    {
        EasyTouch.On_Swipe -= SwipeHandler;
        EasyTouch.On_SwipeEnd -= SwipeEndHandler;
        Current = null;
    }

    void ClearCancelFlag()
    {
        // Releases every finger so the next swipe from any of them is classified again.
        for (int i = 0; i < 10; i++)
        {
            touchCancelFlag[i] = false;
        }
    }

    public void TipsStart()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_tip);
    }

    public void StartTutorial()
    {
        // With the regular input path off, only this class's handlers pass input to the players.
        InputController.instance.SetInputEnable(false);
    }

    public void EndTutorial()
    {
        // The game stays at speed 0 while the end alert is up, and both alert buttons lead to
        // ClickEndTutorial.
        GameManager.instance.SetGameSpeed(0.0f);
        GameAttribute.ShowAlert(StringManager.Instance.stringMapper.teach_over, StringManager.Instance.stringMapper.confirm,
                                new EventDelegate(ClickEndTutorial), new EventDelegate(ClickEndTutorial));
    }

    public void ClickEndTutorial()
    {
        GameManager.instance.SetGameSpeed(1.0f);
        // Both tutorial flags are set whichever mode just finished.
        GameAttribute.instance.HasSingleTutorial = true;
        GameAttribute.instance.HasTwoPlayersTutorial = true;
        InputController.instance.SetInputEnable(true);
        // Destroying the object runs OnDestroy, which unsubscribes from EasyTouch and clears
        // Current.
        Destroy(gameObject);
    }

    //用于单人教程
    public void ShowUpGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_up);

        StartGestureTutorial();
        // Up and right prompts use slideGesturePrefab, and down and left use
        // slideGestureLeftHandPrefab. Points are in uiRoot local units, here a 400-unit vertical
        // slide at x 35.
        gestureObject = NGUITools.AddChild(uiRoot, slideGesturePrefab);
        var sgc = gestureObject.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(35, -200);
        sgc.to = new Vector2(35, 200);
        sgc.PerformSlide();
    }

    public void ShowDownGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_down);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, slideGestureLeftHandPrefab);
        var sgc = gestureObject.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(35, 200);
        sgc.to = new Vector2(35, -200);
        sgc.PerformSlide();
    }

    public void ShowLeftGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_left);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, slideGestureLeftHandPrefab);
        var sgc = gestureObject.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(200, 0);
        sgc.to = new Vector2(-200, 0);
        sgc.PerformSlide();
    }

    public void ShowRightGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_right);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, slideGesturePrefab);
        var sgc = gestureObject.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(-200, 0);
        sgc.to = new Vector2(200, 0);
        sgc.PerformSlide();
    }

    //用于双人教程
    public void ShowRightGestureForLeftPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_right);

        StartGestureTutorial();
        // Two-player prompts nest the hand under a splitPrefab instance. Their x values are
        // eighths of the screen width, negative for the left player and positive for the right. At
        // 1136 px this slide runs from -426 to -142.
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGesturePrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(-3 * screenWidth / 8, 0);
        sgc.to = new Vector2(-1 * screenWidth / 8, 0);
        sgc.PerformSlide();
    }

    public void ShowLeftGestureForLeftPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_left);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGestureLeftHandPrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(-1 * screenWidth / 8, 0);
        sgc.to = new Vector2(-3 * screenWidth / 8, 0);
        sgc.PerformSlide();
    }

    public void ShowLeftGestureForRightPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_left);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGestureLeftHandPrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(3 * screenWidth / 8, 0);
        sgc.to = new Vector2(1 * screenWidth / 8, 0);
        sgc.PerformSlide();
    }

    public void ShowUpGestureForLeftPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_up);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGesturePrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        // -2/8 of the width puts the vertical slide at the centre of the left player's range, -284
        // at 1136 px.
        sgc.from = new Vector2(-2 * screenWidth / 8, -200);
        sgc.to = new Vector2(-2 * screenWidth / 8, 200);
        sgc.PerformSlide();
    }

    public void ShowUpGestureForRightPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_up);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGesturePrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(2 * screenWidth / 8, -200);
        sgc.to = new Vector2(2 * screenWidth / 8, 200);
        sgc.PerformSlide();
    }

    public void ShowDownGestureForLeftPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_down);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGestureLeftHandPrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(-2 * screenWidth / 8, 200);
        sgc.to = new Vector2(-2 * screenWidth / 8, -200);
        sgc.PerformSlide();
    }

    public void ShowDownGestureForRightPlayer()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_down);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, splitPrefab);
        var handObj = NGUITools.AddChild(gestureObject, slideGestureLeftHandPrefab);
        var sgc = handObj.GetComponent<SlideGestureController>();
        sgc.from = new Vector2(2 * screenWidth / 8, 200);
        sgc.to = new Vector2(2 * screenWidth / 8, -200);
        sgc.PerformSlide();
    }

    public void ShowTapGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_click);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, tapGesturePrefab);
        // The tap prompt has no SlideGestureController; it is only placed 100 units up.
        gestureObject.transform.localPosition = new Vector3(0, 100, 0);
    }

    public void ShowSlideGesture()
    {
        GUIController.instance.ShowTipMessage(StringManager.Instance.stringMapper.teach_swipe);

        StartGestureTutorial();
        gestureObject = NGUITools.AddChild(uiRoot, slideGestureLeftHandPrefab);
        var sgc = gestureObject.GetComponent<SlideGestureController>();
        // One slide across both halves, from 3/8 to -3/8 of the width (426 to -426 at 1136 px).
        sgc.from = new Vector2(3 * screenWidth / 8, 0);
        sgc.to = new Vector2(-3 * screenWidth / 8, 0);
        sgc.PerformSlide();
    }

    public void StopShowGesture()
    {
        // Speed is restored to 1 even if no prefab exists, because EndGestureTutorial is called
        // unconditionally.
        showing = false;
        EndGestureTutorial();
        if (gestureObject != null)
        {
            Destroy(gestureObject);
            gestureObject = null;
        }
    }

    public void StartGestureTutorial()
    {
        showing = true;
        // The game runs at 0.2 from the moment a prompt appears until it is answered or
        // WaitingOpreation freezes it.
        GameManager.instance.SetGameSpeed(0.2f);
    }

    public void WaitingOpreation()
    {
        // GestureTrigger calls this when the player leaves the trigger volume. An unanswered
        // prompt stops the game until the correct input arrives, and an answered one leaves the
        // speed alone.
        if (showing)
        {
            GameManager.instance.SetGameSpeed(0.0f);
        }
    }

    public void EndGestureTutorial()
    {
        GameManager.instance.SetGameSpeed(1.0f);
    }

    void KeyInput()
    {
        // While paused, key presses are dropped rather than queued.
        if (GameManager.instance.isPause)
            return;

        DirectionInput input = DirectionInput.None;

        //Left keyboard
        var leftPlayer = GameManager.instance.GetLeftPlayer();
        if (leftPlayer != null)
        {
            // The else-if chain means only one key per frame counts, checked in the order A, D, W,
            // S.
            if (Input.GetKeyDown(KeyCode.A))
                input = DirectionInput.Left;
            else if (Input.GetKeyDown(KeyCode.D))
                input = DirectionInput.Right;
            else if (Input.GetKeyDown(KeyCode.W))
                input = DirectionInput.Up;
            else if (Input.GetKeyDown(KeyCode.S))
                input = DirectionInput.Down;

            // The prompt is closed before the player gets the input, so the player acts at speed
            // 1. A key that doesn't match the accepted direction is never forwarded.
            if (leftAcceptDirection != DirectionInput.None && leftAcceptDirection == input)
            {
                this.StopShowGesture();
                leftPlayer.KeyInput(input);
                leftAcceptDirection = DirectionInput.None;
            }

            // Reset here because the right-player block assigns input only when an arrow key is
            // down; otherwise the left player's key could match rightAcceptDirection.
            input = DirectionInput.None;
        }

        //Right keyboard
        var rightPlayer = GameManager.instance.GetRightPlayer();
        if (rightPlayer != null)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
                input = DirectionInput.Left;
            else if (Input.GetKeyDown(KeyCode.RightArrow))
                input = DirectionInput.Right;
            else if (Input.GetKeyDown(KeyCode.UpArrow))
                input = DirectionInput.Up;
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                input = DirectionInput.Down;

            if (rightAcceptDirection != DirectionInput.None && rightAcceptDirection == input)
            {
                this.StopShowGesture();
                rightPlayer.KeyInput(input);
                rightAcceptDirection = DirectionInput.None;
            }

            input = DirectionInput.None;
        }
    }

    public void SwipeStartHandler(Gesture gesture)
    {
    }

    public void SwipeHandler(Gesture gesture)
    {
        if (GameManager.instance.isPause)
            return;

        // A finger that already produced a classified swipe is ignored until SwipeEndHandler
        // releases it.
        if (touchCancelFlag[gesture.fingerIndex])
            return;

        // swipeDistance holds the squared length, matching swipeMinSqrDis.
        swipeVector = gesture.position - gesture.startPosition;
        swipeDistance = (gesture.position - gesture.startPosition).sqrMagnitude;

        if (swipeDistance > swipeMinSqrDis)
        {
            swipeVector = swipeVector.normalized;
            // The angle lies in -180 to 180 degrees. A swipe normalized to (0.6, 0.8) gives about
            // 53.1 and falls in the Up sector [45, 135).
            swipeAngle = Mathf.Atan2(swipeVector.y, swipeVector.x) * 180 / Mathf.PI;
            ScreenPos playerPos;
            // Side is decided by where the swipe started, not where it ends; exactly mid-screen
            // counts as left.
            if (gesture.startPosition.x <= screenWidth / 2)
            {
                playerPos = ScreenPos.Left;
            }
            else
            {
                playerPos = ScreenPos.Right;
            }

            DirectionInput direction;
            if (swipeAngle >= -45 && swipeAngle < 45)
            {
                direction = DirectionInput.Right;
            }
            else if (swipeAngle >= 45 && swipeAngle < 135)
            {
                direction = DirectionInput.Up;
            }
            else if ((swipeAngle >= 135 && swipeAngle <= 180) || (swipeAngle >= -180 && swipeAngle < -135))
            {
                direction = DirectionInput.Left;
            }
            else if (swipeAngle >= -135 && swipeAngle < -45)
            {
                direction = DirectionInput.Down;
            }
            else
            {
                direction = DirectionInput.None;
                Debug.LogError("Detect a None input from EasyTouch!");
            }

            // The finger is consumed even when the direction is rejected, so a wrong swipe needs a
            // lift and a new swipe.
            touchCancelFlag[gesture.fingerIndex] = true;
            // In single play every swipe goes to the left player, whichever half it started on.
            if (GameAttribute.instance.isSinglePlay)
            {
                var leftPlayer = GameManager.instance.GetLeftPlayer();
                if (leftPlayer != null)
                {
                    if (leftAcceptDirection != DirectionInput.None && leftAcceptDirection == direction)
                    {
                        StopShowGesture();
                        leftPlayer.TouchInput(direction);
                        leftAcceptDirection = DirectionInput.None;
                    }
                }
            }
            else
            {
                if (playerPos == ScreenPos.Left)
                {
                    var leftPlayer = GameManager.instance.GetLeftPlayer();
                    if (leftPlayer != null)
                    {
                        if (leftAcceptDirection != DirectionInput.None && leftAcceptDirection == direction)
                        {
                            StopShowGesture();
                            leftPlayer.TouchInput(direction);
                            leftAcceptDirection = DirectionInput.None;
                        }
                    }
                }
                else
                {
                    var rightPlayer = GameManager.instance.GetRightPlayer();
                    if (rightPlayer != null)
                    {
                        if (rightAcceptDirection != DirectionInput.None && rightAcceptDirection == direction)
                        {
                            StopShowGesture();
                            rightPlayer.TouchInput(direction);
                            rightAcceptDirection = DirectionInput.None;
                        }
                    }
                }
            }		
        }
    }

    public void SwipeEndHandler(Gesture gesture)
    {
        // Frees the finger for its next swipe once EasyTouch reports the swipe has ended.
        if (touchCancelFlag[gesture.fingerIndex])
        {
            touchCancelFlag[gesture.fingerIndex] = false;
        }
    }
}
