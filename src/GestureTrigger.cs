/*
 * Sets up a tutorial prompt from a trigger volume. A collider tagged Player entering copies this
 * trigger's accepted directions onto TutorialController.Current and fires showGesture. Leaving
 * asks the controller to freeze the game if the prompt is still showing.
 */
using UnityEngine;

public class GestureTrigger : MonoBehaviour 
{
    public EventDelegate showGesture;

    public DirectionInput leftAcceptDirection = DirectionInput.None; // 左侧玩家可接受的手势类型
    public DirectionInput rightAcceptDirection = DirectionInput.None;// 右侧玩家可接受的手势类型

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (TutorialController.Current != null && other.CompareTag("Player"))
        {
            // The directions are set before showGesture runs, so they are already in place when
            // the prompt appears.
            TutorialController.Current.leftAcceptDirection = leftAcceptDirection;
            TutorialController.Current.rightAcceptDirection = rightAcceptDirection;

            showGesture.Execute();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (TutorialController.Current != null && other.CompareTag("Player"))
        {
            TutorialController.Current.WaitingOpreation();
        }
    }
}
