/*
 * Creates a toolbox item's components and pairs the first one with a binding extender from the
 * designer's container. CreateComponentsCore lets the base class build the components and resolves
 * the extender type through the designer host. It reuses an extender already in the container, or
 * creates one and sets it up, then stores it in the component's BindingExtender property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using JetBrains.Annotations;
using BriviNex.BaseLib.Toolbox.Utilities;

namespace BriviNex.BaseLib.Toolbox
{
    /// <summary>
    /// A base for toolbox items of all types of components that have a binding extender.
    /// </summary>
    [Serializable]
    public class BinderBaseToolboxItem : CommonToolboxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="toolType">Type.</param>
        public BinderBaseToolboxItem([CanBeNull] Type toolType)
            : base(toolType)
        {
        }

        #region Serialization Support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information container.</param>
        /// <param name="context">Streaming Context.</param>
        protected BinderBaseToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Runs after the base constructor has already restored the item from info, so it only
            // checks the argument after the fact.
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
            // Without a host there is no container to search, so the base result is passed through
            // unchanged, null included.
            if (host == null || createdComponents == null || createdComponents.Length == 0)
                return createdComponents;

            IComponent component = createdComponents[0];
            if (component == null)
                return createdComponents;

            IComponent[] returnValue = createdComponents;

            // A null type leaves the base components returned as they are, with no extender added.
            var bindingExtenderType = GetType(host, new AssemblyName("BriviNex.BaseLib"), "BriviNex.BaseLib.LiveBinding.BindingExtender", true);
            if (bindingExtenderType != null)
            {
                IComponent bindingExtender = ToolboxUtilities.FindComponent(host.Container, bindingExtenderType);
                if (bindingExtender == null)
                {
                    bindingExtender = ToolboxUtilities.CreateComponent(host.Container, bindingExtenderType);
                    // Only a newly created extender gets its online and offline event sources set
                    // up; one found in the container keeps its configuration. CreateComponent can
                    // return null when the type has no constructor taking an IContainer, which
                    // skips the block below.
                    BindingExtenderToolboxItem.SetupBindingExtender(bindingExtender, host);
                }
                if (bindingExtender != null)
                {
                    // The result is replaced, not appended: only the first created component is
                    // returned, plus the extender, for example [button, extender], even when the
                    // extender already sat in the container.
                    returnValue = new[] { component, bindingExtender };

                    // Configure if not already configured (e.g. by deserialization)
                    if (ToolboxUtilities.ObtainProperty(component, "BindingExtender") == null)
                    {
                        ToolboxUtilities.ConfigureProperty(component, "BindingExtender", bindingExtender);
                    }
                }
            }

            return returnValue;
        }

    }
}
