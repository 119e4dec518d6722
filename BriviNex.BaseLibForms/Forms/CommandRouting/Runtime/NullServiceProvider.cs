using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting.Runtime
{
    /// <summary>
    /// A service provider that gives no service, for where one is needed but none is found.
    /// </summary>
    public class NullServiceProvider : IServiceProvider
    {
        private NullServiceProvider()
        {
        }

        [NotNull]
        public static NullServiceProvider Instance { get; } = new NullServiceProvider();

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
