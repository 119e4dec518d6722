/// <summary>
/// Locally-defined static class for sharing assembly properties.
/// </summary>
internal static class AssemblyProperties
{
    /// <summary>
    /// The specific branch in the format YYYY.Q
    /// </summary>
    public const string AssemblyBranch = "2019.1";

    /// <summary>
    /// The version number; the same number that is in the AssemblyInfo generated template file.
    /// </summary>
    public const string AssemblyVersion = "5.55.433.1";

    /// <summary>
    /// The file version number; the same as assembly version in the generated template file.
    /// </summary>
    public const string AssemblyFileVersion = "5.55.433.1";
}
