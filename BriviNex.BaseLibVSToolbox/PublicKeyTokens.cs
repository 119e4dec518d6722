namespace BriviNex.BaseLib
{
    /// <summary>
    /// Public Key Tokens of the assemblies.
    /// </summary>
    internal static class PublicKeyTokens
    {
        /// <summary>Signing identity public key token.</summary>
        public const string BriviNex2004 = "6faddca41dacb409";

        /// <summary>Signing identity for test assemblies.</summary>
        public const string BriviNexTest2018 = "c45dd07c296c13ff";
    }
}
