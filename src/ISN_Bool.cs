/// <summary>
/// Yes is 0 and No is 1, so casting Convert.ToInt32 of a bool gives the opposite member.
/// </summary>
public enum ISN_Bool
{
	Yes,
	No
}
