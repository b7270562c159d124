/// <summary>
/// Product kinds Consumable at 0, the default, and Durable at 1.
/// </summary>
public enum WP8PurchaseProductType
{
	Consumable,
	Durable
}
