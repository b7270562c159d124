/// <summary>
/// One member, GoogleMobileAd, which is also the default value.
/// </summary>
public enum UM_WP8AdEngineOprions
{
	GoogleMobileAd
}
