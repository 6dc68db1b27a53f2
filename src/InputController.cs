/*
 * Turns keyboard keys, touch swipes and tilt into player commands. A singleton set in Start, it
 * sizes the swipe threshold to the screen width, enables the gyroscope when present, and
 * subscribes to EasyTouch events while enabled. Each frame Update polls WASD for the left player
 * and the arrow keys for the right. In the reward scene it also feeds the host player a tilt
 * value, taken from the gyroscope or eased toward -1 or 1 while the left or right half of the
 * screen is held. Each finger's swipe yields at most one direction until it ends, routed by screen
 * half or to the host.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

    public float SwipeTimeOut = 1.0f;
    /// <summary>
    /// Overwritten in Start from the screen width; only its square, swipeMinSqrDis, is compared.
    /// </summary>
    public float SwipeMinDistance = 25.0f;

    private bool accelerateInput = false;
    /// <summary>
    /// keyInput gates everything in Update, keys and tilt, and touchInput gates every EasyTouch
    /// handler.
    /// </summary>
    private bool keyInput = true;
    private bool touchInput = true;
    private bool bGyroInput = true;

    private float screenWidth;

    /// <summary>
    /// Compared with the squared drag length so no square root is needed; the initial 400 is 20
    /// squared and is replaced in Start.
    /// </summary>
    private float swipeMinSqrDis = 400.0f;

    private float swipeDistance;
    private float swipeAngle;
    private Vector2 swipeVector = Vector2.zero;

	public static InputController instance;

    /// <summary>
    /// One flag per finger, set once that finger's swipe issues a direction. fingerIndex is used
    /// directly as the index, so it must be 0 to 9.
    /// </summary>
    bool[] touchCancelFlag;

    public bool gyroVisible;
    Gyroscope gyro;

	/// <summary>
	/// _gyroValue is the simulated tilt used without a gyroscope; the two touch flags record which
	/// screen half is held.
	/// </summary>
	float _gyroValue;
	bool _isLeftTouched, _isRightTouched;

    void Start()
    {
        instance = this;

        touchCancelFlag = new bool[10];
        ClearCancelFlag();
        screenWidth = Screen.width;

        // Example: a 1024-pixel-wide screen falls in the second band, giving 25 pixels and a
        // squared threshold of 625.
        if(screenWidth <= 800)
        {
            SwipeMinDistance = 20.0f;
        }
        else if(screenWidth <= 1136)
        {
            SwipeMinDistance = 25.0f;
        }
        else if(screenWidth <= 1300)
        {
            SwipeMinDistance = 30.0f;
        }
        else
        {
            SwipeMinDistance = 35.0f;
        }

        swipeMinSqrDis = SwipeMinDistance * SwipeMinDistance;

        // GUIController.ShowRewardTutorial reads gyroVisible to choose which tutorial to show.
        gyroVisible = SystemInfo.supportsGyroscope;
        if(gyroVisible)
        {
            gyro = Input.gyro;
            gyro.enabled = true;
        }
    }

    void OnEnable() 
    {
        EasyTouch.On_SwipeStart += SwipeStartHandler;
        EasyTouch.On_Swipe += SwipeHandler;
        EasyTouch.On_SwipeEnd += SwipeEndHandler;
        EasyTouch.On_TouchStart += TouchStartHandler;
        EasyTouch.On_TouchUp += TouchUpHandler;
    }
 
    /// <summary>
    /// Removing a handler that is not subscribed does nothing, so unsubscribing in both OnDisable
    /// and OnDestroy is harmless.
    /// </summary>
    void OnDisable() 
    {
        EasyTouch.On_SwipeStart -= SwipeStartHandler;
        EasyTouch.On_Swipe -= SwipeHandler;
        EasyTouch.On_SwipeEnd -= SwipeEndHandler;
        EasyTouch.On_TouchStart -= TouchStartHandler;
        EasyTouch.On_TouchUp -= TouchUpHandler;
    }

    void OnDestroy() 
    {
        EasyTouch.On_SwipeStart -= SwipeStartHandler;
        EasyTouch.On_Swipe -= SwipeHandler;
        EasyTouch.On_SwipeEnd -= SwipeEndHandler;
        EasyTouch.On_TouchStart -= TouchStartHandler;
        EasyTouch.On_TouchUp -= TouchUpHandler;
    }

    void Update()
    {
        if (keyInput)
        {
            KeyInput();

            // Tilt drives the host only in the reward scene, and only when GameManager and its
            // host controller exist.
            if(GameAttribute.instance.isRewardScene && GameManager.instance != null && GameManager.instance.playerControllerHost != null)
            {
                if(gyro != null)
                {
                    GameManager.instance.playerControllerHost.GyroInput(gyro.gravity.x);
                }
                else
                {
					// Holding a half eases the value toward -1 or 1 at rate deltaTime, and
					// releasing eases it back to 0 five times faster. Example: at 60 fps from 0,
					// one left-held frame gives about -0.017.
					if(_isLeftTouched)
					{
						_gyroValue = Mathf.Lerp(_gyroValue, -1f, Time.deltaTime);
					}
					else if(_isRightTouched)
					{
						_gyroValue = Mathf.Lerp(_gyroValue, 1f, Time.deltaTime);
					}
					else
					{
						_gyroValue = Mathf.Lerp(_gyroValue, 0, 5f * Time.deltaTime);
					}

					GameManager.instance.playerControllerHost.GyroInput(_gyroValue);
                }
            }
        }
    }

    void ClearCancelFlag()
    {
        for(int i = 0; i < 10; ++i)
        {
            touchCancelFlag[i] = false;
        }
    }

    /// <summary>
    /// Clearing every finger flag ensures no swipe stays blocked after input is re-enabled.
    /// </summary>
    public void SetInputEnable(bool flag)
    {
        keyInput = flag;
        touchInput = flag;
        bGyroInput = flag;

        ClearCancelFlag();
    }

    /// <summary>
    /// Enabling acceleration turns key and touch input off, and disabling it turns them back on.
    /// </summary>
    public void SetAccelerationEnable(bool flag)
    {
        keyInput = !flag;
        touchInput = !flag;
        accelerateInput = flag;
    }

    /// <summary>
    /// Gives each side at most one direction per frame; if several keys go down together, the
    /// earlier test in the chain wins. KeyInput is still called with None when no key is pressed.
    /// </summary>
    void KeyInput()
    {
        DirectionInput dir = DirectionInput.None;

        PlayerController leftPlayer = GameManager.instance.GetLeftPlayer();
        PlayerController rightPlayer = GameManager.instance.GetRightPlayer();

        if (leftPlayer != null)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                dir = DirectionInput.Left;
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                dir = DirectionInput.Right;
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                dir = DirectionInput.Up;
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                dir = DirectionInput.Down;
            }

            // In the reward scene both key sets drive the host: the left player if it is host,
            // otherwise the right player.
            if(GameAttribute.instance.isRewardScene)
            {
                if(leftPlayer.IsHost)
                {
                    leftPlayer.KeyInput(dir);
                }
                else if(rightPlayer != null)
                {
                    rightPlayer.KeyInput(dir);
                }
            }
            else
            {
                leftPlayer.KeyInput(dir);   
            }
            

            dir = DirectionInput.None;
        }

        if (rightPlayer != null)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                dir = DirectionInput.Left;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                dir = DirectionInput.Right;
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                dir = DirectionInput.Up;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                dir = DirectionInput.Down;
            }

            if(GameAttribute.instance.isRewardScene)
            {
                if(leftPlayer.IsHost)
                {
                    leftPlayer.KeyInput(dir);
                }
                else
                {
                    rightPlayer.KeyInput(dir);
                }
            }
            else
            {
                rightPlayer.KeyInput(dir);
            }

            dir = DirectionInput.None;
        }
    }

    public void SwipeStartHandler(Gesture gesture)
    {
        if (!touchInput)
        {
            return;
        }
    }

    public void SwipeHandler(Gesture gesture)
    {


        if (!touchInput)
        {
            return;
        }

        // A finger that already produced a direction is ignored until SwipeEndHandler clears its
        // flag.
        if (touchCancelFlag[gesture.fingerIndex])
        {
            return;
        }

        swipeVector = gesture.position - gesture.startPosition;
        swipeDistance = (gesture.position - gesture.startPosition).sqrMagnitude;

        // Angles fall into four 90-degree sectors centred on the axes. Example: a drag of (30, 40)
        // has squared length 2500, above 625, and an angle of about 53 degrees, giving Up.
        if (swipeDistance > swipeMinSqrDis)
        {
            swipeVector = swipeVector.normalized;
            swipeAngle = Mathf.Atan2(swipeVector.y, swipeVector.x) * Mathf.Rad2Deg;

            DirectionInput dir;

            if (swipeAngle >= -45.0f && swipeAngle < 45.0f)
            {
                dir = DirectionInput.Right;
            }
            else if (swipeAngle >= 45.0f && swipeAngle < 135.0f)
            {
                dir = DirectionInput.Up;
            }
            else if ((swipeAngle >= 135.0f && swipeAngle <= 180.0f) || (swipeAngle >= -180.0f && swipeAngle < -135.0f))
            {
                dir = DirectionInput.Left;
            }
            else if (swipeAngle >= -135.0f && swipeAngle < -45.0f)
            {
                dir = DirectionInput.Down;
            }
            else
            {
                dir = DirectionInput.None;
                Debug.LogError("Detect a None input from EasyTouch!");
            }

            // Flagged before dispatch so the rest of this drag cannot issue a second command.
            touchCancelFlag[gesture.fingerIndex] = true;

            // Single play sends every swipe to the left player, wherever it starts.
            if (GameAttribute.instance.isSinglePlay)
            {
                PlayerController pc = GameManager.instance.GetLeftPlayer();

                if(pc != null)
                {
                    pc.TouchInput(dir);
                }
            }
            else
            {
                PlayerController leftPC = GameManager.instance.GetLeftPlayer();
                PlayerController rightPC = GameManager.instance.GetRightPlayer();

                if(GameAttribute.instance.isRewardScene)
                {
                    if(leftPC.IsHost)
                    {
                        leftPC.TouchInput(dir);
                    }
                    else
                    {
                        rightPC.TouchInput(dir);
                    }
                }
                else
                {
                    // The side is chosen by where the swipe started: an x at or below half the
                    // screen width goes to the left player.
                    ScreenPos screenPos;
                    if (gesture.startPosition.x <= (screenWidth / 2))
                    {
                        screenPos = ScreenPos.Left;
                        if(leftPC != null)
                        {
                            leftPC.TouchInput(dir);
                        }
                    }
                    else
                    {
                        screenPos = ScreenPos.Right;
                        if(rightPC != null)
                        {
                            rightPC.TouchInput(dir);
                        }
                    }
                }
            }
        }
    }

    public void SwipeEndHandler(Gesture gesture)
    {
        if (!touchInput)
        {
            return;
        }

        if (touchCancelFlag[gesture.fingerIndex])
        {
            touchCancelFlag[gesture.fingerIndex] = false;
        }

		// Ending any swipe also clears both held-half flags used for the simulated tilt.
		_isLeftTouched = false;
		_isRightTouched = false;
    }

    public void TouchStartHandler(Gesture gesture)
    {
        if (!touchInput)
        {
            return;
        }

		// Two fingers on different halves can set both flags, and Update then favors left because
		// it tests that flag first.
		if(gesture.startPosition.x <= (screenWidth / 2))
		{
			_isLeftTouched = true;
		}
		else
		{
			_isRightTouched = true;
		}
    }

    public void TouchUpHandler(Gesture gesture)
    {
        if (!touchInput)
        {
            return;
        }

		// Any finger lifting clears both halves, even while another finger is still down.
		_isLeftTouched = false;
		_isRightTouched = false;
    }
}
