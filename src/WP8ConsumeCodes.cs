/// <summary>
/// Consume results; Succeeded is 0, so an unset value reads as success.
/// </summary>
public enum WP8ConsumeCodes
{
	Succeeded,
	NothingToFulfill,
	PurchasePending,
	PurchaseReverted,
	ServerError
}
