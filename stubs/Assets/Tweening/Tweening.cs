// Stand-in for the tweening helper kit's Tweening class: the spring easing ModeSelector uses, which
// overshoots the end and settles on it.
public static class Tweening
{
	public static float spring(float start, float end, float value)
	{
		value = value < 0f ? 0f : (value > 1f ? 1f : value);
		value = ((float)System.Math.Sin(value * System.Math.PI * (0.2f + 2.5f * value * value * value)) * (float)System.Math.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}
}
