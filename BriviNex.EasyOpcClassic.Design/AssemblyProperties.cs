/*
 * Holds the build branch and the assembly and file version strings as compile-time constants.
 */
using System.Reflection;

internal static class AssemblyProperties
{
    public const string AssemblyBranch = "2019.1";
    public const string AssemblyVersion = "5.55.433.1";
    public const string AssemblyFileVersion = "5.55.433.1";
}
