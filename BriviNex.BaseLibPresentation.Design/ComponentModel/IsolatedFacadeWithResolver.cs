using System;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// An object that works in an isolated application domain (see <see cref="IsolatedDomain"/>),
    /// so that the assemblies it loads are unloaded with the domain; it finds assemblies in its
    /// search directories.
    /// </summary>
    internal abstract class IsolatedFacadeWithResolver : MarshalByRefObject, IDisposable
    {
        [NotNull] private readonly AppDomainAssemblyResolver _resolver = new AppDomainAssemblyResolver();

        [NotNull]
        public string[] SearchDirectories
        {
            get { return _resolver.SearchDirectories?.ToArray() ?? new string[0]; }
            set { _resolver.SearchDirectories = value; }
        }

        /// <summary>
        /// Lives as long as its domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            _resolver.Dispose();
        }
    }

    internal static class IsolatedDomain
    {
        /// <summary>
        /// Creates the facade in a new application domain, gives it to the function there and
        /// unloads the domain; the result crosses back, so it must be serializable.
        /// </summary>
        /// <exception cref="InvalidOperationException">The domain or the facade cannot be created.</exception>
        public static TResult Run<TFacade, TResult>([NotNull] Func<TFacade, TResult> function)
            where TFacade : IsolatedFacadeWithResolver
        {
            Type facadeType = typeof(TFacade);
            string facadeTypeName = facadeType.FullName
                ?? throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                    Resource1.IsolatedDomain_CannotRetrieveIsolatedFacadeFullNameTextFormat, facadeType));
            AppDomain domain;
            try
            {
                // The new domain finds the assemblies where this one does (e.g. a designer's
                // shadow copies).
                domain = AppDomain.CreateDomain("Isolated " + facadeType.Name, null, AppDomain.CurrentDomain.SetupInformation);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(Resource1.IsolatedDomain_CannotCreateNewApplicationDomainText, exception);
            }
            try
            {
                var facade = domain.CreateInstanceAndUnwrap(facadeType.Assembly.FullName, facadeTypeName) as TFacade;
                if (facade == null)
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                        Resource1.IsolatedDomain_CannotCreateIsolatedFacadeInstanceTextFormat, facadeTypeName));
                using (facade)
                    return function(facade);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
