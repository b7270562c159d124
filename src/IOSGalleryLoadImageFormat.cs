/// <summary>
/// Image formats for gallery loading, with PNG as the default value 0.
/// </summary>
public enum IOSGalleryLoadImageFormat
{
	PNG,
	JPEG
}
