/*
 * Moves the assigned object back and forth forever. A coroutine started in Start waits 0.1
 * seconds, then shifts go 5 world units along x, alternating +5 and -5, so it swings between its
 * starting x and x + 5.
 */
using UnityEngine;
using System.Collections;

public class TestStaticTrigger : MonoBehaviour
{
    public GameObject go = null;

	// Use this for initialization
	void Start ()
	{
	    StartCoroutine(TweenMove());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator TweenMove()
    {
        bool moved = false;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Vector3 pos = go.transform.position;
            if (moved)
            {
                go.transform.position = new Vector3(pos.x - 5, pos.y, pos.z);
            }
            else
            {
                go.transform.position = new Vector3(pos.x + 5, pos.y, pos.z);
            }
            moved = !moved;
        }
    }
}
