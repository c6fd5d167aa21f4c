// Replacement for GoKit: Go.to starts a tween, a hidden driver object advances all tweens each frame.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<GoTween> tweens = new List<GoTween>();
	static GoDriver driver;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (driver == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("GoKit");
			Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<GoDriver>();
		}
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween t in tweens)
			if (ReferenceEquals(t.target, target)) t.done = true;
		tweens.RemoveAll(t => t.done);
	}

	internal static void Step(float dt)
	{
		foreach (GoTween t in tweens.ToArray())
			if (!t.done) t.Advance(dt);
		tweens.RemoveAll(t => t.done);
	}
}

internal class GoDriver : MonoBehaviour
{
	void Update()
	{
		Go.Step(Time.deltaTime);
	}
}
