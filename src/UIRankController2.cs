/*
 * Empty MonoBehaviour; attaching it adds no fields, state or behaviour.
 */
using UnityEngine;

public class UIRankController2 : MonoBehaviour
{
}
