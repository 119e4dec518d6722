/*
 * Checks the design-time side of the live-binding objects. It covers the attribute tables found
 * through ProvideMetadataAttribute, and the special adjustments in
 * PresentationAdjustment.SpecialAdjustments that take values off an object before a save and put
 * them back after it. It also covers named references resolved through a PresentationContext, the
 * component-bag collection editor and TestingManager's registry. Host builds a DesignerHost from
 * name and component pairs, and Item builds a mocked ModelItem whose property setters record into
 * a dictionary, so a test can see what an after-save step writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Data;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Forms.Browsing.Parts;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.LiveBinding;
using BriviNex.BaseLib.Presentation.Design.LiveBinding.Toolbox;
using BriviNex.BaseLib.Presentation.Design.Testing;
using BriviNex.BaseLib.Presentation.LiveBinding;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using Moq;
using Xunit;

namespace BriviNex.Tests.PresentationDesign
{
    /// <summary>
    /// What the WPF designer does with the live-binding objects: the attribute tables that it
    /// reads, the adjustments that save and clone the objects, the named references, and the
    /// registry of the serialization tests. WPF does not run under Mono, so the tables whose code
    /// names WPF types are left out.
    /// </summary>
    public class LiveBindingDesignTests
    {
        /// <summary>
        /// A static constructor, so the live-binding Metadata is created before any test of this
        /// class, whichever test runs first.
        /// </summary>
        static LiveBindingDesignTests()
        {
            // As the root table does, once: its registrations are not repeatable.
            new BriviNex.BaseLib.Presentation.Design.LiveBinding.Metadata();
        }

        /// <summary>
        /// Reads the assembly's single ProvideMetadataAttribute and creates its provider with a
        /// possibly non-public constructor. It returns the table's raw pairs, whose keys the tests
        /// compare as a full type name, a dot, and a member name.
        /// </summary>
        private static List<KeyValuePair<string, Attribute>> TableOf(Assembly assembly)
        {
            // As the designer finds the tables.
            Type type = assembly.GetCustomAttributes<ProvideMetadataAttribute>().Single().MetadataProviderType;
            return ((IProvideAttributeTable)Activator.CreateInstance(type, true)).AttributeTable.Attributes;
        }

        [Fact]
        public void TheEasyOpcTable_GivesTheTimesTheXamlConverter_AndRegistersItsAssemblyForTesting()
        {
            // Building a table makes WinForms controls, as on the designer's UI thread.
            List<KeyValuePair<string, Attribute>> table = null;
            // The design assembly is loaded by name, and the table is built on the UI thread.
            UIThread.Run(() => table = TableOf(Assembly.Load("BriviNex.EasyOpcClassic.Design")));
            // Keeps the keys whose attribute is a TypeConverterAttribute naming
            // WpfDateTimeConverter by assembly-qualified name; the null-conditional skips every
            // other kind of attribute.
            string[] converted = table.Where(pair => (pair.Value as TypeConverterAttribute)?.ConverterTypeName == typeof(WpfDateTimeConverter).AssemblyQualifiedName)
                .Select(pair => pair.Key).ToArray();
            // Order matters: first the four time properties of AEEventData, then the two
            // timestamps of DAVtq.
            Assert.Equal(new[] { "Time", "TimeLocal", "ActiveTime", "ActiveTimeLocal" }.Select(name => typeof(AEEventData).FullName + "." + name)
                .Concat(new[] { "Timestamp", "TimestampLocal" }.Select(name => typeof(DAVtq).FullName + "." + name)), converted);
            // Each named member exists (the builder does not check the names).
            Assert.All(converted, key => Assert.NotNull(Type.GetType(key.Substring(0, key.LastIndexOf('.')) + ", BriviNex.EasyOpcClassic")
                .GetProperty(key.Substring(key.LastIndexOf('.') + 1))));
            // Building the table also registers the runtime assembly with TestingManager.
            Assert.Contains(typeof(DAConnectivity).Assembly, TestingManager.Instance.AssembliesForTesting);
        }

        [Fact]
        public void TheBaseLibTable_GivesContentPropertiesTheirDefaults()
        {
            List<KeyValuePair<string, Attribute>> table = null;
            // The base library's table is built through MetadataManager from an assembly name, not
            // through a provider attribute.
            UIThread.Run(() => table = MetadataManager.CreateAttributeTableFor(new[] { typeof(IConnectivity).Assembly.GetName() }).Attributes);
            Assert.Contains(table, pair => pair.Key == typeof(BindingExtender).FullName + ".OnlineEventSource" && pair.Value is DefaultValueAttribute);
        }

        /// <returns>A designer host, with the root that stands for the XAML root.</returns>
        private static DesignerHost Host(params KeyValuePair<string, IComponent>[] components)
        {
            // After the root, the components are added in order under their given names, so the
            // root is always the first component.
            var host = new DesignerHost(new ServiceContainer());
            host.Add(new NamedReference("[Root]", new object()), "[Root]");
            foreach (KeyValuePair<string, IComponent> pair in components)
                host.Add(pair.Value, pair.Key);
            return host;
        }

        private static KeyValuePair<string, IComponent> Named(string name, IComponent component) => new KeyValuePair<string, IComponent>(name, component);

        /// <summary>
        /// The mocked collection returns a fresh property mock for any name. Its SetValue stores
        /// the value under that name in saved and returns null; the item's other members keep Moq's
        /// defaults.
        /// </summary>
        private static ModelItem Item(Dictionary<string, object> saved)
        {
            var properties = new Mock<ModelPropertyCollection>();
            properties.Setup(p => p.Find(It.IsAny<string>())).Returns((string name) =>
            {
                var property = new Mock<ModelProperty>();
                property.Setup(p => p.SetValue(It.IsAny<object>())).Callback((object value) => saved[name] = value).Returns((ModelItem)null);
                return property.Object;
            });
            var item = new Mock<ModelItem>();
            item.Setup(i => i.Properties).Returns(properties.Object);
            return item.Object;
        }

        [Fact]
        public void Saving_WritesReferencesByName_AndPutsTheObjectsBackAfterwards()
        {
            var connectivity = new DAConnectivity();
            var extender = new BindingExtender();
            var element = new Component();
            // Siting the objects gives them names; with no context passed, BeforeSaveMask still
            // writes Connectivity as a reference by its site name.
            Host(Named("daConnectivity1", connectivity), Named("bindingExtender1", extender), Named("textBox1", element));
            var binder = new PointBinder { Connectivity = connectivity, BindingExtender = extender };
            PresentationAdjustmentUtilities.AdjustObject(binder, PropertyBehaviors.BeforeSaveMask, null, null);
            Assert.Equal("daConnectivity1", Assert.IsType<ConnectivityNamedReference>(binder.Connectivity).Name);

            var saved = new Dictionary<string, object>();
            // The adjustment is found under AbstractBinder and applied to a PointBinder.
            var special = (IBeforeSaveAdjustment)PresentationAdjustment.SpecialAdjustments[typeof(AbstractBinder)];
            // BeforeSave clears BindingExtender, so it is not written inline, and returns the step
            // that restores it.
            IAfterSaveAdjustment after = special.BeforeSave(binder);
            Assert.Null(binder.BindingExtender); // not written inline
            // AfterSave writes the extender's site name into the item's "BindingExtender"
            // property, and puts the object back on the binder.
            after.AfterSave(Item(saved), binder, null);
            Assert.Same(extender, binder.BindingExtender);
            Assert.Equal("bindingExtender1", saved["BindingExtender"]);

            // A binding bag of an element is saved as its own setting, naming no extendee.
            var setting = new SetExtendedProperty(extender, element, "BindingBag", new BindingBag(new IAbstractBinding[] { new PointBinding() }));
            // The extender setting of an element's BindingBag becomes a SetBindingBag that keeps
            // the provider and its one binding but has a null extendee.
            var bag = Assert.IsType<SetBindingBag>(AdjustmentDesignUtilities.AdjustExtensionBeforeSave(setting, false));
            Assert.Equal(new object[] { extender, null, 1 }, new object[] { bag.Provider, bag.Extendee, bag.Bindings.Count });
            // Binders that are being cloned are taken off the extender before the clone.
            ((IBeforeClonesAdjustment)PresentationAdjustment.SpecialAdjustments[typeof(BindingExtender)])
                .BeforeClonesAdjustment(extender, new Dictionary<object, object> { { binder, new PointBinder() } });
            Assert.Empty(extender.BindingProviders);
            Assert.Same(extender, binder.BindingExtender);

            // A component's binding bag, saved among the root bag's settings, replaces its own alone.
            ModelItem[] entries = new[] { "label1", "label2" }.Select(extendee =>
            {
                var entry = new Mock<ModelItem>();
                entry.Setup(i => i.GetCurrentValue()).Returns(new SetBindingBag { Provider = new NamedReference("bindingExtender1"), Extendee = new NamedReference(extendee) });
                return entry.Object;
            }).ToArray();
            var settings = new Mock<ModelItemCollection>();
            // The enumerator is made on each call, so the collection can be enumerated more than
            // once.
            settings.Setup(c => c.GetEnumerator()).Returns(() => ((IEnumerable<ModelItem>)entries).GetEnumerator());
            var extensions = new Mock<ModelProperty>();
            extensions.Setup(p => p.Collection).Returns(settings.Object);
            // Collection and the value's current value are the same mocked collection, so either
            // path reaches the entries.
            extensions.Setup(p => p.Value.GetCurrentValue()).Returns(settings.Object);
            // Saving label2's bag removes only label2's old entry, keeps label1's, and adds a new
            // SetBindingBag.
            LiveBindingDesignUtilities.SaveSetComponentBindingBag(extensions.Object, "label2", "bindingExtender1", new IAbstractBinding[] { new PointBinding() }, null);
            settings.Verify(c => c.Remove(entries[1]));
            settings.Verify(c => c.Remove(entries[0]), Times.Never);
            settings.Verify(c => c.Add(It.IsAny<SetBindingBag>()));
        }

        [Fact]
        public void TheNamedGroupsOfABindingBag_AreTakenOffForTheSave_AndPutBackAsNamedReferences()
        {
            // Only the first binding has a group, and BeforeSave of the SetBindingBag takes it
            // off.
            var group = new BindingGroupNamedReference("readGroup");
            PointBinding named = new PointBinding { BindingGroup = group }, plain = new PointBinding();
            var setBindingBag = new SetBindingBag();
            setBindingBag.Bindings.Add(named);
            setBindingBag.Bindings.Add(plain);
            var special = (IBeforeSaveAdjustment)PresentationAdjustment.SpecialAdjustments[typeof(SetBindingBag)];
            IAfterSaveAdjustment after = special.BeforeSave(setBindingBag);
            Assert.Null(named.BindingGroup);

            var written = new Dictionary<string, object>();
            // Each item comes from Item and gets GetCurrentValue added through Mock.Get, so it
            // reports its binding and also records writes into written.
            var items = new[] { named, plain }.Select(binding =>
            {
                var item = Mock.Get(Item(written));
                item.Setup(i => i.GetCurrentValue()).Returns(binding);
                return item.Object;
            }).ToArray();
            var collection = new Mock<ModelItemCollection>();
            collection.Setup(c => c.Count).Returns(2);
            // Count and the indexer expose the two items in order.
            collection.Setup(c => c[It.IsAny<int>()]).Returns((int i) => items[i]);
            var value = new Mock<ModelProperty>();
            value.Setup(p => p.Collection).Returns(collection.Object);
            var bagItem = new Mock<ModelItem>();
            bagItem.Setup(i => i.Properties.Find("Value")).Returns(value.Object);
            // AfterSave reaches the bag's "Value" collection, puts the group back on named, and
            // writes a NamedReference with the group's name; plain has no group and gets none.
            after.AfterSave(bagItem.Object, setBindingBag, null);
            Assert.Same(group, named.BindingGroup);
            Assert.Null(plain.BindingGroup);
            Assert.Equal("readGroup", Assert.IsType<NamedReference>(written["BindingGroup"]).Name);
        }

        /// <summary>
        /// Doubles on Convert and halves on ConvertBack, for int values only; it is sited as
        /// "doubler" so references can resolve to it.
        /// </summary>
        private class Doubler : Component, IDataConverter
        {
            public object Convert(object value, object parameter, CultureInfo culture) => (int)value * 2;
            public object ConvertBack(object value, object parameter, CultureInfo culture) => (int)value / 2;
        }

        [Fact]
        public void NamedReferences_ResolveThroughTheirContext_ToTheLiveObjects()
        {
            var converter = new Doubler();
            DesignerHost host = Host(Named("doubler", converter));
            var names = new ContainerNamedReferenceProvider();
            names.AddContainer(host);
            var context = new PresentationContext { IsValid = true, NameResolver = new NamedReferenceResolver(names) };
            var reference = new DataConverterNamedReference("doubler");
            // Without a presentation context the reference does not resolve, and Convert gives
            // null.
            Assert.Null(reference.Convert(4, null, CultureInfo.InvariantCulture));
            WpfSiteUtilities.SetPresentationContext(reference, context);
            // With the context, 4 reaches the Doubler and comes back as 8.
            Assert.Equal(8, reference.Convert(4, null, CultureInfo.InvariantCulture));
            // The clone still resolves, so ConvertBack of 4 gives 2.
            Assert.Equal(2, ((IDataConverter)reference.Clone()).ConvertBack(4, null, CultureInfo.InvariantCulture));
            // A connectivity reference to the Doubler offers no IDataConverter service, although
            // the object implements it.
            Assert.Null(new ConnectivityNamedReference("doubler", converter).GetService(typeof(IDataConverter)));

            // A group is referred to by name; its name survives serialization.
            var group = new BindingGroupNamedReference("readGroup", new PointBindingGroup());
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, group);
                stream.Position = 0;
                Assert.Equal(group, formatter.Deserialize(stream));
            }
            // The clone carries a PointBindingGroup as its proxied object; only the type is
            // checked.
            Assert.IsType<PointBindingGroup>(((BindingGroupNamedReference)group.Clone()).ProxiedObject);
            // One that has left its site clones without a name.
            group.Site = null;
            Assert.Equal("", ((BindingGroupNamedReference)group.Clone()).Name);
        }

        [Fact]
        public void TheComponentBagsEditor_OffersSelectFromToolbox_WhoseNewItemOpensTheToolboxBrowser()
        {
            // As Edit Live Component Bag hands the property's attributes to the collection editor.
            var components = new AttributedPropertyDescriptor(TypeDescriptor.GetProperties(typeof(ComponentBag))[nameof(ComponentBag.Components)],
                new Attribute[] { new NewItemTypesAttribute(typeof(SelectComponentBagItemFromToolbox)) });
            // The context holds the wrapped descriptor and, as its last argument, a host with only
            // the root.
            var context = new EditorTypeDescriptorContext(components, null, null, Host());
            string offered = null;
            System.Windows.Forms.Form editorForm = null, shown = null;
            UIThread.Run(() => ModalBoxes.Run(
                () => new NewItemTypesCollectionEditor(typeof(Collection<IComponent>)).EditValue(context, new EditorServiceProvider(new WindowsFormsEditorService()), new IComponent[0]),
                form =>
                {
                    // The callback sees each modal form. The first is the collection editor: its
                    // combo box text is recorded and Add is clicked. A different form is the one
                    // that Add opened, and it is recorded and closed. The editor seen again after
                    // that is closed, which ends EditValue.
                    if (editorForm == null)
                    {
                        editorForm = form;
                        offered = form.Controls.OfType<System.Windows.Forms.ComboBox>().Single().Text;
                        // Clicked after the tick, so that the box that Add shows is handled too.
                        form.BeginInvoke((Action)form.Controls.OfType<System.Windows.Forms.Button>().Single(button => button.Text == "Add").PerformClick);
                    }
                    else if (form != editorForm)
                    {
                        shown = form;
                        form.Close();
                    }
                    else if (shown != null)
                        form.Close();
                }));
            Assert.Equal(nameof(SelectComponentBagItemFromToolbox), offered);
            // The toolbox browser that the new item's type description provider opens.
            Assert.IsType<BrowseNodesForm>(shown);
        }

        [Fact]
        public void TheTestingRegistry_KeepsEachAssemblyOnce_AndAPointBindingGetsItsGroupBackAfterTheRoundTrip()
        {
            // Among the metadata providers of TestingManager's assembly, picks the one in
            // TestingManager's namespace and runs its static constructor, which the later
            // assertion expects to register ComponentBag's assembly.
            Type testing = typeof(TestingManager).Assembly.GetCustomAttributes<ProvideMetadataAttribute>()
                .Select(attribute => attribute.MetadataProviderType).Single(type => type.Namespace == typeof(TestingManager).Namespace);
            RuntimeHelpers.RunClassConstructor(testing.TypeHandle);
            // After this registration the assembly is listed exactly once.
            TestingManager.RegisterAssembly(typeof(IConnectivity).Assembly);
            Assert.Single(TestingManager.Instance.AssembliesForTesting, typeof(IConnectivity).Assembly);
            Assert.Contains(typeof(ComponentBag).Assembly, TestingManager.Instance.AssembliesForTesting);

            var group = new PointBindingGroup();
            var binding = new PointBinding { BindingGroup = group };
            // For a binding with a group, the object to save is the binding itself with its group
            // detached, and the returned step puts the group back on the object read.
            IAfterReadTestingAdjustment after = TestingManager.GetAfterReadTestingAdjustment(binding, out object toSave);
            Assert.Same(binding, toSave);
            // Detached for the save, and put back on the object read.
            Assert.Null(binding.BindingGroup);
            var read = new PointBinding();
            Assert.Same(read, after.AdjustAfterRead(read));
            Assert.Same(group, read.BindingGroup);
            // A group needs no adjustment: the call returns null, and toSave is the group itself.
            Assert.Null(TestingManager.GetAfterReadTestingAdjustment(group, out toSave));
            Assert.Same(group, toSave);
        }

        [Fact]
        public void AReferenceProperty_OffersTheNamedObjectsOfItsType_AsNamedReferences()
        {
            DesignerHost host = Host(Named("doubler", new Doubler()), Named("daConnectivity1", new DAConnectivity()));
            var names = new ContainerNamedReferenceProvider();
            names.AddContainer(host);
            // The context's presentation context gets a resolver over host.
            var context = new PresentationTypeDescriptorContext(null, null, true, true);
            context.PresentationContext.NameResolver = new NamedReferenceResolver(names);
            var converter = new BriviNex.BaseLib.ComponentModel.Referencing.Internal.AutoExtensibleComponentReferenceConverter<IDataConverter>();
            // Null entries among the standard values are filtered out; of the two sited objects
            // only the Doubler is an IDataConverter, so a single reference named "doubler" is
            // left.
            object[] values = converter.GetStandardValues(context).Cast<object>().Where(value => value != null).ToArray();
            Assert.Equal("doubler", Assert.IsType<NamedReference>(Assert.Single(values)).Name);
            // Converting the reference to a string gives its name.
            Assert.Equal("doubler", converter.ConvertTo(context, CultureInfo.InvariantCulture, values[0], typeof(string)));
        }
    }
}
