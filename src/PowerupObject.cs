/*
 * Controls a collectible. Once the runner is within fRotateTriggerDistance it starts spinning, and
 * from then on Update finds the nearer of the two runners and collects when close enough. A coin
 * within magnet range of a runner with the Zhangyu power-up is instead flagged and pulled toward
 * that runner's collector position each frame until collected. In the reward scene a coin
 * collected by one runner is credited to the other as well. OnSpawned attaches an effect from
 * FxPool by type, and OnDespawned resets the spin state and returns that effect.
 */
using UnityEngine;
using PathologicalGames;

public class PowerupObject : MonoBehaviour 
{

	// 增益种类，要在Unity中和Powerup Emitter一致
	public PowerUpType powerupType;
	
	// 收集物的旋转速度
	public float fRotateSpeed = 5.0f;

	// 收集物检查距离
	public float fRotateTriggerDistance = 25.0f;
	
	// 决定收集物的粒子特效的Trasnform
	[HideInInspector]
	public Transform tPowerupEffect;

	//倍数特效
	private Renderer multiplyFxRenderer;

	// 粒子发射器
	private ParticleEmitter tEmitter;
	
	// 收集物的Transform
	private Transform tSelfTransform;

	// 收集物当前的旋转速度
	private float fFixedRotSpeed;

	// 收集物的旋转检查是否被玩家触发
	private bool bRotateTriggered = false;

	// 收集物的开始时间
	private float fStartTime;
	
	// 收集物和玩家的收集距离
	private float fNormalCollectDistance = 1.0f;
	private float fMagnetCollectDistance = 8.0f;

	// 玩家对象
	private GameManager hGameManager;
	private PlayerController hLeftPlayerController;
	private PlayerController hRightPlayerController;
	private PlayerController hCollector;
	/// <summary>
	/// Squared distance to hCollector, written by the two Compute methods.
	/// </summary>
	private float fMinDistanceFromPlayer;
	
	// 是否被玩家收集
	private bool bCollected = false;

	#region Init

	void Start () 
	{
		tSelfTransform = transform;
		
		bRotateTriggered = false;
		bCollected = false;

		fFixedRotSpeed = 0.0f;

        // Both distances are squared so they can be compared with sqrMagnitude without a square
        // root: 1 stays 1 and 8 becomes 64.
        fNormalCollectDistance = fNormalCollectDistance * fNormalCollectDistance;
        fMagnetCollectDistance = fMagnetCollectDistance * fMagnetCollectDistance;

		if (powerupType == PowerUpType.Coin)
		{
			Transform multiplyTrans = tSelfTransform.Find("MultiFx/Fx");
			if (multiplyTrans != null)
			{
				multiplyFxRenderer = multiplyTrans.GetComponent<Renderer>();
			}
		}

		hGameManager = ComponentUtil.GetGameManager();
	}
	#endregion

