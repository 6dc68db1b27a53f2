/*
 * Runs one timed power-up and one opening power-up per player, and handles coin pickups as a
 * separate instant case. CollectPowerUp ends whatever is running, starts the timer and the effect,
 * and asks PlayerFxController for visuals. FixedUpdate advances the progress rate and calls
 * EndPowerUp when the duration runs out. EndPowerUp undoes the effect, checking the partner player
 * for the shared coin multiplier, and clears the current type. Opening power-ups use their own
 * start and end methods and their own state.
 */
using UnityEngine;
using PathologicalGames;
using Tools;

public class PropController : MonoBehaviour {

	/// <summary>
	/// Replaced by GetPowerupDuration on each collection; 5 only holds until the first one.
	/// </summary>
	private float fPowerupDuration = 5;
	private float fPowerupStartTime;
	private float fCurPowerupRate;
	
	private PowerUpType eCurPowerupType;
	private PowerUpType eUsedPowerupType;
	private OpeningPowerUpType eCurOpeningPowerUpType;
	
	private PlayerController _playerController;
	private PlayerFxController _playerFxController;
	
	public float CurPowerupRate
	{
		get
		{
			return fCurPowerupRate;
		}
	}
	
	public PowerUpType CurPowerUpType
	{
		get
		{
			return eCurPowerupType;
		}
	}
	
	public OpeningPowerUpType CurOpeningPowerUpType
	{
		get
		{
			return eCurOpeningPowerUpType;
		}
	}

	// Use this for initialization
	void Start () {
		_playerController = gameObject.GetComponent<PlayerController>();
		_playerFxController = gameObject.GetComponent<PlayerFxController> ();
	}

	void FixedUpdate () {
		if (eCurPowerupType != PowerUpType.None) {
			if (GameManager.instance.isPause || GameManager.instance.isGameOver)
			{
				// Pushing the start time forward by the frame time freezes the elapsed time while
				// paused or after game over.
				fPowerupStartTime += Time.deltaTime;
				return;
			}
			if ((Time.time - fPowerupStartTime) < fPowerupDuration)
			{
				// Progress grows from 0 toward 1: with a 10 s duration and 4 s elapsed, the rate
				// is 0.4.
				fCurPowerupRate = (Time.time - fPowerupStartTime)/fPowerupDuration;
			}
			else{
				fCurPowerupRate = 0;
				EndPowerUp(eCurPowerupType);
				// EndPowerUp has just set eUsedPowerupType to the expired type, so SetAgeless
				// follows every expiry except Chouma and Zhangyu.
				if (eUsedPowerupType != PowerUpType.Chouma && eUsedPowerupType != PowerUpType.Zhangyu)
				{
					_playerController.SetAgeless();
				}
			}
		}
	}
	
	public float GetPowerupDuration()
	{
		if(eCurPowerupType == PowerUpType.None)
		{
			return 0;
		}
		else
		{
			return GetPowerupDuration(eCurPowerupType);
		}
	}
	
	public float GetPowerupDuration(PowerUpType type)
	{
		// Falls back to 10 whenever the attribute lookup gives 0, and the skin bonus is only added
		// to a non-zero value. A lookup of 8 plus a matching skin effect of 2 gives 10, while a
		// lookup of 0 gives 10 whatever the skin.
		float duration = 10;
		int ret = 0;
		switch(type)
		{
		case PowerUpType.Fangdumianju:
			ret = GameAttribute.instance.GetEffectById(402);
			if(ret != 0 &&ItemManager.Instance.GetItemEffectTypeById(_playerController.skinId) == ItemEffectType.ENFORCE_FANGDUMIANJU )
			{
				ret += GameAttribute.instance.GetEffectById(_playerController.skinId);
			}
			break;
		case PowerUpType.Chouma:
			ret = GameAttribute.instance.GetEffectById(401);
			if(ret != 0 && ItemManager.Instance.GetItemEffectTypeById(_playerController.skinId) == ItemEffectType.ENFORCE_CHOUMA)
			{
				ret += GameAttribute.instance.GetEffectById(_playerController.skinId);
			}
			break;
		case PowerUpType.Zhangyu:
			ret = GameAttribute.instance.GetEffectById(403);
			break;
		default:
			break;

		}
		return ret == 0 ? duration : ret;
	}
	
	public void CollectPowerUp(PowerUpType type, Transform powerup = null)
	{		
		if(type == PowerUpType.Coin)
		{
			CollectCoin(powerup);
			return;
		}
		
		// Must run before eCurPowerupType is set, because EndPowerUp finishes by setting it to
		// None. With the default timeOut, it also takes back a running shield's life.
		EndPowerUp(eCurPowerupType);
		
		fPowerupStartTime = Time.time;
		fPowerupDuration = GetPowerupDuration(type);
		eCurPowerupType = type;
		GUIController.instance.StartUsePowerUp(_playerController);
		
		// powerup may be null, and only instances the pool still holds are despawned.
		if(powerup != null && PoolManager.Pools["PowerupPool"].IsSpawned(powerup))
		{
			PoolManager.Pools["PowerupPool"].Despawn(powerup);
		}
		
		if(_playerFxController != null)
		{
			_playerFxController.PlayFx(type);
		}
		
		switch(type)
		{
		case PowerUpType.Chouma:
			GameManager.instance.coinMultiply = 2;
			AudioManager.instance.PlaySound("buff", 1f, AudioManager.DefaultPriority);
			break;
		case PowerUpType.Fangdumianju:
			_playerController.life++;
			AudioManager.instance.PlaySound("buff", 1f, AudioManager.DefaultPriority);
			break;
		case PowerUpType.Zhangyu:
			AudioManager.instance.PlaySound("buff", 1f, AudioManager.DefaultPriority);
			break;
		case PowerUpType.Adiwang:
			AudioManager.instance.PlaySound("debuff", 1f, AudioManager.DefaultPriority);
			break;
		case PowerUpType.Tiekucha:
			AudioManager.instance.PlaySound("debuff", 1f, AudioManager.DefaultPriority);
			break;
		default:
			break;
		}
	}
	
