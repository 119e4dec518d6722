/*
 * Builds fully qualified, strong-named assembly names as compile-time constants by joining each
 * simple name with the shared version from AssemblyProperties and a public key token. Because they
 * are constants, they can appear in attribute arguments, such as LauncherForm's Tester attribute.
 * Changing AssemblyVersion changes every name at once.
 */
namespace BriviNex.BaseLib
{
    /// <summary>
    /// Each token follows PublicKeyToken= in the names below and must match the key the named
    /// assembly is signed with, or loading by that name fails.
    /// </summary>
    static class PublicKeyTokens
    {
        public const string BriviNex2004 = "6faddca41dacb409";
        public const string BriviNexTest2018 = "c45dd07c296c13ff";
    }

    static class AssemblyNames
    {
        public const string BaseLib =
            "BriviNex.BaseLib, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        public const string BaseLibVSDesign =
            "BriviNex.BaseLibVSDesign, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        public const string BaseLibPresentationDesign =
            "BriviNex.BaseLibPresentation.Design, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

		/// <summary>
		/// This entry and UnitTestLib use the test token; the others use BriviNex2004.
		/// </summary>
		public const string BaseLibFactory =
			"BriviNex.BaseLibFactory, Version=" + AssemblyProperties.AssemblyVersion +
			", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNexTest2018;

		public const string BaseLibForms =
            "BriviNex.BaseLibForms, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        public const string BaseLibPresentation =
            "BriviNex.BaseLibPresentation, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        public const string BaseLibVSToolbox =
            "BriviNex.BaseLibVSToolbox, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        public const string UnitTestLib =
            "BriviNex.UnitTestLib, Version=" + AssemblyProperties.AssemblyVersion +
            ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNexTest2018;

    }
}
