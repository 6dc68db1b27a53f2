/*
 * Base behaviour for track obstacles. After spawning, a check every 0.2 s compares the obstacle's
 * z with the runner's distance and, once within triggerDistance, runs PerformAnimation a single
 * time. That plays the animation and starts the optional horizontal or vertical iTween movement,
 * sounds and effect according to the public flags. FixedUpdate pauses and resumes animator and
 * tweens with the game's pause and game-over state, and OnDespawned undoes everything, including
 * pending invokes, so pooled objects can be reused.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 障碍物
/// </summary>
public class ObstacleObject : InfiniteObject
{

    //是否有动作
    public bool hasAnimation = true;

    //是否横向移动
    public bool moveHorizontal = false;
    //是否横向来回循环移动
    public bool loopHorizontal = false;

    //是否纵向移动
    public bool moveVertical = false;

    //横向移动时，内置翻转的方块
    public Transform flipPart;
    
	//是否发出声音
	public bool playSound = false;

    //障碍物特效
    public Transform obstacleFx;

    //触发距离
    public float triggerDistance = 10f;

	//入对象池时是否需要重置动画
	public bool needResetAnimation = true;

    /// <summary>
    /// Speed used by MoveVertical; OnSpawned replaces it with the value for the current game level.
    /// </summary>
    protected float moveSpeed = 10f;

    /// <summary>
    /// World rotation of flipPart captured in Start and restored on despawn, since Flip keeps
    /// adding 180 degrees.
    /// </summary>
    Vector3 flipPartOriginRotation;

    protected Animator _animator;

	AudioSource[] audios;

    void Start()
    {
        _animator = GetComponent<Animator>();

        if (flipPart != null)
        {
            flipPartOriginRotation = flipPart.rotation.eulerAngles;
        }

        if (obstacleFx != null)
        {
            obstacleFx.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// While paused or over, animator speed goes to 0, tweens on this object pause and child sounds
    /// stop; otherwise animator speed returns to 1 and tweens resume. Stopped sounds are not
    /// restarted here.
    /// </summary>
    void FixedUpdate()
    {
        if (GameManager.instance.isPause || GameManager.instance.isGameOver)
        {
			if (_animator != null && hasAnimation)
            {
                _animator.speed = 0;
            }

            iTween.Pause(gameObject);

			audios = GetComponentsInChildren<AudioSource>();
			if (playSound && audios != null)
			{
				for (int i = 0; i < audios.Length; i++)
				{
					audios[i].Stop();
				}
			}
        }
        else
        {
			if (_animator != null && hasAnimation)
            {
                _animator.speed = 1f;
            }

            iTween.Resume(gameObject);
        }
    }

    #region Implementation of InfiniteObject

    public override void PerformAnimation()
    {
		if (_animator != null && hasAnimation)
        {
			_animator.Play("Base Layer.default");
        }

        if (moveHorizontal)
        {
            MoveHorizontal();
        }

        if (moveVertical)
        {
            MoveVertical();
        }

		if (playSound && AudioManager.instance.isSoundEnable)
		{
			AudioSource[] audios = GetComponentsInChildren<AudioSource>();
			if (audios != null)
			{
				for (int i = 0; i < audios.Length; i++)
				{
					audios[i].Play();
				}
			}
		}

        if (obstacleFx != null)
        {
            obstacleFx.gameObject.SetActive(true);
        }
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if (GameManager.instance != null)
        {
            moveSpeed = GameConfig.GetObstacleSpeed(GameManager.instance.GetCurGameLevel());
        }
        else
        {
            moveSpeed = GameConfig.GetObstacleSpeed(GameLevel.Easy);
        }

        // The distance check starts only when there is some action to trigger, first after 0.2 s
        // and then every 0.2 s.
        if (moveHorizontal || moveVertical || hasAnimation || playSound)
        {
            InvokeRepeating("CheckTrigger", 0.2f, 0.2f);
        }
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

		if (_animator != null && hasAnimation)
        {
			if (needResetAnimation)
			{
				_animator.Play("Base Layer.Empty");
			}
        }

        if (flipPart != null)
        {
            flipPart.rotation = Quaternion.Euler(flipPartOriginRotation);
        }

		if (playSound)
		{
			AudioSource[] audios = GetComponentsInChildren<AudioSource>();
			if (audios != null)
			{
				for (int i = 0; i < audios.Length; i++)
				{
					audios[i].Stop();
				}
			}
		}

		if (obstacleFx != null)
        {
            obstacleFx.gameObject.SetActive(false);
        }

        // Stops the movement tweens and every pending Invoke on this component, including the
        // repeating CheckTrigger and Flip, so nothing carries over into the next spawn.
        iTween.Stop(gameObject);
        CancelInvoke();
    }

    /// <summary>
    /// With flipPart it moves to x = 1.6 at 3.2 units per second and, on arrival, flips once and
    /// starts the ping-pong loop; from x = 0 the first leg takes 0.5 s. Without flipPart it mirrors
    /// x across 0 in 1 s, so x = 1.5 goes to -1.5.
    /// </summary>
    void MoveHorizontal()
    {
        //对象原来横向位置
        Vector3 originPosition = transform.position;
        float destX = originPosition.x;

		//方向移动时间
		float time = 1f;

        //当前方向移动终点横坐标
        float curDestX = 0;
        Hashtable ht = new Hashtable();
        if (flipPart != null)
        {
            //有翻转方块
            curDestX = 1.6f;

            //取1.6和当前目的地的差值作为内置方块的移动时间(20181022-更新获得方块移动时间，匹配方块动画时间)
            time = (curDestX - destX)/ 3.2f;

            iTween.MoveTo(gameObject, iTween.Hash("x", curDestX, "time", time, "easetype", iTween.EaseType.linear));

            //再加一个当前方向开始回头动画
            Invoke("Flip", time);

            //加上当前方向回头时间生成往返移动的方块
            Invoke("MoveHorizontalLoop", time);
        }
        else
        {
            //没有翻转方块
            curDestX = -destX;
            ht.Add("x", curDestX);
            ht.Add("time", time);
            ht.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(gameObject, ht);
        }
    }

    /// <summary>
    /// Ping-pongs between x = 1.6 and -1.6, one second per leg, and flips the inner part every
    /// second so it turns at each end.
    /// </summary>
    void MoveHorizontalLoop()
    {
        iTween.Stop(gameObject);

        Hashtable ht = new Hashtable();
        ht.Add("x", -1.6f);
        ht.Add("time", 1f);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("looptype", iTween.LoopType.pingPong);
        iTween.MoveTo(gameObject, ht);

        InvokeRepeating("Flip", 1f, 1f);
    }

    void Flip()
    {
        if (flipPart != null)
        {
            Vector3 rot = flipPart.rotation.eulerAngles;
            rot.y += 180f;
            flipPart.rotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// Moves 50 units toward lower z at moveSpeed; with moveSpeed 10 that takes 5 s.
    /// </summary>
    void MoveVertical()
    {
        //纵向移动50米
        float destZ = transform.position.z - 50f;

        //移动时间
        float time = 50f / moveSpeed;

        iTween.MoveTo(gameObject, iTween.Hash("z", destZ, "time", time, "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// 当对象将要在跑道上显示出来时，执行障碍物移动动作
    /// </summary>
    void CheckTrigger()
    {
        if (moveHorizontal || moveVertical || hasAnimation || playSound)
        {
            if (GameManager.instance != null)
            {
                float curDis = GameManager.instance.GetCurDistance();

                // Example: obstacle at z = 120 and runner distance 111 give 9, within the default
                // 10, so the action starts and the repeating check is cancelled.
                if (transform.position.z - curDis <= triggerDistance)
                {                    
                    PerformAnimation();                    

                    CancelInvoke("CheckTrigger");
                }
            }
        }
    }

    #endregion
}
