// Stand-in for the store's in-app billing (Platform/Purchases.cs). Nothing is ever paid here: every
// purchase and restore answers cancelled, unless a test's own call to SetPaidForTest makes it pay.
using System;

namespace Billing
{
    public static class Store
    {
        private static bool paid;

        /// <summary>
        /// Test-only switch: true makes later purchases and restores succeed.
        /// </summary>
        public static void SetPaidForTest(bool value)
        {
            paid = value;
        }

        public static void Purchase(string productId, Action<bool> callback)
        {
            Console.WriteLine("[billing] purchase " + productId + ": " + (paid ? "paid" : "cancelled"));
            callback(paid);
        }

        public static void Restore(Action<bool> callback)
        {
            Console.WriteLine("[billing] restore: " + (paid ? "paid" : "nothing to restore"));
            callback(paid);
        }
    }
}
