/// <summary>
/// Holds the product version; the file version constant simply reuses it.
/// </summary>
static class AssemblyProperties
{
    public const string AssemblyBranch = "2019.1";
    public const string AssemblyVersion = "5.55.433.1";
    public const string AssemblyFileVersion = AssemblyVersion;
}
