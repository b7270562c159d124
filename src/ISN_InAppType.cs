/// <summary>
/// In-app item kinds; Consumable is 0, so it is the default value.
/// </summary>
public enum ISN_InAppType
{
	Consumable,
	NonConsumable
}
