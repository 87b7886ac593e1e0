/// <summary>
/// Holds a global store flag, set to true by the static constructor before first use.
/// </summary>
public static class PlayOrAmazon
{
	static PlayOrAmazon()
	{
		IsPlay = true;
	}

	public static bool IsPlay;
}
