/// <summary>
/// Plist value types, from String at 0 through Dictionary at 5.
/// </summary>
public enum ISD_PlistValueTypes
{
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
}
