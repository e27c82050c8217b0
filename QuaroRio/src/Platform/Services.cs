using System;
using SignIn;

namespace QuaroRio.Platform
{
	/// <summary>
	/// Game services: sign-in and leaderboards.
	/// </summary>
	public static class Services
	{
		/// <summary>
		/// True while the player is signed in.
		/// </summary>
		public static bool State()
		{
			return GameServices.IsAuthenticated();
		}

		/// <summary>
		/// Shows the leaderboards, signing in first when needed. callback gets whether they were
		/// shown.
		/// </summary>
		public static void ShowLeaderboards(Action<bool> callback = null)
		{
			if (State())
			{
				GameServices.ShowLeaderboards();

				if (callback != null) callback(true);
				return;
			}

			GameServices.Authenticate((bool success) =>
			{
				if (success) GameServices.ShowLeaderboards();

				if (callback != null) callback(success);
			});
		}
	}
}
