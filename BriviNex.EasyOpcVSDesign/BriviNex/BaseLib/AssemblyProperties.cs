// This file is machine-generated, do not modify directly.

using System.Reflection;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyCulture("")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("5.55.433.1")]
[assembly: AssemblyFileVersion("5.55.433.1")]

// Strings specific to this assembly's branch - can be used in the "About" dialog box, etc.
[assembly: AssemblyConfiguration("Branch: 2019.1")]

// Make the assembly comply with the Common Language Specification (CLS).
[assembly: System.CLSCompliant(true)]

internal static class AssemblyProperties
{
    /// <summary>
    /// Same branch string as in the AssemblyConfiguration attribute.
    /// </summary>
    public const string AssemblyBranch = "2019.1";
    /// <summary>
    /// Must stay equal to the AssemblyVersion attribute above and to the version inside every full
    /// assembly name below.
    /// </summary>
    public const string AssemblyVersion = "5.55.433.1";
    public const string AssemblyFileVersion = "5.55.433.1";
}

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib
{
    internal static class AssemblyNames
    {
        /// <summary>
        /// These strings must match the version, culture and token of the built assemblies exactly,
        /// or references by name, such as the Tester attribute, fail to load.
        /// </summary>
        public const string BaseLib = "BriviNex.BaseLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string BaseLibVSDesign = "BriviNex.BaseLibVSDesign, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string BaseLibPresentationDesign = "BriviNex.BaseLibPresentation.Design, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        /// <summary>
        /// Factory and test assemblies use the second key token, not the main one.
        /// </summary>
        public const string BaseLibFactory = "BriviNex.BaseLibFactory, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff";
        public const string BaseLibForms = "BriviNex.BaseLibForms, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string BaseLibPresentation = "BriviNex.BaseLibPresentation, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string BaseLibVSToolbox = "BriviNex.BaseLibVSToolbox, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string UnitTestLib = "BriviNex.UnitTestLib, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff";
    }
}

// ReSharper disable once CheckNamespace
namespace BriviNex.BaseLib
{
    internal static class PublicKeyTokens
    {
        /// <summary>
        /// The same tokens appear inside the full assembly names and must change together with
        /// them.
        /// </summary>
        public const string BriviNex2004 = "6faddca41dacb409";
        public const string BriviNexTest2018 = "c45dd07c296c13ff";
    }
}

// ReSharper disable once CheckNamespace
namespace BriviNex.EasyOpc
{
    /// <summary>
    /// The same class name as in the BaseLib namespace, so references must be qualified by
    /// namespace.
    /// </summary>
    internal static class AssemblyNames
    {
        public const string EasyOpcClassic = "BriviNex.EasyOpcClassic, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        /// <summary>
        /// The App_Web_ prefix and the platform suffix are part of the real assembly name, so a
        /// load by this name needs both exactly as written.
        /// </summary>
        public const string EasyOpcClassicRaw_amd64 = "App_Web_BriviNex.EasyOpcClassicRaw.amd64, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string EasyOpcClassicRaw_x86 = "App_Web_BriviNex.EasyOpcClassicRaw.x86, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string EasyOpcVSDesign = "BriviNex.EasyOpcVSDesign, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string EasyOpcFactory = "BriviNex.EasyOpcFactory, Version=5.55.433.1, Culture=neutral, PublicKeyToken=c45dd07c296c13ff";
        public const string EasyOpcForms = "BriviNex.EasyOpcForms, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string EasyOpcVSToolbox = "BriviNex.EasyOpcVSToolbox, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
        public const string EasyOpcUA = "BriviNex.EasyOpcUA, Version=5.55.433.1, Culture=neutral, PublicKeyToken=6faddca41dacb409";
    }
}
