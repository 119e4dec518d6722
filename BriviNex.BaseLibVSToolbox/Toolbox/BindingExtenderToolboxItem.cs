using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using JetBrains.Annotations;
using BriviNex.BaseLib.Toolbox.Utilities;

namespace BriviNex.BaseLib.Toolbox
{
    /// <summary>
    /// A toolbox item for the Binding Extender.
    /// </summary>
    [Serializable]
    public class BindingExtenderToolboxItem : CommonToolboxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="toolType">Type.</param>
        public BindingExtenderToolboxItem([CanBeNull] Type toolType)
            : base(toolType)
        {
        }

        #region Event Source Configuration

        /// <summary>
        /// Sets up the Binding Extender component.
        /// </summary>
        /// <param name="bindingExtenderComponent">A component that should be the binding extender
        /// and be set up.</param>
        /// <param name="host">The designer host.</param>
        public static void SetupBindingExtender([CanBeNull] IComponent bindingExtenderComponent, [CanBeNull] IDesignerHost host)
        {
            // Without a host there is no root component to take events from, so the extender is
            // left unconfigured.
            if (host == null)
                return;

            IComponent rootComponent = host.RootComponent;
            if (rootComponent != null)
            {
                // Obtain the type of the proxied windows object
                Type proxiedObjectType = ToolboxUtilities.ObtainProperty(rootComponent, "ProxiedObjectType") as Type;
                // The type is chosen in this order: the root's ProxiedObjectType property, then
                // the runtime type of its ProxiedObject, then the root component's own type.
                if (proxiedObjectType == null)
                {
                    proxiedObjectType = ToolboxUtilities.ObtainProperty(rootComponent, "ProxiedObject")?.GetType() ?? rootComponent.GetType();
                }

                // For WPF, we need the component to be loaded
                string proxiedObjectTypeFullName = proxiedObjectType.FullName;
                // These defaults are Windows Forms events. For example, a Form root goes online on
                // Shown and offline on FormClosing.
                string onlineEventMember = "Shown";
                string offlineEventMember = "FormClosing";
                // This is an exact full-name comparison, so a class derived from Window keeps the
                // Windows Forms event names.
                if (string.Equals(proxiedObjectTypeFullName, "System.Windows.Window"))
                {
                    onlineEventMember = "Loaded";
                    offlineEventMember = "Closed";
                }
                else if (string.Equals(proxiedObjectTypeFullName, "System.Windows.Controls.UserControl") || string.Equals(proxiedObjectTypeFullName, "System.Windows.Controls.Page"))
                {
                    // UserControl and Page go offline on Unloaded rather than Closed.
                    onlineEventMember = "Loaded";
                    offlineEventMember = "Unloaded";
                }


                // Configure online event source
                SetupEventSource(bindingExtenderComponent, "OnlineEventSource", rootComponent, onlineEventMember);

                // Configure offline event source
                SetupEventSource(bindingExtenderComponent, "OfflineEventSource", rootComponent, offlineEventMember);
            }
        }

        /// <summary>
        /// Configures the specified event source.
        /// </summary>
        private static void ConfigureEventSource([CanBeNull] object eventSource, [CanBeNull] IComponent sourceComponent, [NotNull] string sourceMember)
        {
            // Configure if not already configured (e.g. by deserialization)
            if (ToolboxUtilities.ObtainProperty(eventSource, "SourceComponent") == null)
            {
                // SourceComponent and SourcePath are written together, and only while
                // SourceComponent is unset. A SourcePath that was set on its own is overwritten.
                ToolboxUtilities.ConfigureProperty(eventSource, "SourceComponent", sourceComponent);
                ToolboxUtilities.ConfigureProperty(eventSource, "SourcePath", sourceMember);
            }
        }

        /// <summary>
        /// This reads the event-source object from the named property of comp and configures it in
        /// place. A missing property is ignored. Both sources point at the root component, even
        /// when the event names come from the proxied type.
        /// </summary>
        private static void SetupEventSource([CanBeNull] IComponent comp, [CanBeNull] string eventSource, [CanBeNull] IComponent sourceComponent, [NotNull] string sourceMember)
        {
            if (comp == null)
                return;
            if (eventSource == null)
                return;

            PropertyInfo propertyInfo = comp.GetType().GetProperty(eventSource);
            if (propertyInfo != null)
            {
                // The property itself is never reassigned, so it must already hold an object. A
                // null value leaves everything unchanged.
                ConfigureEventSource(propertyInfo.GetValue(comp, null), sourceComponent, sourceMember);
            }
        }

        #endregion

        #region Serialization Support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information container.</param>
        /// <param name="context">Streaming Context.</param>
        protected BindingExtenderToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already restored the item's state from info.
            Trace.Assert(info != null);
        }

        #endregion

        /// <summary>
        /// Creates components.
        /// </summary>
        /// <param name="host">A host in which components are created.</param>
        /// <param name="defaultValues">Default values.</param>
        /// <returns>Array of components.</returns>
        [SecuritySafeCritical]
        protected override IComponent[] CreateComponentsCore(
            [CanBeNull] IDesignerHost host, [CanBeNull] System.Collections.IDictionary defaultValues)
        {
            IComponent[] createdComponents = base.CreateComponentsCore(host, defaultValues);
            // An empty creation result returns null, not the empty array.
            if (createdComponents == null || createdComponents.Length == 0)
                return null;

            // Only the first created component is set up as the binding extender.
            SetupBindingExtender(createdComponents[0], host);

            return createdComponents;
        }
    }
}
