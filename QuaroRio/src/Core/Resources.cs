namespace QuaroRio.Core
{
	/// <summary>
	/// The framework's resource group. It stays out of QuaroRio and QuaroRio.Platform so that a bare
	/// Resources there still means UnityEngine.Resources.
	/// </summary>
	public static class Resources
	{
	}
}
