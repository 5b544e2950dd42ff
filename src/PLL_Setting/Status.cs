namespace PLL_Setting
{
	/// <summary>
	/// State of a background calculation; STANDBY is the default.
	/// </summary>
	public enum Status
	{
		STANDBY,
		CALCURATING,
		FINALIZING
	}
}
