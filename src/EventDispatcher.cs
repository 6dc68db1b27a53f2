/*
 * Base component of WeiXinManager, which uses only what MonoBehaviour gives it.
 */
using UnityEngine;

public class EventDispatcher : MonoBehaviour {
}
