using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Extensions
{
    public static class ServiceProviderExtension
    {
        /// <returns>The service of the type, or null where the provider has none.</returns>
        [CanBeNull]
        public static T GetService<T>([NotNull] this IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider.GetService(typeof(T)) as T;
        }
    }
}
