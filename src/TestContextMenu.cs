/*
 * Adds a Do Something entry to this component's context menu in the Unity editor, which writes a
 * log line.
 */
using UnityEngine;

public class TestContextMenu : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	// Update is called once per frame
	void Update ()
	{
	
	}

	[ContextMenu("Do Something")]
	void 	DoSomething()
	{
		Debug.Log("Perform operation");
	}
}
