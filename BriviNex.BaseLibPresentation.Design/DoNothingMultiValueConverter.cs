using System;
using System.Linq;
using System.Windows.Data;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design
{
    /// <summary>
    /// The ConvertBack of the one-way multi-value converters: it leaves every source as it is.
    /// </summary>
    internal static class DoNothingMultiValueConverter
    {
        /// <returns>Binding.DoNothing for each target type; null for null.</returns>
        [CanBeNull]
        public static object[] DoNothing([CanBeNull] Type[] targetTypes)
        {
            return targetTypes?.Select(type => Binding.DoNothing).ToArray();
        }
    }
}
