/*
 * Stores one integer size value on its game object for other code.
 */
using UnityEngine;


public class BackdropInfo : MonoBehaviour
{
	public int size = 0;
}
