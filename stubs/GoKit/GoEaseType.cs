// Replacement for GoKit: the easing kinds the project uses and their curves.
public enum GoEaseType
{
	Linear,
	BackIn,
	BackOut,
	BounceOut
}

internal static class GoEase
{
	const float S = 1.70158f;

	public static float Apply(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.BackIn: return t * t * ((S + 1) * t - S);
			case GoEaseType.BackOut: t -= 1; return t * t * ((S + 1) * t + S) + 1;
			case GoEaseType.BounceOut: return Bounce(t);
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
