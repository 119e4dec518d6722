// Stand-in for the features of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.Features, which no registry serves): the providers that an attribute
// table gives to types, e.g. context menus and default initializers.
using System;

namespace Microsoft.Windows.Design.Features
{
    /// <summary>
    /// Gives a type a feature of the designer; the designer creates one per use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
            FeatureProviderType = featureProviderType;
        }

        public Type FeatureProviderType { get; }

        // Several features may be given to one type.
        public override object TypeId => this;
    }

    /// <summary>
    /// A feature of the designer, e.g. a context menu.
    /// </summary>
    public abstract class FeatureProvider
    {
    }
}
