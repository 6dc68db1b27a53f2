// Stand-in for the other third-party plug-ins: Umeng analytics (records nothing), the China Mobile billing SDK (answers unpaid) and the mesh-combine utility (combines nothing).
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { }

		public static void UpdateOnlineConfig() { }
	}
}

public static class CmBillingAndroid
{
	public static void InitializeApp() { }

	public static bool IsMusicEnabled() { return true; }

	// Answers the callback object with "<billing index>|0": not paid.
	public static void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string callbackObject, string callbackMethod)
	{
		GameObject go = GameObject.Find(callbackObject);
		if (go != null) go.SendMessage(callbackMethod, billingIndex + "|0", SendMessageOptions.DontRequireReceiver);
	}

	public static void ShowMoreGames() { }

	public static void ExitWithUI() { }
}

public static class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips) { return new Mesh(); }
}
