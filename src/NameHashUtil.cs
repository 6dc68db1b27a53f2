/*
 * Hashes of the runner animator's base-layer states, as AnimatorStateInfo.nameHash gives them.
 */
using UnityEngine;

public class NameHashUtil {

	public static readonly int runHash = Animator.StringToHash("Base Layer.Run");
	public static readonly int run2Hash = Animator.StringToHash("Base Layer.Run2");
	public static readonly int run22Hash = Animator.StringToHash("Base Layer.Run22");
	public static readonly int turnLeftHash = Animator.StringToHash("Base Layer.TurnLeft");
	public static readonly int turnRightHash = Animator.StringToHash("Base Layer.TurnRight");
	public static readonly int rollHash1 = Animator.StringToHash("Base Layer.Roll1");
	public static readonly int rollHash2 = Animator.StringToHash("Base Layer.Roll2");
	public static readonly int jumpHash1 = Animator.StringToHash("Base Layer.Jump1");
	public static readonly int jumpHash2 = Animator.StringToHash("Base Layer.Jump2");
	public static readonly int slipHash = Animator.StringToHash("Base Layer.Slip");
	public static readonly int deadHash = Animator.StringToHash("Base Layer.Dead");
	public static readonly int bumpLeftHash = Animator.StringToHash("Base Layer.BumpLeft");
	public static readonly int bumpRightHash = Animator.StringToHash("Base Layer.BumpRight");

	public static bool IsRoll(int hash) {
		return hash == rollHash1 || hash == rollHash2;
	}

	public static bool IsJump(int hash) {
		return hash == jumpHash1 || hash == jumpHash2;
	}
}
