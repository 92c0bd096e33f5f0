// Stand-in for the billing plug-in's GoogleSkuInfo: one product the store offers, with its price.
public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }

	public GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}
}
