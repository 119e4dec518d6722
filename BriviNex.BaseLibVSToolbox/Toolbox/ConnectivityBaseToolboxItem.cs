/*
 * Creates a connectivity component and attaches a point binder and a binding extender to it in the
 * designer's container. After the base creates the components, the first one becomes the point
 * binder's Connectivity. The extender is looked for or made only when that point binder was just
 * wired, and it becomes the binder's BindingExtender. Each helper found or created is appended to
 * the returned array, so the designer receives it along with the new component.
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
using BriviNex.BaseLib;
using BriviNex.BaseLib.Toolbox.Utilities;

namespace BriviNex.BaseLib.Toolbox
{
    /// <summary>
    /// A base for all connectivity toolbox items.
    /// </summary>
    [Serializable]
    public class ConnectivityBaseToolboxItem : CommonToolboxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="toolType">Type.</param>
        public ConnectivityBaseToolboxItem([CanBeNull] Type toolType)
            : base(toolType)
        {
        }

        #region Serialization Support

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization information container.</param>
        /// <param name="context">Streaming Context.</param>
        protected ConnectivityBaseToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Trace.Assert(info != null);
        }

        #endregion
        /// <summary>
        /// Creates components.
        /// </summary>
        /// <param name="host">A host in which components are created.</param>
        /// <param name="defaultValues">Default values.</param>
        /// <returns>Array of components.</returns>
        /// <seealso href="https://msdn.microsoft.com/en-us/library/ms228806.aspx">Toolbox Items</seealso>
        [SecuritySafeCritical]
        protected override IComponent[] CreateComponentsCore(
            [CanBeNull] IDesignerHost host, [CanBeNull] System.Collections.IDictionary defaultValues)
        {
            IComponent[] createdComponents = base.CreateComponentsCore(host, defaultValues);
            // Without a host there is no container, so the base result, null included, is returned
            // unchanged.
            if (host == null || createdComponents == null || createdComponents.Length == 0)
                return createdComponents;

            IComponent component = createdComponents[0];
            if (component == null)
                return createdComponents;

            IComponent[] returnValue = createdComponents;

            // PointBinder

            // Create if not present
            Type pointBinderType = GetType(host, new AssemblyName("BriviNex.BaseLib"), "BriviNex.BaseLib.LiveBinding.PointBinder", true);
            if (pointBinderType != null)
            {
                IComponent pointBinder = ToolboxUtilities.FindComponent(host.Container, pointBinderType);
                if (pointBinder == null)
                {
                    // Reached only when no point binder, or subclass of it, is in the container;
                    // CreateComponent returns null if the type lacks a constructor taking an
                    // IContainer.
                    pointBinder = ToolboxUtilities.CreateComponent(host.Container, pointBinderType);
                }
                if (pointBinder != null)
                {
                    // Appended even if it already existed, so the result keeps every base
                    // component and an existing binder is still returned.
                    returnValue = ToolboxUtilities.AppendComponent(returnValue, pointBinder);

                    // Configure if not already configured (e.g. by deserialization)
                    if (ToolboxUtilities.ObtainProperty(pointBinder, "Connectivity") == null)
                    {
                        ToolboxUtilities.ConfigureProperty(pointBinder, "Connectivity", component);
                    }
                    else
                    {
                        // A binder already bound to a connectivity keeps its setup, and clearing
                        // the reference skips the whole binding extender step below. For example,
                        // a second drop onto a form with a wired binder returns [component,
                        // pointBinder], while the first returns [component, pointBinder,
                        // bindingExtender].
                        pointBinder = null;
                    }
                }

                if (pointBinder != null)
                {
                    // Create if not present
                    var bindingExtenderType = GetType(host, new AssemblyName("BriviNex.BaseLib"), "BriviNex.BaseLib.LiveBinding.BindingExtender", true);
                    if (bindingExtenderType != null)
                    {
                        IComponent bindingExtender = ToolboxUtilities.FindComponent(host.Container, bindingExtenderType);
                        if (bindingExtender == null)
                        {
                            bindingExtender = ToolboxUtilities.CreateComponent(host.Container, bindingExtenderType);
                            // Event sources are configured only on a newly created extender; one
                            // found in the container is used as is.
                            BindingExtenderToolboxItem.SetupBindingExtender(bindingExtender, host);
                        }
                        if (bindingExtender != null)
                        {
                            returnValue = ToolboxUtilities.AppendComponent(returnValue, bindingExtender);

                            // Configure if not already configured (e.g. by deserialization)
                            if (ToolboxUtilities.ObtainProperty(pointBinder, "BindingExtender") == null)
                            {
                                // ConfigureProperty does nothing if the binder type has no public
                                // property of this name.
                                ToolboxUtilities.ConfigureProperty(pointBinder, "BindingExtender", bindingExtender);
                            }
                        }
                    }

                }  // if (pointBinder != null)

            }  // if (pointBinderType != null)

            // Holds at least the base components, with any helpers after them in
            // binder-then-extender order.
            return returnValue;
        }

    }
}
