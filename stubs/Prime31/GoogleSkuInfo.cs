// Stand-in for Prime31's GoogleSkuInfo (Google Play billing): one product's store listing.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string price;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
		}
	}
}