	public void CollectCoin(Transform powerup)
	{
		// Stores the new total in encrypted form: with Coin at 10 and the multiplier at 2, the
		// stored value encodes 12.
		_playerController.coinStr = EncryptUtil.EncryptDES(_playerController.Coin + GameManager.instance.coinMultiply);
		
		AudioManager.instance.PlayCoin();
		if(PoolManager.Pools["CoinPool"].IsSpawned(powerup))
		{
			PoolManager.Pools["CoinPool"].Despawn(powerup);
		}
		
		if(_playerFxController != null)
		{
			_playerFxController.PlayFx(PowerUpType.Coin);
		}
	}
	
	/// <summary>
	/// A None type returns at once, which CollectPowerUp relies on when nothing is running. With
	/// timeOut false, the shield's extra life is kept.
	/// </summary>
	public void EndPowerUp(PowerUpType type, bool timeOut = true)
	{
		if(type == PowerUpType.None)
		{
			return;
		}
		eUsedPowerupType = type;
		GUIController.instance.EndUsePowerUp(_playerController);
		PlayerController partner = GameManager.instance.GetParterner (_playerController);
		switch(type)
		{
		case PowerUpType.Chouma:
			// The multiplier lives in GameManager and is shared, so it only drops back to 1 when
			// the partner is not also in Chouma.
			if(partner == null || partner.GetCurPowerUpType() != PowerUpType.Chouma)
			{
				GameManager.instance.coinMultiply = 1;
			}
			break;
		case PowerUpType.Fangdumianju:
				if(timeOut)
					_playerController.life--;
			break;
		case PowerUpType.Zhangyu:
			break;
		default:
			break;
		}
		
		if(_playerFxController != null)
		{
			// Visuals are left alone while both players are in Chouma.
			if(eCurPowerupType == PowerUpType.Chouma && partner != null && partner.GetCurPowerUpType() == PowerUpType.Chouma)
			{
				
			}
			else
			{
				_playerFxController.StopFx(type);
			}
		}
		eCurPowerupType = PowerUpType.None;
	}

	public void UseOpeningPowerup(OpeningPowerUpType type)
	{
		//You can only use one opening powerup once a game
		if(eCurOpeningPowerUpType != OpeningPowerUpType.None)
		{
			return;
		}
		eCurOpeningPowerUpType = type;
		GUIController.instance.StartUseOpenPowerUp(_playerController);
		if(_playerFxController != null)
		{
			_playerFxController.PlayOpeningFx(type);
		}
		if(type == OpeningPowerUpType.Opening_Sprint)
		{
			_playerController.SetAgeless(GameManager.instance.openingSprintDuration + 3);
		}
		else if(type == OpeningPowerUpType.Opening_Shield)
		{
			// Uses the character id of this player's side and picks item 503, or 502 for a FEMALE
			// character. The life bonus is that item's CostDesList result for the GetNormalValue
			// value, and it is added only if positive.
			if(_playerController == GameManager.instance.GetLeftPlayer())
			{
				int itemId = 503;
				ItemType charType = ItemManager.Instance.GetItemById(GameAttribute.instance.leftId).type;
				if(charType == ItemType.FEMALE)
				{
					itemId = 502;
				}
				int protectNum = GameAttribute.instance.GetNormalValue(itemId);
				
				ItemNormal tmpItem = (ItemNormal)ItemManager.Instance.GetItemById(itemId);
				if(tmpItem.CostDesList( protectNum ) > 0)
				{
					_playerController.life += tmpItem.CostDesList( protectNum );
					
				}else{
					Debug.LogError("Data Error");
				}
			}else{
				int itemId = 503;
				ItemType charType = ItemManager.Instance.GetItemById(GameAttribute.instance.rightId).type;
				if(charType == ItemType.FEMALE)
				{
					itemId = 502;
				}
				int protectNum = GameAttribute.instance.GetNormalValue(itemId);
				
				ItemNormal tmpItem = (ItemNormal)ItemManager.Instance.GetItemById(itemId);
				if(tmpItem.CostDesList( protectNum ) > 0)
				{
					_playerController.life += tmpItem.CostDesList( protectNum );
					
				}else{
					Debug.LogError("Data Error");
				}
			}
		}
	}
	
	public void EndOpeningPowerup(OpeningPowerUpType type)
	{
		GUIController.instance.EndUseOpenPowerUp(_playerController);
		// Clearing the type lets UseOpeningPowerup accept a new opening power-up.
		eCurOpeningPowerUpType = OpeningPowerUpType.None;
		if(_playerFxController != null)
		{
			_playerFxController.StopOpeningFx(type);
		}
	}
		
	
}
