/*
 * Damages a player who enters this trigger by hurt points, unless that player is ageless or
 * rolling.
 */
using UnityEngine;

public class RollHurtTrigger : MonoBehaviour {

	public int hurt = 1;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag.CompareTo("Player") == 0)
		{
			PlayerController pc = other.GetComponent<PlayerController>();

			if (pc != null)
			{
				//无敌或滚动状态不掉血
				if (!pc.ageless && !pc.IsRolling())
				{
					pc.GetHurt(hurt);
				}
			}
		}
	}
}
