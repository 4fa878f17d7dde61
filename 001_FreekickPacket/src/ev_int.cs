/// <summary>
/// Int holder for score and counter fields; it keeps the value as it is and converts only
/// explicitly.
/// </summary>
public struct ev_int
{
	private int _value;

	public static explicit operator int(ev_int v)		{ return v._value; }
	public static explicit operator ev_int(int value)	{ ev_int v; v._value = value; return v; }

	public static ev_int operator ++(ev_int v)			{ v._value++; return v; }
}
