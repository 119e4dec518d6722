namespace BriviNex.BaseLib
{
    /// <summary>
    /// Names of the assemblies.
    /// </summary>
    internal static class AssemblyNames
    {
        /// <summary>BaseLib assembly name.</summary>
        public const string BaseLib = "BriviNex." + "BaseLib, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>BaseLibVSDesign assembly name.</summary>
        public const string BaseLibVSDesign = "BriviNex." + "BaseLibVSDesign, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>BaseLibPresentation.Design assembly name.</summary>
        public const string BaseLibPresentationDesign = "BriviNex." + "BaseLibPresentation.Design, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>BaseLibFactory assembly name.</summary>
        public const string BaseLibFactory = "BriviNex." + "BaseLibFactory, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNexTest2018;

        /// <summary>BaseLibForms assembly name.</summary>
        public const string BaseLibForms = "BriviNex." + "BaseLibForms, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>BaseLibPresentation assembly name.</summary>
        public const string BaseLibPresentation = "BriviNex." + "BaseLibPresentation, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>BaseLibVSToolbox assembly name.</summary>
        public const string BaseLibVSToolbox = "BriviNex." + "BaseLibVSToolbox, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNex2004;

        /// <summary>UnitTestLib assembly name.</summary>
        public const string UnitTestLib = "BriviNex." + "UnitTestLib, Version=" + AssemblyProperties.AssemblyVersion + ", Culture=neutral, PublicKeyToken=" + PublicKeyTokens.BriviNexTest2018;
    }
}
