using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace ToolboxHost
{
    /// <summary>
    /// The designer's part for the toolbox items: a design surface whose root is a form, on which
    /// components are dropped through the toolbox items that their types name.
    /// </summary>
    public class FormDesignSurface : IDisposable
    {
        [NotNull] private static readonly ITypeResolutionService TypeResolver = new SimpleNameTypeResolutionService();
        [NotNull] private readonly DesignSurface _surface;

        public FormDesignSurface()
        {
            var services = new ServiceContainer();
            services.AddService(typeof(ITypeResolutionService), TypeResolver);
            services.AddService(typeof(INameCreationService), new NameCreationService());
            _surface = new DesignSurface(services);
            _surface.BeginLoad(typeof(Form));
            Host = (IDesignerHost)_surface.GetService(typeof(IDesignerHost));
        }

        /// <summary>
        /// The host that the items create their components in; its root component is the form.
        /// </summary>
        [NotNull]
        public IDesignerHost Host { get; }

        /// <summary>
        /// The toolbox item that the component type's [ToolboxItem] names, made for that type.
        /// </summary>
        [NotNull]
        public static ToolboxItem GetToolboxItem([NotNull] Type componentType)
        {
            var attribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(componentType)[typeof(ToolboxItemAttribute)];
            Type itemType = TypeResolver.GetType(attribute.ToolboxItemTypeName, true);
            return (ToolboxItem)Activator.CreateInstance(itemType, componentType);
        }

        /// <summary>
        /// Drops a component of the type on the form through its toolbox item, and returns the
        /// components that the item created or wired.
        /// </summary>
        [NotNull]
        public IComponent[] Drop([NotNull] Type componentType)
        {
            // The default values are passed as a designer does: Mono's CreateComponents(host) does
            // not reach the items' CreateComponentsCore(host, values).
            return GetToolboxItem(componentType).CreateComponents(Host, new Hashtable());
        }

        /// <summary>
        /// Saves the item as the toolbox does (through its ISerializable), and reads it back.
        /// </summary>
        [NotNull]
        public static ToolboxItem SaveAndLoad([NotNull] ToolboxItem item)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, item);
                stream.Position = 0;
                return (ToolboxItem)formatter.Deserialize(stream);
            }
        }

        public void Dispose()
        {
            _surface.Dispose();
        }
    }
}
