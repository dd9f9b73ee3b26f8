// Stand-in for the OUYA store's purchase service (a billing service; not here). It answers unpaid:
// no start, setting or call of the game's can make a purchase go through; only a test's own call to
// SetPaid (internal, visible to the tests alone) can.
namespace OuyaSDK
{
	public static class OuyaStore
	{
		static bool paid;

		internal static void SetPaid(bool value) { paid = value; }

		/// <summary>Asks the store to buy a product; true only when the purchase went through.</summary>
		public static bool requestPurchase(string productId) { return paid; }
	}
}
