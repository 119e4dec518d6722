/*
 * Exercises the suite's toolbox items without a designer: for each group of component types,
 * DropAll makes a new FormDesignSurface, drops each type through the item that its [ToolboxItem]
 * names, and prints what each drop returned, with Describe adding the wiring and NameOf reading
 * names from the components' sites.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.Forms.Connectivity.Browsing;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;

namespace ToolboxHost
{
    internal static class Program
    {
        /// <summary>
        /// Drops the suite's components on forms through their toolbox items and prints what the
        /// items created and how they wired it; then saves an item and reads it back.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Each call starts from a new empty form, and the types of one call are dropped in the
            // given order onto the same form; the second call drops a PointBinder with no extender
            // already on the form.
            DropAll("a BindingExtender, then a PointBinder", typeof(BindingExtender), typeof(PointBinder));
            DropAll("a PointBinder", typeof(PointBinder));
            DropAll("a DAConnectivity, then a UAConnectivity and a CompositeConnectivity", typeof(DAConnectivity), typeof(UAConnectivity), typeof(CompositeConnectivity));
            DropAll("the Forms components", typeof(UICommandTarget), typeof(PointBrowseDialog));

            // The same item is round-tripped through BinaryFormatter, so the printed item type and
            // TypeName of the two can be compared.
            ToolboxItem item = FormDesignSurface.GetToolboxItem(typeof(PointBrowseDialog));
            ToolboxItem readBack = FormDesignSurface.SaveAndLoad(item);
            Console.WriteLine($"Saved the {item.GetType().Name} of {item.TypeName}; read back: a {readBack.GetType().Name} of {readBack.TypeName}");
        }

        private static void DropAll(string title, params Type[] componentTypes)
        {
            Console.WriteLine($"An empty form; dropped {title}:");
            // The using disposes the design surface once the form's contents have been printed.
            using (var surface = new FormDesignSurface())
            {
                foreach (Type componentType in componentTypes)
                {
                    ToolboxItem item = FormDesignSurface.GetToolboxItem(componentType);
                    Console.WriteLine($"  {componentType.Name} through its {item.GetType().Name}, which depends on {string.Join(", ", item.DependentAssemblies.Select(name => name.Name))}");
                    // Drop returns whatever the item's CreateComponents produced, which may
                    // include components besides one of the dropped type.
                    foreach (IComponent component in surface.Drop(componentType))
                        Console.WriteLine($"    {Describe(component)}");
                }
                // Lists every component in the host's container, the root form included, and so
                // also shows what earlier drops added.
                Console.WriteLine($"  The form holds {string.Join(", ", surface.Host.Container.Components.Cast<IComponent>().Select(NameOf))}");
            }
            Console.WriteLine();
        }

        /// <summary>
        /// The component's name and type, and what it is wired to.
        /// </summary>
        private static string Describe(IComponent component)
        {
            string text = $"{NameOf(component)} ({component.GetType().Name})";
            // The checks are independent, so a component that matches more than one gets each part
            // appended in turn.
            if (component is BindingExtender extender)
                text += $": online on {NameOf(extender.OnlineEventSource.SourceComponent)}.{extender.OnlineEventSource.SourcePath}, offline on {NameOf(extender.OfflineEventSource.SourceComponent)}.{extender.OfflineEventSource.SourcePath}";
            if (component is AbstractBinder binder)
                text += $": binding extender {NameOf(binder.BindingExtender)}";
            if (component is PointBinder pointBinder)
                text += $", connectivity {NameOf(pointBinder.Connectivity)}";
            return text;
        }

        /// <summary>
        /// A null, a non-component or an unsited component prints as "(none)" instead of throwing.
        /// </summary>
        private static string NameOf(object component) => (component as IComponent)?.Site?.Name ?? "(none)";
    }
}
