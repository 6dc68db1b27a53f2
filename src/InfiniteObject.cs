/*
 * Base of the pooled track objects: the pool calls OnSpawned and OnDespawned on it, and its
 * distance check or a RunnerTrigger calls PerformAnimation when the runner comes near.
 */
using UnityEngine;

public abstract class InfiniteObject : MonoBehaviour {

	public virtual void OnSpawned() {
	}

	public virtual void OnDespawned() {
	}

	public abstract void PerformAnimation();
}
