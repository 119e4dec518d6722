/*
 * Gives full strong-name display strings for sibling libraries. Each string joins a fixed name,
 * version and neutral culture with a key token from PublicKeyTokens. Most names use the
 * BriviNex2004 token. BaseLibFactory and UnitTestLib use BriviNexTest2018.
 */
namespace BriviNex.BaseLib
{
    internal static class AssemblyNames
    {
        /// <summary>
        /// Joining two const strings is done at compile time. The result is still a constant, so it
        /// can be used where only constants are allowed, such as attribute arguments.
        /// </summary>
        public const string BaseLib = "BriviNex.BaseLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        public const string BaseLibVSDesign = "BriviNex.BaseLibVSDesign, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        public const string BaseLibPresentationDesign = "BriviNex.BaseLibPresentation.Design, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        /// <summary>
        /// This uses the BriviNexTest2018 token rather than BriviNex2004, so it must be signed with
        /// that key.
        /// </summary>
        public const string BaseLibFactory = "BriviNex.BaseLibFactory, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNexTest2018;
        public const string BaseLibForms = "BriviNex.BaseLibForms, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        public const string BaseLibPresentation = "BriviNex.BaseLibPresentation, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        public const string BaseLibVSToolbox = "BriviNex.BaseLibVSToolbox, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNex2004;
        /// <summary>
        /// Uses the test token, like BaseLibFactory, so its key must match that token rather than
        /// the one the other names use.
        /// </summary>
        public const string UnitTestLib = "BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken="
            + BriviNex.BaseLib.PublicKeyTokens.BriviNexTest2018;
    }
}

namespace BriviNex.BaseLib
{
    /// <summary>
    /// Each token is written as 16 hex digits, the form the PublicKeyToken part of an assembly
    /// display name takes.
    /// </summary>
    internal static class PublicKeyTokens
    {
        public const string BriviNex2004 = "6faddca41dacb409";
        public const string BriviNexTest2018 = "c45dd07c296c13ff";
    }
}