	// Update is called once per frame
	void Update () 
	{	
		if (GameManager.instance.isPause || GameManager.instance.isGameOver)
		{
			return;
		}

		// The left runner is looked up lazily; until one exists nothing spins toward collection or
		// is collected.
		if (hLeftPlayerController == null)
		{
			hLeftPlayerController = hGameManager.GetLeftPlayer();

			if (hLeftPlayerController == null)
			{
				return;
			}
		}


		if (bRotateTriggered)	// 是否已被触发旋转
		{
			if (!bCollected)
			{
				ComputeDistanceFromPlayer();

				//Check to see if the Zhangyu is used
				if (powerupType == PowerUpType.Coin && hCollector.GetCurPowerUpType() == PowerUpType.Zhangyu)
				{
					// Within 8 units of a Zhangyu runner the coin switches to being pulled in and
					// is collected on a later frame once within 1 unit.
					if (fMinDistanceFromPlayer < fMagnetCollectDistance)
					{
						bCollected = true;
					}
				}
				else if (fMinDistanceFromPlayer < fNormalCollectDistance)
				{
					hCollector.CollectPowerUp(powerupType, tSelfTransform);
					// In the reward scene coins count for both runners.
					if (GameAttribute.instance.isRewardScene && powerupType == PowerUpType.Coin && hCollector.GetOtherController() != null)
					{
						hCollector.GetOtherController().CollectPowerUp(powerupType, tSelfTransform);
					}
				}

			}
			else
			{
				ComputeDistanceFromCollector();
				// Each frame closes a Time.deltaTime * 15 fraction of the gap, about a quarter at
				// 60 fps, so the pull is fast but smooth.
				tSelfTransform.position = Vector3.Lerp(tSelfTransform.position, hCollector.GetCollectorPos(), Time.deltaTime*15);
				
				if (fMinDistanceFromPlayer < fNormalCollectDistance)
				{
					hCollector.CollectPowerUp(powerupType, tSelfTransform);
					//Magnet could impact both character in reward scene
					if (GameAttribute.instance.isRewardScene && powerupType == PowerUpType.Coin && hCollector.GetOtherController() != null)
					{
						hCollector.GetOtherController().CollectPowerUp(powerupType, tSelfTransform);
					}
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (bRotateTriggered)
		{
			// Spin speed eases from 0 toward fRotateSpeed, so the item speeds up after triggering;
			// the rotation is in degrees per fixed step.
			fFixedRotSpeed = Mathf.Lerp(fFixedRotSpeed, fRotateSpeed, Time.deltaTime*4f);
			tSelfTransform.Rotate(0, fFixedRotSpeed, 0);
		}
		else
		{
			if (hGameManager != null)
			{
				float curDis = hGameManager.GetCurDistance();
				
				// Example: item at z = 200 and runner distance 176 give 24, within the default 25,
				// so spinning and collection checks begin.
				if (tSelfTransform.position.z - curDis <= fRotateTriggerDistance)
				{
					bRotateTriggered = true;
				}
			}
		}

		//金币多倍效果
		if (powerupType == PowerUpType.Coin)
		{
			if (hGameManager != null && multiplyFxRenderer != null)
			{
				// Shows the multiplier effect only while coinMultiply is above 1.
				if (hGameManager.coinMultiply > 1)
				{
					multiplyFxRenderer.enabled = true;
				}
				else
				{
					multiplyFxRenderer.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// 计算玩家和收集物之间的距离
	/// </summary>
	private void ComputeDistanceFromPlayer()
	{
		// A missing runner keeps float.MaxValue, so the other one is chosen; on an exact tie the
		// right runner wins.
		hLeftPlayerController = hGameManager.GetLeftPlayer();
		hRightPlayerController = hGameManager.GetRightPlayer();
		float disFromLeft = float.MaxValue;
		float disFromRight = float.MaxValue;
		bool leftPlayerControllerIsZhangyu = false;
		bool rightPlayerControllerIsZhangyu = false;

		if (hLeftPlayerController != null)
		{
			//判断玩家是否可以启用磁铁效果
			leftPlayerControllerIsZhangyu = hLeftPlayerController.GetCurPowerUpType() == PowerUpType.Zhangyu;
			disFromLeft = (tSelfTransform.position - hLeftPlayerController.GetCollectorPos()).sqrMagnitude;
		}
		
		if (hRightPlayerController != null)
		{
			rightPlayerControllerIsZhangyu = hRightPlayerController.GetCurPowerUpType() == PowerUpType.Zhangyu;
			disFromRight = (tSelfTransform.position - hRightPlayerController.GetCollectorPos()).sqrMagnitude;
		}

		//对最远的那个角色无效果
		if (powerupType == PowerUpType.Coin)
		{
			//一个角色吃到了捞毛子，一个角色没有吃到捞毛子
			if (leftPlayerControllerIsZhangyu && !rightPlayerControllerIsZhangyu && (disFromLeft < fMagnetCollectDistance))
			{
				// A coin goes to the only Zhangyu runner whenever it is within that runner's
				// magnet range, even if the other runner is nearer: left 40 with Zhangyu and right
				// 4 give left.
				hCollector = hLeftPlayerController;
				fMinDistanceFromPlayer = disFromLeft;
			}
			else if (!leftPlayerControllerIsZhangyu && rightPlayerControllerIsZhangyu && (disFromRight < fMagnetCollectDistance))
			{
				hCollector = hRightPlayerController;
				fMinDistanceFromPlayer = disFromRight;
			}
			else
			{
				//既不是一个角色吃到了捞毛子，也不是另一个角色没有吃到捞毛子，就取最近的角色
				hCollector = disFromLeft < disFromRight ? hLeftPlayerController : hRightPlayerController;
				fMinDistanceFromPlayer = disFromLeft < disFromRight ? disFromLeft : disFromRight;
			}
		}
		else
		{
			// Other items go to the nearer runner: squared distances 4 and 9 give the left one
			// with 4, which is 2 units away.
			hCollector = disFromLeft < disFromRight ? hLeftPlayerController : hRightPlayerController;
			fMinDistanceFromPlayer = disFromLeft < disFromRight ? disFromLeft : disFromRight;
		}
	}

	/// <summary>
	/// 当magnet触发时，计算道具和触发面板的距离
	/// </summary>
	private void ComputeDistanceFromCollector()
	{
		// While a coin is being pulled only the flagged collector is measured.
		if(hCollector != null)
		{
			fMinDistanceFromPlayer = (tSelfTransform.position - hCollector.GetCollectorPos()).sqrMagnitude;
		}
	}

	/// <summary>
	/// Adiwang, Lvmaozi and Tiekucha get the negative effect, Chouma, Daliwan, Fangdumianju and
	/// Zhangyu the positive one, and other types such as coins spawn none.
	/// </summary>
	void OnSpawned()
	{
		if (powerupType == PowerUpType.Adiwang
			|| powerupType == PowerUpType.Lvmaozi
			|| powerupType == PowerUpType.Tiekucha)
		{
			//显示负面特效
			tPowerupEffect = PoolManager.Pools["FxPool"].Spawn("P_NegativeEffect");
		}
		else if (powerupType == PowerUpType.Chouma
			|| powerupType == PowerUpType.Daliwan
			|| powerupType == PowerUpType.Fangdumianju
			|| powerupType == PowerUpType.Zhangyu)
		{
			//显示正面特效
			tPowerupEffect = PoolManager.Pools["FxPool"].Spawn("P_PositiveEffect");
		}
	}

	/// <summary>
	///收集物销毁
	/// </summary>
	void OnDespawned()
	{
		bRotateTriggered = false;
		bCollected = false;

		tSelfTransform.rotation = Quaternion.identity;
		tSelfTransform.localScale = Vector3.one;

		SpawnPool fxPool = PoolManager.Pools["FxPool"];
		// The effect is despawned only if FxPool still reports it as spawned, so one already
		// returned is not despawned again.
		if (tPowerupEffect != null && fxPool.IsSpawned(tPowerupEffect))
		{
			PoolManager.Pools["FxPool"].Despawn(tPowerupEffect);
		}
	}

	/// <summary>
	///设置粒子特效的位置
	/// </summary>
	public void SetEffectPosition()
	{
		// Places the effect at the item's current position; types without an effect are left
		// alone.
		if (tPowerupEffect != null)
		{
			tPowerupEffect.position = transform.position;
		}
	}
}
