// Stand-in for the billing plug-in's GooglePurchase: one purchase the store reports.
public class GooglePurchase
{
	public string productId { get; private set; }

	public GooglePurchase(string productId)
	{
		this.productId = productId;
	}
}
