/*
 * Toggles a renderer on this object or its children on a coroutine so it flickers for a set time,
 * and leaves it visible when blinking ends or is stopped; the B and S keys start and stop it for
 * testing.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour {

	private Renderer _renderer;
	public float interval = 0.15f;


	// Use this for initialization
	void Start () {
		_renderer = GetComponentInChildren<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {

		// Test
		if (Input.GetKeyDown(KeyCode.B))
		{
			EnableBlink(4f);
		}
		
		if (Input.GetKeyDown(KeyCode.S))
		{
			DisableBlink();
		}

	}
	
	// Message
	
	public void EnableBlink(float duration)
	{
		if(_renderer != null)
		{
			StartCoroutine("StartBlink", duration);
		}
	}
	
	public void DisableBlink()
	{
		if(_renderer != null)
		{
			StopCoroutine("StartBlink");
			_renderer.enabled = true;
		}
	}
	private IEnumerator StartBlink(float duration)
	{
		if(_renderer != null)
		{
			// With 4 seconds and a 0.15 interval the loop toggles about 27 times, an odd count
			// that leaves it hidden, hence the reset after the loop.
			while(duration > 0)
			{
				yield return new WaitForSeconds(interval);
				_renderer.enabled = !_renderer.enabled;
				duration -= interval;
			}
			_renderer.enabled = true;
		}
	}
}
