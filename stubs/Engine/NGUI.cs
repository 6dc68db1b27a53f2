// Stand-in for the NGUI user-interface plug-in: widgets hold their values, buttons and toggles run their EventDelegate lists, tweens animate over unscaled time.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Serializable as in the plug-in, so a clone's delegates point at the clone's components.
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	MonoBehaviour mTarget;
	string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null)
		{
			MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(mTarget, null);
		}
	}

	// Adds the callback unless the list already holds it.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) if (d.mCallback == callback) return;
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null) list[i].Execute();
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) if (w.depth > depth) depth = w.depth;
		return depth + 1;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera c in Camera.allCameras) if ((c.cullingMask & (1 << layer)) != 0) return c;
		return null;
	}
}

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public int depth;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;

	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	// Bottom-left, top-left, top-right, bottom-right of the clip region (the screen when not clipped).
	public Vector3[] localCorners
	{
		get
		{
			float w = baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width, h = baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height;
			float x = baseClipRegion.x + clipOffset.x, y = baseClipRegion.y + clipOffset.y;
			return new Vector3[] { new Vector3(x - w / 2, y - h / 2, 0f), new Vector3(x - w / 2, y + h / 2, 0f),
				new Vector3(x + w / 2, y + h / 2, 0f), new Vector3(x + w / 2, y - h / 2, 0f) };
		}
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
	public string normalSprite;
	public string pressedSprite;
	public Color defaultColor = Color.white;
	public Color disabledColor = Color.grey;

	// Sent by the input system when the button is clicked.
	void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> list = new List<UIToggle>();

	public int group;
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	// Turning a grouped toggle on turns the others of its group off; each change runs onChange.
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (value && group != 0)
				foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.value = false;
			mValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	// Sent by the input system when the toggle is clicked.
	void OnClick()
	{
		if (enabled && (group == 0 || !mValue)) value = !mValue;
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition() { }
}

public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIDraggableCamera : MonoBehaviour { }

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
}

// Runs from `from` to `to` over `duration` once played, forward or in reverse.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;
	int mDir;

	protected abstract void Sample(float factor);

	void Update()
	{
		if (mDir == 0) return;
		mFactor = Mathf.Clamp01(mFactor + (duration > 0f ? mDir * Time.unscaledDeltaTime / duration : mDir));
		Sample(mFactor);
		if (mFactor == (mDir > 0 ? 1f : 0f)) enabled = false;
	}

	public void Play(bool forward = true)
	{
		mDir = forward ? 1 : -1;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		t.duration = duration;
		t.mFactor = 0f;
		t.Play(true);
		return t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		t.from = w != null ? w.alpha : 1f;
		t.to = alpha;
		return t;
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;
	int mValue = 100;

	public int value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.height : mValue; }
		set { mValue = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.height = value; }
	}

	protected override void Sample(float factor) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = go.transform.localPosition;
		t.to = pos;
		return t;
	}
}
