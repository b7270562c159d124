/// <summary>
/// Purchase results; Succeeded is 0, so an unset value reads as success.
/// </summary>
public enum WP8PurchaseCodes
{
	Succeeded,
	AlreadyPurchased,
	NotFulfilled,
	NotPurchased
}
