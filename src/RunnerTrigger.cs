/*
 * Reacts to the Player entering this trigger: an animation trigger asks the InfiniteObject on its
 * parent to animate, and a caping trigger starts the screen-obstacle sequence.
 */
using UnityEngine;

public class RunnerTrigger : MonoBehaviour {
	
	public enum TriggerType {AnimationTrigger, CapingTrigger};
	public TriggerType triggerType;
	private Transform self;
	// Use this for initialization
	void Start () {
		self =  transform;		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			if(triggerType == TriggerType.AnimationTrigger){
				Transform parent =  self.parent;
				if(parent != null)
				{
					InfiniteObject obj = parent.GetComponent<InfiniteObject>();
					if(obj != null)
					{
						obj.PerformAnimation();
					}
				}
			}else if(triggerType == TriggerType.CapingTrigger){
				if(GameManager.instance != null)
				{
					// No caping while sprinting or in Adiwang; without a GameManager it still
					// starts.
					if(GameManager.instance.IsSprinting() || GameManager.instance.IsInAdiwang())
						return;
				}
				ScreenObstacleManager.instance.StartCaping();
			}
		}
		
	}
}
