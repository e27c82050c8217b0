using UnityEngine;

namespace QuaroRio.Platform
{
	public static class Internet
	{
		/// <summary>
		/// SLOW is a connection too weak for online features. The device's reachability alone never
		/// reports it, so Status gives NONE or FAST.
		/// </summary>
		public enum Type { NONE, SLOW, FAST }

		public static Type Status()
		{
			return UnityEngine.Application.internetReachability == NetworkReachability.NotReachable ? Type.NONE : Type.FAST;
		}
	}
}
