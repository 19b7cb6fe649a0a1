namespace BuildVersionInfo
{
    /// <summary>
    /// The kind of build; a DEVELOPMENT build always shows its build information.
    /// </summary>
    public enum BuildInfoType
    {
        NONE,
        DEVELOPMENT
    }
}
