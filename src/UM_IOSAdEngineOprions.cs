/// <summary>
/// Two ad engine options; iAdAppNetwork is 0 and the default.
/// </summary>
public enum UM_IOSAdEngineOprions
{
	iAdAppNetwork,
	GoogleMobileAd
}
