/// <summary>
/// Holds a global edition flag, set to true by the static constructor before first use.
/// </summary>
public static class FullOrLite
{
	static FullOrLite()
	{
		IsFull = true;
	}

	public static bool IsFull;
}
