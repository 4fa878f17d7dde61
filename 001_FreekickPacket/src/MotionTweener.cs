using System;

/// <summary>
/// Easing curves by tween type. Callers pass t already normalised to 0..1, so the duration
/// argument is not needed to scale it. Type 0 is linear; then In, Out and InOut of quad, cubic,
/// quart, quint, sine, expo, circ, elastic, back and bounce (types 1 to 30). Unknown types are
/// linear.
/// </summary>
public static class MotionTweener
{
	private static Func<float, float>[] _eases;

	public static void Init()
	{
		Func<float, float>[] ins = {
			t => t * t,
			t => t * t * t,
			t => t * t * t * t,
			t => t * t * t * t * t,
			t => 1f - (float)Math.Cos(t * Math.PI * 0.5),
			t => t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f)),
			t => 1f - (float)Math.Sqrt(1f - t * t),
			t => t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2.0, 10.0 * (t - 1f)) * Math.Sin((t - 1.075f) * 2.0 * Math.PI / 0.3)),
			t => t * t * (2.70158f * t - 1.70158f),
			t => 1f - BounceOut(1f - t),
		};

		_eases = new Func<float, float>[1 + ins.Length * 3];
		_eases[0] = t => t;
		for (int i = 0; i < ins.Length; ++i)
		{
			Func<float, float> easeIn = ins[i];
			_eases[1 + i * 3] = easeIn;
			_eases[2 + i * 3] = t => 1f - easeIn(1f - t);
			_eases[3 + i * 3] = t => t < 0.5f ? easeIn(t * 2f) * 0.5f : 1f - easeIn((1f - t) * 2f) * 0.5f;
		}
	}

	public static float TweenMotion(int type, float t, float begin, float change, float duration)
	{
		if (_eases == null)
		{
			Init();
		}
		if (type < 0 || type >= _eases.Length)
		{
			type = 0;
		}
		return begin + change * _eases[type](t);
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)		return 7.5625f * t * t;
		if (t < 2f / 2.75f)		{ t -= 1.5f / 2.75f;	return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f)	{ t -= 2.25f / 2.75f;	return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
