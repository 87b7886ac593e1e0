/// <summary>
/// Holds a global switch, set to false by the static constructor before first use.
/// </summary>
public static class StoreSwitch
{
	static StoreSwitch()
	{
		Enabled = false;
	}

	public static bool Enabled;
}
