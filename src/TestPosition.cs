using UnityEngine;

public class TestPosition : MonoBehaviour {

	private InfiniteObject io;

	// Use this for initialization
	void Start ()
	{
		io = GetComponent<InfiniteObject>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetKeyDown(KeyCode.S))
	    {
	        io.PerformAnimation();
	    }
	    if (Input.GetKeyDown(KeyCode.E))
	    {
	    }
	}
}
