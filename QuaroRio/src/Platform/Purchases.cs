using System;

namespace QuaroRio.Platform
{
	/// <summary>
	/// In-app purchases through the store's billing.
	/// </summary>
	public static class Purchases
	{
		public enum State { NONE, SUCCESS, CANCEL, NOTRESPONDING }

		public static void Purchase(string productId, Action<State> callback)
		{
			Billing.Store.Purchase(productId, (bool paid) => callback(paid ? State.SUCCESS : State.CANCEL));
		}

		/// <summary>
		/// Restores earlier purchases: SUCCESS when the store returns some.
		/// </summary>
		public static void Restore(Action<State> callback)
		{
			Billing.Store.Restore((bool paid) => callback(paid ? State.SUCCESS : State.CANCEL));
		}
	}
}
