/*
 * Shows and hides the player's power-up visuals. Start looks up particle systems and accessory
 * meshes among the player's children and hides them. PlayFx, StopFx and the opening variants then
 * switch them on and off by power-up type, and PropController makes these calls when power-ups are
 * collected and when they end. A failed lookup leaves its field null, and every toggle checks for
 * null, so a missing child just means no visual.
 */
using UnityEngine;

public class PlayerFxController : MonoBehaviour {

	private ParticleSystem coinFx;
	private ParticleSystem zhangyuFx;
	private GameObject fangdumianjuFx;
	private GameObject negativeFx;
	
	private Transform tLvmaoziMesh;
	private Transform tAdiwangLeftMesh;
	private Transform tAdiwangRightMesh;
	private Transform tFangdumianjuMesh;
	private Transform tZhangyuMesh;
	private Transform tTiekuchaMesh;
	
	private Transform tSelfTransform;
	private PlayerController hPlayerController;

	// Use this for initialization
	void Start () {
		tSelfTransform = transform;
		// Read later by StopFx and StopOpeningFx, which use the life count to decide whether the
		// shield effect stays visible.
		hPlayerController = tSelfTransform.GetComponent<PlayerController>();

		Transform tFxTransform = tSelfTransform.Find("FxPos/CoinFx/Fx");
		if(tFxTransform != null)
		{
			coinFx = tFxTransform.GetComponent<ParticleSystem>();
			coinFx.Stop(true);
		}
		
		// Search matches names exactly, so "ZhangyuFx" here and the "Zhangyu" mesh below resolve
		// to different children.
		tFxTransform = Search(tSelfTransform, "ZhangyuFx");
		if(tFxTransform != null)
		{
			zhangyuFx = tFxTransform.GetComponent<ParticleSystem>();
			zhangyuFx.Stop(true);
		}
		
		tFxTransform = tSelfTransform.Find("FxPos/FangdumianjuFx/Fx");
		if(tFxTransform != null)
		{
			fangdumianjuFx = tFxTransform.gameObject;
			fangdumianjuFx.SetActive(false);
		}
		
		tFxTransform = tSelfTransform.Find("FxPos/NegativeFx/Fx");
		if(tFxTransform != null)
		{
			negativeFx = tFxTransform.gameObject;
			negativeFx.SetActive(false);
		}
		
		// Each accessory is found by name and hidden right away, so it only appears once PlayFx
		// turns it on.
		tLvmaoziMesh = Search(tSelfTransform, "Lvmaozi");
		if(tLvmaoziMesh != null)
		{
			tLvmaoziMesh.gameObject.SetActive(false);
		}
		
		tAdiwangLeftMesh = Search(tSelfTransform, "LeftFoot");
		if(tAdiwangLeftMesh != null)
		{
			tAdiwangLeftMesh.gameObject.SetActive(false);
		}
		
		tAdiwangRightMesh = Search(tSelfTransform, "RightFoot");
		if(tAdiwangRightMesh != null)
		{
			tAdiwangRightMesh.gameObject.SetActive(false);
		}
		
		tFangdumianjuMesh = Search(tSelfTransform, "Fangdumianju");
		if(tFangdumianjuMesh != null)
		{
			tFangdumianjuMesh.gameObject.SetActive(false);
		}
		
		tZhangyuMesh = Search(tSelfTransform, "Zhangyu");
		if(tZhangyuMesh != null)
		{
			tZhangyuMesh.gameObject.SetActive(false);
		}
		
		tTiekuchaMesh = Search(tSelfTransform, "Tiekucha");
		if(tTiekuchaMesh != null)
		{
			tTiekuchaMesh.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the first transform in target's hierarchy, target included, whose name equals name
	/// exactly, or null. GetComponentsInChildren without includeInactive skips inactive objects, so
	/// a child that is already hidden is not found.
	/// </summary>
	Transform Search(Transform target, string name)
	{
		Transform rSearchTransform = null;
		
		Transform[] tAllTransforms = target.GetComponentsInChildren<Transform>();
		for(int i = 0; i < tAllTransforms.Length; i++)
		{
			if(tAllTransforms[i].name.Equals(name))
			{
				rSearchTransform = tAllTransforms[i];
				break;
			}
		}
		
		return rSearchTransform;
	}
	
	public void PlayFx(PowerUpType type)
	{
		switch(type)
		{
		case PowerUpType.Coin:
			if(coinFx != null)
			{
				coinFx.Play(true);
			}
			break;
			
		case PowerUpType.Fangdumianju:
			if(fangdumianjuFx != null)
			{
				fangdumianjuFx.SetActive(true);
			}
			if(tFangdumianjuMesh != null)
			{
				tFangdumianjuMesh.gameObject.SetActive(true);
			}
			break;
			
		case PowerUpType.Zhangyu:
			if(tZhangyuMesh != null)
			{
				tZhangyuMesh.gameObject.SetActive(true);
			}
			if(zhangyuFx != null)
			{
				zhangyuFx.Play(true);
			}
			break;
			
		// Plays nothing, so the Lvmaozi mesh stays hidden.
		case PowerUpType.Lvmaozi:
			break;
			
		// Tiekucha and Adiwang share negativeFx. PropController ends the current timed power-up
		// before starting another, so only one of them shows it at a time.
		case PowerUpType.Tiekucha:
			if(negativeFx != null)
			{
				negativeFx.SetActive(true);
			}
			if(tTiekuchaMesh != null)
			{
				tTiekuchaMesh.gameObject.SetActive(true);
			}
			break;
			
		case PowerUpType.Adiwang:
			if(negativeFx != null)
			{
				negativeFx.SetActive(true);
			}
			// Both feet must be found or neither is shown.
			if(tAdiwangLeftMesh != null && tAdiwangRightMesh != null)
			{
				tAdiwangLeftMesh.gameObject.SetActive(true);
				tAdiwangRightMesh.gameObject.SetActive(true);
			}
			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// Has no Coin case: the coin particles started by PlayFx are never stopped here.
	/// </summary>
	public void StopFx(PowerUpType type)
	{
		switch(type)
		{
		case PowerUpType.Fangdumianju:
			// PropController calls this after taking back the shield's extra life, so an exact
			// count of 1 means no other shield remains. With an opening shield also active, life
			// stays above 1, so the effect keeps showing while the mesh is hidden.
			if(fangdumianjuFx != null && hPlayerController != null && hPlayerController.life == 1)
			{
				fangdumianjuFx.SetActive(false);
			}
			if(tFangdumianjuMesh != null)
			{
				tFangdumianjuMesh.gameObject.SetActive(false);
			}
			break;
			
		case PowerUpType.Zhangyu:
			if(zhangyuFx != null)
			{
				zhangyuFx.Stop(true);
			}
			if(tZhangyuMesh != null)
			{
				tZhangyuMesh.gameObject.SetActive(false);
			}
			break;
			
		case PowerUpType.Tiekucha:
			if(negativeFx != null)
			{
				negativeFx.SetActive(false);
			}
			if(tTiekuchaMesh != null)
			{
				tTiekuchaMesh.gameObject.SetActive(false);
			}
			break;
			
		case PowerUpType.Adiwang:
			if(negativeFx != null)
			{
				negativeFx.SetActive(false);
			}
			if(tAdiwangLeftMesh != null && tAdiwangRightMesh != null)
			{
				tAdiwangLeftMesh.gameObject.SetActive(false);
				tAdiwangRightMesh.gameObject.SetActive(false);
			}
			break;
			
		default:
			break;
		}
	}
	
	public void PlayOpeningFx(OpeningPowerUpType type)
	{
		switch(type)
		{
		case OpeningPowerUpType.Opening_Sprint:
			break;
			
		case OpeningPowerUpType.Opening_Shield:
			if(fangdumianjuFx != null)
			{
				fangdumianjuFx.SetActive(true);
			}
			break;
			
		default:
			break;
		}
	}

	public void StopOpeningFx(OpeningPowerUpType type)
	{
		switch(type)
		{
		case OpeningPowerUpType.Opening_Sprint:
			break;
			
		case OpeningPowerUpType.Opening_Shield:
			// Unlike StopFx, which needs exactly 1, this hides the effect at 1 or below.
			if(fangdumianjuFx != null && hPlayerController != null && hPlayerController.life <= 1)
			{
				fangdumianjuFx.SetActive(false);
			}
			break;
			
		default:
			break;
		}
	}
}
