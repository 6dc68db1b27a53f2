/*
 * Drives a falling obstacle that the player must break by tapping. Once the runner is near, the
 * model drops onto the track, the game slows and input is turned off, and taps on the model
 * advance it through three phases until it breaks and fades out. The base class's distance check
 * calls PerformAnimation. The iTween drop's completion calls StartLiandian, which subscribes
 * ProcessLiandian to EasyTouch touch-up events. Either the final tap or a player collision through
 * StopLiandian unsubscribes it and restores speed and input, and OnDespawned puts model, colours,
 * colliders and counters back for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 炼钉障碍物
/// </summary>
public class LiandianObject : ObstacleObject {

    /// <summary>
    /// Progress of the tap sequence; a tap advances it by at most one step, and reaching Phase3
    /// breaks the obstacle.
    /// </summary>
    enum LiandianPhase
    {
        PhaseNone,
        Phase1,
        Phase2,
        Phase3,
    };

    /// <summary>
    /// Child named Model that drops, receives the taps and fades out; Start logs an error if it is
    /// not found.
    /// </summary>
    Transform liandianModel;
    
    /// <summary>
    /// Both colliders stay off until PerformAnimation, so nothing is tapped or hit before the drop;
    /// the model's collider is what gesture picking must hit for a tap to count.
    /// </summary>
    Collider selfCollider;
    Collider liandianCollider;

    /// <summary>
    /// All renderers under this object, cached once; the material from RandomMaterial is given to
    /// every one of them, and their alpha is reset on despawn.
    /// </summary>
    Renderer[] _renderers;

    Material modelMat;

    /// <summary>
    /// Candidate materials for the model; RandomMaterial indexes this list directly, so it needs at
    /// least one entry.
    /// </summary>
    public List<Material> liandianMaterialList = new List<Material>();

    public GameObject shangyanObj;
    public GameObject xiayanObj;
    public Transform xiayanPos;
    public Transform shangyanPos1;
    public Transform shangyanPos2;
    public Transform shangyanPos3;

    //根据引导修改为3
    int tapPhase1 = 3;
    /// <summary>
    /// Together with tapPhase1 these are cumulative tap counts for Phase1, Phase2 and Phase3;
    /// OnSpawned replaces all three with the per-level values before they are used.
    /// </summary>
    int tapPhase2 = 10;
    int tapPhase3 = 20;
    int curTap = 0;

    /// <summary>
    /// True from the end of the drop until the obstacle breaks or StopLiandian runs; only then are
    /// taps counted and player collisions hurt.
    /// </summary>
    bool inLiandian = false;
    LiandianPhase phase = LiandianPhase.PhaseNone;

    /// <summary>
    /// Caches the animator, model, renderers and colliders, then hides the model and disables both
    /// colliders so the obstacle stays inert until PerformAnimation.
    /// </summary>
    void Start()
    {
        _animator = GetComponent<Animator>();

        if (_animator == null)
        {
            Debug.LogError("There must be an Animator on Liandian model!");
        }

        liandianModel = transform.Find("Model");
        if (liandianModel == null)
        {
            Debug.LogError("There must be a liandian model!");
        }

        _renderers = GetComponentsInChildren<Renderer>();

        selfCollider = GetComponent<Collider>();
        liandianCollider = liandianModel.GetComponent<Collider>();

        selfCollider.enabled = false;
        liandianCollider.enabled = false;

        liandianModel.gameObject.SetActive(false);
    }

    /// <summary>
    /// On every fixed step the animator is frozen while the game is paused or over, and its speed
    /// is set back to 1 otherwise.
    /// </summary>
    void FixedUpdate()
    {
        if (GameManager.instance.isPause || GameManager.instance.isGameOver)
        {
            if (_animator != null && hasAnimation)
            {
                _animator.speed = 0;
            }
        }
        else
        {
            if (_animator != null && hasAnimation)
            {
                _animator.speed = 1f;
            }
        }
    }

    /// <summary>
    /// The new delegate compares equal to the subscribed one because it has the same target and
    /// method; removing a handler that was never added has no effect.
    /// </summary>
    void OnDisable()
    {
        //销毁手势响应
        EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessLiandian);
    }

    void OnDestroy()
    {
        //销毁手势响应
        EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessLiandian);
    }

    //换模型
    Material RandomMaterial()
    {
        // Next(0, Count) returns an index in [0, Count); with three materials it yields 0, 1 or 2.
        System.Random rdm = new System.Random();
        int index = rdm.Next(0, liandianMaterialList.Count);

        return liandianMaterialList[index];
    }

    #region Implementation of InfiniteObject

    /// <summary>
    /// Reads the tap thresholds for the current level, falling back to Easy without a GameManager;
    /// the base call starts the periodic distance check that later calls PerformAnimation when
    /// hasAnimation or another trigger flag is set.
    /// </summary>
    public override void OnSpawned()
    {
        base.OnSpawned();
        Vector3 tapCount = Vector3.zero;

        if (GameManager.instance != null)
        {
            tapCount = GameConfig.GetLiandianCount(GameManager.instance.GetCurGameLevel());
        }
        else
        {
            tapCount = GameConfig.GetLiandianCount(GameLevel.Easy);
        }

        // The Vector3 carries the three cumulative counts: for (3, 10, 20) the obstacle reaches
        // Phase1 on the 3rd tap, Phase2 on the 10th and breaks on the 20th.
        tapPhase1 = (int)tapCount.x;
        tapPhase2 = (int)tapCount.y;
        tapPhase3 = (int)tapCount.z;

    }

    /// <summary>
    /// Resets the per-drop state so a pooled instance starts over from PhaseNone with no taps.
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();

        curTap = 0;
        inLiandian = false;
        phase = LiandianPhase.PhaseNone;

        // Lifts the model back to 10 units above this object so the next drop starts above the
        // track.
        liandianModel.localPosition = new Vector3(0, 10f, 0);
        liandianModel.gameObject.SetActive(false);

        // Restores full alpha on each material, which the fade at the end of a drop lowered to 0;
        // Renderer.material gives each renderer its own instance, so other objects are not
        // affected.
        for (int i = 0; i < _renderers.Length; i++)
        {
            Material mat = _renderers[i].material;
            Color originColor = mat.color;
            mat.color = new Color(originColor.r, originColor.g, originColor.b, 1);
        }

        selfCollider.enabled = false;
        liandianCollider.enabled = false;

        _animator.Play("Base Layer.Empty");
    }

    /// <summary>
    /// Called once the runner is within triggerDistance. It does nothing while sprinting or in the
    /// Adiwang state. Otherwise it arms the colliders and registers this object with the
    /// GameManager, and unless tapping is already active it shows the model with a random material
    /// and drops it.
    /// </summary>
    public override void PerformAnimation()
    {
        if (GameManager.instance != null)
        {
            if (GameManager.instance.IsSprinting() || GameManager.instance.IsInAdiwang())
            {
                //冲刺状态或者阿迪王状态不开启
                return;
            }
        }

        selfCollider.enabled = true;
        liandianCollider.enabled = true;

        GameManager.instance.curLiandianObj = this;

        // A repeated call during an active stage only re-arms colliders and registration without
        // restarting the drop.
        if (inLiandian)
        {
            return;
        }

        liandianModel.gameObject.SetActive(true);

        Material mat = RandomMaterial();
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material = mat;
        }

        //炼钉下降动画
        Vector3 origin = liandianModel.position;
        // Only y changes, so the model falls straight down to world y = 0, keeping its x and z.
        Vector3 dest = new Vector3(origin.x, 0f, origin.z);

        Hashtable ht = new Hashtable();
        ht.Add("position", dest);
        ht.Add("time", 0.5f);
        ht.Add("easetype", iTween.EaseType.easeInExpo);
        // When the 0.5 s move ends, iTween calls StartLiandian on this object rather than on the
        // moving model; tapping begins at that point.
        ht.Add("oncomplete", "StartLiandian");
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(liandianModel.gameObject, ht);
    }

    /// <summary>
    /// Starts the tapping stage: spawns the lower effect, subscribes to touch-up, disables the
    /// runner's input and slows the game to 0.2. Normal speed returns on the final non-tutorial tap
    /// or through StopLiandian.
    /// </summary>
    void StartLiandian()
    {
        //生成下炎
        GameObject downFx = (GameObject)GameObject.Instantiate(xiayanObj, xiayanPos.position, Quaternion.identity);

        EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(ProcessLiandian);

        inLiandian = true;

        if (GameManager.instance != null)
        {
            GameManager.instance.SetInputEnable(false);
            GameManager.instance.SetGameSpeed(0.2f);
            GameManager.instance.ShakeCamera();
            _animator.speed = 5f;
        }
    }

    /// <summary>
    /// Counts a touch-up only when the game is not paused, the stage is active and the touched
    /// object is the model itself; each counted tap is checked against the next phase's cumulative
    /// threshold.
    /// </summary>
    void ProcessLiandian(Gesture gesture)
    {
        //暂停下不响应点击事件
		if (GameManager.instance.isPause) 
		{
			return;
		}

        if (!inLiandian)
        {
            return;
        }

        GameObject obj = gesture.pickObject;
        if (obj != null && obj.transform == liandianModel)
        {
            ++curTap;

            // During the tutorial the thresholds are fixed at 1, 2 and 3 taps, so every counted
            // tap advances one phase.
            if (TutorialController.Current != null)
            {
                //引导炼钉逻辑
                if (phase == LiandianPhase.PhaseNone && curTap >= 1)
                {
                    phase = LiandianPhase.Phase1;
                    _animator.SetTrigger("Phase1");
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos1.position, Quaternion.identity);
                }
                else if (phase == LiandianPhase.Phase1 && curTap >= 2)
                {
                    phase = LiandianPhase.Phase2;
                    _animator.SetTrigger("Phase2");
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos2.position, Quaternion.identity);
                }
                else if (phase == LiandianPhase.Phase2 && curTap >= 3)
                {
                    phase = LiandianPhase.Phase3;
                    _animator.SetTrigger("Phase3");

                    //隐藏引导
                    TutorialController.Current.StopShowGesture();

                    //生成上炎
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos3.position, Quaternion.identity);

                    // Ends tapping and disables this object's trigger; this path leaves the model
                    // collider, game speed and input as they are.
                    EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessLiandian);
                    inLiandian = false;
                    selfCollider.enabled = false;

                    iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
                }
            }
            else
            {
                //非引导逻辑
                if (phase == LiandianPhase.PhaseNone && curTap >= tapPhase1)
                {
                    // Reached on the tapPhase1-th tap. Because of the else-if chain a tap never
                    // skips a phase, so with (3, 3, 20) the 3rd tap gives Phase1 and the 4th gives
                    // Phase2.
                    phase = LiandianPhase.Phase1;
                    _animator.SetTrigger("Phase1");
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos1.position, Quaternion.identity);
                }
                else if (phase == LiandianPhase.Phase1 && curTap >= tapPhase2)
                {
                    phase = LiandianPhase.Phase2;
                    _animator.SetTrigger("Phase2");
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos2.position, Quaternion.identity);
                }
                else if (phase == LiandianPhase.Phase2 && curTap >= tapPhase3)
                {
                    phase = LiandianPhase.Phase3;
                    _animator.SetTrigger("Phase3");

                    // On breaking, tapping stops and both colliders are disabled so the player is
                    // no longer hurt; normal game speed, animator speed and input are restored.
                    inLiandian = false;

                    EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessLiandian);
                    selfCollider.enabled = false;
                    liandianCollider.enabled = false;

                    if (GameManager.instance != null)
                    {
                        GameManager.instance.SetGameSpeed(1f);
                        _animator.speed = 1f;
                        GameManager.instance.SetInputEnable(true);
                    }

                    //生成上炎
                    GameObject upFx = (GameObject)GameObject.Instantiate(shangyanObj, shangyanPos3.position, Quaternion.identity);

                    iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));

                    GameManager.instance.numOfLiandian++;
                }
            }
        }
    }

    /// <summary>
    /// Aborts an active tapping stage, for example when the player runs into the obstacle. It
    /// restores input and speed, unsubscribes, fades the model, clears the GameManager's current
    /// object and jumps the animator to Phase3 if that phase was not reached. It returns at once
    /// when no stage is active, so repeated calls have no effect.
    /// </summary>
    public void StopLiandian()
    {
        if (!inLiandian)
        {
            return;
        }

        if (GameManager.instance != null)
        {
            GameManager.instance.SetInputEnable(true);
            GameManager.instance.SetGameSpeed(1f);
        }

        EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessLiandian);
        iTween.FadeTo(liandianModel.gameObject, iTween.Hash("alpha", 0f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));

        inLiandian = false;

        if (GameManager.instance != null)
        {
            GameManager.instance.curLiandianObj = null;
        }

        if (phase != LiandianPhase.Phase3)
        {
            _animator.Play("Base Layer.Phase3");
        }
    }

    /// <summary>
    /// Hurts only while the stage is active: a non-ageless player loses 1, and StopLiandian then
    /// ends the stage, so later contact does nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (inLiandian && other.CompareTag("Player"))
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                //碰到后受伤
                if (!player.ageless)
                {
                    player.GetHurt(1);
                }

                StopLiandian();
            }
        }
    }

    #endregion
}
