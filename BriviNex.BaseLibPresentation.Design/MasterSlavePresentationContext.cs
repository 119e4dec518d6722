/*
 * Presentation context that layers a writable local context under an optional master provider.
 * Each getter reads the master provider's current context first and falls back to the local one
 * when the master, its context or that particular value is null. Each setter writes only the local
 * context. The master context is looked up on every read rather than captured, so a provider whose
 * context changes later is picked up without rebuilding this object.
 */
using System.Xaml;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class MasterSlavePresentationContext : IPresentationContext
    {
        [CanBeNull]
        private readonly IPresentationContextProvider _masterContextProvider;

        [NotNull]
        private readonly PresentationContext _slaveContext = new PresentationContext();

        public MasterSlavePresentationContext([CanBeNull] IPresentationContextProvider masterContext)
        {
            _masterContextProvider = masterContext;
        }

        public bool IsValid
        {
            // IsValid is combined with OR rather than null-coalesced, so a false from the master
            // still lets a true local value win.
            get { return (_masterContextProvider?.PresentationContext?.IsValid ?? false) || _slaveContext.IsValid; }
            set { _slaveContext.IsValid = value; }
        }

        public object TargetObject
        {
            get { return _masterContextProvider?.PresentationContext?.TargetObject ?? _slaveContext.TargetObject; }
            // A value set here is hidden whenever the master supplies a non-null TargetObject; the
            // same holds for the other reference-typed properties below.
            set { _slaveContext.TargetObject = value; }
        }

        public object TargetProperty
        {
            get { return _masterContextProvider?.PresentationContext?.TargetProperty ?? _slaveContext.TargetProperty; }
            set { _slaveContext.TargetProperty = value; }
        }

        public IXamlNameResolver NameResolver
        {
            get { return _masterContextProvider?.PresentationContext?.NameResolver ?? _slaveContext.NameResolver; }
            set { _slaveContext.NameResolver = value; }
        }

        public IXamlNameProvider NameProvider
        {
            get { return _masterContextProvider?.PresentationContext?.NameProvider ?? _slaveContext.NameProvider; }
            set { _slaveContext.NameProvider = value; }
        }

        public IRootObjectProvider RootObjectProvider
        {
            get { return _masterContextProvider?.PresentationContext?.RootObjectProvider ?? _slaveContext.RootObjectProvider; }
            set { _slaveContext.RootObjectProvider = value; }
        }

        public NamedReference TargetElement
        {
            get { return _masterContextProvider?.PresentationContext?.TargetElement ?? _slaveContext.TargetElement; }
            set { _slaveContext.TargetElement = value; }
        }

        #region Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
        #endregion
    }
}
