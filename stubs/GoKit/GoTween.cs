// Replacement for GoKit: a tween of a target's properties over a duration (no property: a pure timer).
using System;
using System.Reflection;
using UnityEngine;

public abstract class AbstractGoTween
{
	internal bool done;
	internal float duration;
	internal float elapsed;
	protected Action<AbstractGoTween> onCompleteHandler;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
	}
}

public class GoTween : AbstractGoTween
{
	internal readonly object target;
	readonly GoTweenConfig config;
	bool started;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		onCompleteHandler = config.completeHandler;
	}

	internal void Advance(float dt)
	{
		UnityEngine.Object o = target as UnityEngine.Object;
		if (!ReferenceEquals(o, null) && o == null)
		{
			done = true;
			return;
		}
		if (!started)
		{
			started = true;
			foreach (GoTweenConfig.Prop p in config.props) p.Begin(target);
		}
		elapsed += dt;
		float t = duration <= 0 || elapsed >= duration ? 1 : elapsed / duration;
		float e = GoEase.Apply(config.easeType, t);
		foreach (GoTweenConfig.Prop p in config.props) p.Set(target, e, t >= 1);
		if (t < 1) return;
		done = true;
		if (onCompleteHandler != null) onCompleteHandler(this);
	}
}

public class GoTweenConfig
{
	internal enum Kind { Float, Vector, Position, LocalPosition, Rotation }

	internal class Prop
	{
		public Kind kind;
		public string name;
		public float toF, fromF;
		public Vector3 to, from, diff;
		public bool relative;

		MemberInfo Member(object target)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type type = target.GetType();
			return (MemberInfo)type.GetProperty(name, f) ?? type.GetField(name, f);
		}

		object Get(object target)
		{
			MemberInfo m = Member(target);
			return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
		}

		void SetMember(object target, object value)
		{
			MemberInfo m = Member(target);
			if (m is PropertyInfo p) p.SetValue(target, value); else ((FieldInfo)m).SetValue(target, value);
		}

		public void Begin(object target)
		{
			Transform tr = target as Transform;
			switch (kind)
			{
				case Kind.Float: fromF = (float)Get(target); return;
				case Kind.Vector: from = (Vector3)Get(target); break;
				case Kind.Position: from = tr.position; break;
				case Kind.LocalPosition: from = tr.localPosition; break;
				case Kind.Rotation: from = tr.eulerAngles; break;
			}
			diff = relative ? to : to - from;
			if (kind == Kind.Rotation)
				diff = new Vector3(Wrap(diff.x), Wrap(diff.y), Wrap(diff.z));
		}

		static float Wrap(float d)
		{
			d %= 360;
			if (d > 180) d -= 360;
			if (d < -180) d += 360;
			return d;
		}

		public void Set(object target, float e, bool end)
		{
			Vector3 v = !end ? from + diff * e : relative ? from + to : to;
			Transform tr = target as Transform;
			switch (kind)
			{
				case Kind.Float: SetMember(target, end ? toF : fromF + (toF - fromF) * e); break;
				case Kind.Vector: SetMember(target, v); break;
				case Kind.Position: tr.position = v; break;
				case Kind.LocalPosition: tr.localPosition = v; break;
				case Kind.Rotation: tr.eulerAngles = v; break;
			}
		}
	}

	internal readonly System.Collections.Generic.List<Prop> props = new System.Collections.Generic.List<Prop>();
	internal GoEaseType easeType;
	internal Action<AbstractGoTween> completeHandler;

	GoTweenConfig Add(Kind kind, string name, Vector3 to, float toF, bool relative)
	{
		props.Add(new Prop { kind = kind, name = name, to = to, toF = toF, relative = relative });
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue)
	{
		return Add(Kind.Float, propertyName, Vector3.zero, endValue, false);
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue)
	{
		return Add(Kind.Vector, propertyName, endValue, 0, false);
	}

	public GoTweenConfig position(Vector3 endValue)
	{
		return Add(Kind.Position, null, endValue, 0, false);
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative)
	{
		return Add(Kind.LocalPosition, null, endValue, 0, isRelative);
	}

	public GoTweenConfig rotation(Vector3 endValue)
	{
		return Add(Kind.Rotation, null, endValue, 0, false);
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		completeHandler = onComplete;
		return this;
	}
}
