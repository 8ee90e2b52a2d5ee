// Stand-in for Prime31's GooglePurchase (Google Play billing): the values of one purchase. The
// billing stand-in (stubs/Billing) never makes one by itself; only a test's own call delivers one.
namespace Prime31
{
	public class GooglePurchase
	{
		// Google Play's purchase states: 0 purchased, 1 canceled, 2 refunded.
		public enum GooglePurchaseState
		{
			Purchased = 0,
			Canceled = 1,
			Refunded = 2
		}

		public string packageName;
		public string orderId;
		public string productId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
		public string purchaseToken;
		public string signature;

		public string LogStr()
		{
			return string.Format("{0},{1},{2},{3},{4}", orderId, productId, purchaseTime, (int)purchaseState, purchaseToken);
		}

		public override string ToString()
		{
			return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, purchaseTime: {3}, purchaseState: {4}, purchaseToken: {5}, signature: {6}",
				packageName, orderId, productId, purchaseTime, purchaseState, purchaseToken, signature);
		}
	}
}
