using System;
using System.IO;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    internal static class FileUrlUtilities
    {
        public const string UrlFilePrefix = "file:///";


        public static bool IsFileUrlDll([CanBeNull] string fileUrl)
        {
            return
                fileUrl?.StartsWith(UrlFilePrefix, StringComparison.Ordinal) == true
                && fileUrl.EndsWith(".dll", StringComparison.Ordinal);
        }


        [CanBeNull]
        public static string ConvertFileUrlToFileName([CanBeNull] string fileUrl)
        {
            if (!IsFileUrlDll(fileUrl))
                return null;
            // ReSharper disable once ExceptionNotThrown
            // ReSharper disable once PossibleNullReferenceException
            return fileUrl.Substring(Utilities.FileUrlUtilities.UrlFilePrefix.Length).Replace('/', '\\');
        }


        [CanBeNull]
        public static string ConvertFileUrlToDirectory([CanBeNull] string fileUrl)
        {
            // For "C:\Libs\a.dll" this yields "C:\Libs".
            var fileName = ConvertFileUrlToFileName(fileUrl);
            if (fileName == null)
                return null;
            // ReSharper disable once ExceptionNotThrown
            // ReSharper disable once AssignNullToNotNullAttribute
            return new FileInfo(fileName).DirectoryName;
        }
    }
}
