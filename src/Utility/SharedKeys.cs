namespace Utility
{
    /// <summary>
    /// Names of the values kept in preferences through SharedPreference.
    /// </summary>
    public enum SharedKeys
    {
        Token,
        IsLogin,
        PhoneNumber,
        Password,
        VerificationKey,
        FirstName,
        LastName,
        ProfileLevel,
        IsResetPassword,
        Theme
    }
}
