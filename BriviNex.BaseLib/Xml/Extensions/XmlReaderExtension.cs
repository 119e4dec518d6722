using System.Xml;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Xml.Extensions
{
    public static class XmlReaderExtension
    {
        /// <summary>
        /// Reads the text of an element of the name, and moves past it.
        /// </summary>
        /// <returns>The text; empty (never null) for an empty element.</returns>
        [NotNull]
        public static string ReadElementStringNonNull([NotNull] this XmlReader xmlReader, [NotNull] string name)
        {
            return xmlReader.ReadElementString(name) ?? "";
        }
    }
}
