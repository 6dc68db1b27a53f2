// Stand-in for the iTween animation plug-in: a component on the target that moves, rotates or scales it over time and then sends `oncomplete`.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo, easeOutQuad, easeOutSine, easeInOutSine }

	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Rotate, RotateBy, Scale, Punch, Fade }

	Kind kind;
	Hashtable args;
	Vector3 from, to;
	float time, delay, elapsed;
	bool started, paused, done;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }

	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.Punch); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = false;
	}

	// A new tween replaces a running one of the same kind on the target.
	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind) old.Finish();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
	}

	void Finish()
	{
		done = true;
		Destroy(this);
	}

	bool IsLocal { get { return args.Contains("islocal") && (bool)args["islocal"]; } }

	Vector3 Target(Vector3 v)
	{
		if (args.Contains("position")) v = (Vector3)args["position"];
		if (args.Contains("scale")) v = (Vector3)args["scale"];
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		return from + (d > 180f ? d - 360f : d < -180f ? d + 360f : d);
	}

	void Begin()
	{
		switch (kind)
		{
			case Kind.Move:
				from = IsLocal ? transform.localPosition : transform.position;
				to = Target(from);
				break;
			case Kind.Rotate:
				from = IsLocal ? transform.localEulerAngles : transform.eulerAngles;
				to = Target(from);
				to = new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
				break;
			case Kind.RotateBy:
				from = IsLocal ? transform.localEulerAngles : transform.eulerAngles;
				to = from + Target(Vector3.zero) * 360f;
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = Target(from);
				break;
			case Kind.Punch:
				from = transform.localScale;
				to = (Vector3)args["amount"];
				break;
		}
	}

	float Ease(float p)
	{
		switch (args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear)
		{
			case EaseType.easeInExpo: return p == 0f ? 0f : (float)Math.Pow(2, 10 * (p - 1));
			case EaseType.easeOutQuad: return p * (2f - p);
			case EaseType.easeOutSine: return (float)Math.Sin(p * Math.PI / 2);
			case EaseType.easeInOutSine: return (float)(1 - Math.Cos(p * Math.PI)) / 2f;
			default: return p;
		}
	}

	void Apply(float p)
	{
		float e = Ease(p);
		Vector3 v = from + (to - from) * e;
		switch (kind)
		{
			case Kind.Move:
				if (IsLocal) transform.localPosition = v; else transform.position = v;
				break;
			case Kind.Rotate:
			case Kind.RotateBy:
				if (IsLocal) transform.localEulerAngles = v; else transform.eulerAngles = v;
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
			case Kind.Punch:
				transform.localScale = from + to * ((float)Math.Sin(p * Math.PI * 3) * (1f - p));
				break;
		}
	}

	void Update()
	{
		if (paused || done) return;
		float dt = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"] ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			return;
		}
		if (!started)
		{
			started = true;
			Begin();
		}
		elapsed += dt;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(p);
		if (p < 1f) return;
		LoopType loop = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		if (loop != LoopType.none)
		{
			elapsed = 0f;
			if (loop == LoopType.pingPong) { Vector3 x = from; from = to; to = x; }
			return;
		}
		Finish();
		string method = args["oncomplete"] as string;
		if (method == null) return;
		GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (args.Contains("oncompleteparams")) receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
