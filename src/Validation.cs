using System.Text.RegularExpressions;

public static class Validation
{

    /// <summary>
    /// Requires 6 to 20 characters with at least one digit, one lowercase and one uppercase ASCII
    /// letter, e.g. "Abc123".
    /// </summary>
    public static bool Password(string password)
    {
        string rule = "^(?=.*\\d)(?=.*[a-z])(?=.*[A-Z]).{6,20}$"; //pass 6 characters long, upper and lower case letter and digit
        return CheckRegex(password, rule);      
    }

    public static bool Email(string email)
    {
        string rule = "^[\\w-]+(\\.[\\w-]+)*@([\\w-]+\\.)+[a-zA-Z]{2,7}$"; //email contains @ and .
        return CheckRegex(email, rule);
    }

    private static bool CheckRegex(string value, string regex)
    {
        // Regex.IsMatch throws on a null value; a null pattern returns false first.
        return regex != null && Regex.IsMatch(value, regex);
    }
}
