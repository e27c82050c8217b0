namespace QuaroRio.Platform.Firebase
{
	/// <summary>
	/// The remote-config cache group, named by the game's aliases.
	/// </summary>
	public static class Cache
	{
	}
}
