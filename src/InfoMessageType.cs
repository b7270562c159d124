/// <summary>
/// Info message kinds, implicitly 0 to 8; Undefined sits at 2, not at 0.
/// </summary>
public enum InfoMessageType
{
	UserNotFound,
	BadLoginOrPassword,
	Undefined,
	PasswordsDontMatch,
	UsernameNotAvailable,
	PasswordInstructions,
	EmailNotValid,
	UsernameEmpty,
	ServiceUnavailable
}
