// Replacement for iTween: MoveBy, RotateBy and RotateTo, done each frame by an iTween component on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { MoveBy, RotateBy, RotateTo }

	Kind kind;
	Vector3 amount, from;
	float time = 1, delay, running, last;
	string ease = "easeoutexpo";
	string loop = "none";
	bool started, reverse, stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveBy, args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.RotateBy, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.RotateTo, Hash("x", rotation.x, "y", rotation.y, "z", rotation.z, "time", time));
	}

	static float Num(Hashtable args, string key, float otherwise)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		bool rotate = kind != Kind.MoveBy;
		foreach (iTween old in target.GetComponents<iTween>())
			if ((old.kind != Kind.MoveBy) == rotate && !old.stopped)
			{
				old.stopped = true;
				Destroy(old);
			}
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.amount = new Vector3(Num(args, "x", 0), Num(args, "y", 0), Num(args, "z", 0));
		if (kind == Kind.RotateBy) tw.amount *= 360;
		tw.time = Num(args, "time", 1);
		tw.delay = Num(args, "delay", 0);
		if (args.Contains("easeType")) tw.ease = ((string)args["easeType"]).ToLowerInvariant();
		if (args.Contains("loopType")) tw.loop = ((string)args["loopType"]).ToLowerInvariant();
	}

	void Update()
	{
		if (stopped) return;
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			started = true;
			if (kind == Kind.RotateTo)
			{
				from = transform.eulerAngles;
				amount = new Vector3(Mathf.DeltaAngle(from.x, amount.x), Mathf.DeltaAngle(from.y, amount.y), Mathf.DeltaAngle(from.z, amount.z));
			}
		}
		running += Time.deltaTime;
		bool end = running >= time;
		float t = end ? 1 : running / time;
		Apply(Ease(reverse ? 1 - t : t));
		if (!end) return;
		running = 0;
		if (loop == "pingpong") reverse = !reverse;
		else if (loop == "loop") Apply(0);
		else
		{
			stopped = true;
			Destroy(this);
		}
	}

	void Apply(float p)
	{
		Vector3 step = amount * (p - last);
		last = p;
		if (kind == Kind.MoveBy) transform.Translate(step);
		else if (kind == Kind.RotateBy) transform.Rotate(step);
		else transform.eulerAngles = from + amount * p;
	}

	/// <summary>
	/// Only easeInOutExpo and easeInOutBack are told apart here; any other easeType, though iTween
	/// knows many more, gets the easeOutExpo curve that iTween uses by default.
	/// </summary>
	float Ease(float t)
	{
		switch (ease)
		{
			case "easeinoutexpo":
				if (t <= 0 || t >= 1) return t;
				return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : 1 - Mathf.Pow(2, -20 * t + 10) / 2;
			case "easeinoutback":
				const float s = 1.70158f * 1.525f;
				t *= 2;
				if (t < 1) return t * t * ((s + 1) * t - s) / 2;
				t -= 2;
				return (t * t * ((s + 1) * t + s) + 2) / 2;
			default:
				return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		}
	}
}
