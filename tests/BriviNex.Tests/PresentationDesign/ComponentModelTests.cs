/*
 * Exercises the design-time component model against a DesignerHost built on a ServiceContainer
 * with a NameCreationService, whose first component is a NamedReference root. The tests site
 * components and check naming, renaming and extender properties. They nest and close transactions.
 * They run PresentationAdjustmentUtilities.AdjustObject with different PropertyBehaviors masks,
 * which swap values for named references and clones. They also emit a pass-through constructor and
 * rename a NamedValue through its property descriptors. The static constructor registers the
 * Binder and Holder adjustments before any test of the class runs, so every AdjustObject call here
 * sees them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using Microsoft.Windows.Design.Model;
using Moq;
using Xunit;

namespace BriviNex.Tests.PresentationDesign
{
    /// <summary>
    /// The temporary designer host in which the WPF designer lets WinForms editors work on clones
    /// of a window's components, the adjustments of their references, and the named values that
    /// show them in a property grid.
    /// </summary>
    public class ComponentModelTests
    {
        /// <summary>
        /// The ProvideProperty attribute, paired with GetCaption and SetCaption, adds a Caption
        /// property to each object that CanExtend accepts, which is every object but the provider
        /// itself.
        /// </summary>
        [ProvideProperty("Caption", typeof(IComponent))]
        private class CaptionProvider : Component, IExtenderProvider
        {
            /// <summary>
            /// Captions are kept per provider, keyed by the extended object.
            /// </summary>
            private readonly Dictionary<object, string> _captions = new Dictionary<object, string>();
            public bool CanExtend(object extendee) => extendee != this;
            /// <summary>
            /// A component that was never given a caption reads as null instead of throwing.
            /// </summary>
            public string GetCaption(IComponent component) => _captions.TryGetValue(component, out string caption) ? caption : null;
            public void SetCaption(IComponent component, string caption) => _captions[component] = caption;
        }

        public interface ISource { }
        public class Source : Component, ISource { }
        /// <summary>
        /// Source is typed as the interface, so the reference type registered for ISource decides
        /// what a saved value becomes.
        /// </summary>
        public class Binder { public ISource Source { get; set; } }
        public class Holder { public Source Value { get; set; } }
        /// <summary>
        /// Labelled has a Name of its own, separate from any site name; NamedValue exposes it under
        /// the key "[Name]".
        /// </summary>
        public class Labelled : Component { public string Name { get; set; } = "own"; }

        /// <summary>
        /// Being both a NamedReference and an ISource lets this type be assigned to Binder.Source
        /// in place of the real value.
        /// </summary>
        public class SourceReference : NamedReference, ISource
        {
            public SourceReference(string name) : base(name) { }
            public SourceReference(string name, object reference) : base(name, reference) { }
        }

        /// <summary>
        /// Runs once before the first test of the class, so the registrations are made exactly once
        /// through the static PresentationAdjustment methods.
        /// </summary>
        static ComponentModelTests()
        {
            // With the reference behaviors, a save turns Source into a named reference, and a
            // WinForms edit turns a reference back into the component it names.
            PresentationAdjustment.AddProperty(typeof(Binder), new PropertyAdjustment("Source", PropertyBehaviors.ReferenceBehaviors));
            // Maps ISource to SourceReference, the type that the save-time adjustment creates for
            // Binder.Source.
            PresentationAdjustment.AddReferenceType(typeof(ISource), typeof(SourceReference), false);
            // Holder.Value is saved by name, and when a Holder is cloned the clone takes the
            // original's value.
            PresentationAdjustment.AddProperty(typeof(Holder), new PropertyAdjustment("Value", PropertyBehaviors.SaveName | PropertyBehaviors.CloneableFromOriginal));
        }

        /// <returns>A host whose root stands for the XAML root, as ComponentModelDesignInstances fills it.</returns>
        private static DesignerHost CreateHost()
        {
            var services = new ServiceContainer();
            var host = new DesignerHost(services);
            // The name creation service takes the host, so it is added only after the host exists.
            services.AddService(typeof(INameCreationService), new NameCreationService(host));
            // Added first, this becomes RootComponent, and the test expects its site name to be
            // "[Root]".
            host.Add(new NamedReference("[Root]", new object()), "[Root]");
            return host;
        }

        [Fact]
        public void Components_AreSitedUnderNewOrGivenNames_AndGetTheExtendersProperties()
        {
            DesignerHost host = CreateHost();
            Component first = new Component(), second = new Component();
            var provider = new CaptionProvider();
            // Components added without a name get generated names; the expected list shows a
            // running count, so first and second become component1 and component2.
            host.Add(first);
            host.Add(second);
            host.Add(provider, "captions");
            Assert.Equal("[Root]", host.RootComponent.Site.Name);
            Assert.Equal(new[] { "component1", "component2", "captions" }, new[] { first, second, provider }.Select(c => c.Site.Name));
            // A name already in use is refused both when adding a component and when renaming a
            // site.
            Assert.Throws<ArgumentException>(() => host.Add(new Component(), "captions"));
            Assert.Throws<ArgumentException>(() => first.Site.Name = "captions");
            var renames = new List<string>();
            // ComponentRename reports each rename with its old and new names, recorded here as
            // "old>new".
            host.ComponentRename += (sender, e) => renames.Add(e.OldName + ">" + e.NewName);
            first.Site.Name = "label";
            Assert.Equal(new[] { "component1>label" }, renames);

            // Once a caption is set, GetExtenderExtensions yields a single SetExtendedProperty
            // holding the provider, the property name and the value.
            provider.SetCaption(first, "Temperature");
            var extension = (SetExtendedProperty)ComponentModelDesignUtilities.GetExtenderExtensions(first, false).Single();
            Assert.Same(provider, extension.Provider);
            Assert.Equal(new object[] { "Caption", "Temperature" }, new[] { extension.PropertyName, extension.Value });
        }

        [Fact]
        public void Transactions_NestAndCloseInReverse_AndDestroyingAComponentUnsitesIt()
        {
            DesignerHost host = CreateHost();
            var doomed = new Component();
            host.Add(doomed, "doomed");
            var lastOnClose = new List<bool>();
            host.TransactionClosed += (sender, e) => lastOnClose.Add(e.LastTransaction);
            // Transactions nest: the description follows the innermost open one, and committing
            // inner brings back outer's description.
            DesignerTransaction outer = host.CreateTransaction("outer"), inner = host.CreateTransaction("inner");
            Assert.Equal("inner", host.TransactionDescription);
            // Three closed events are expected, so DestroyComponent closes a transaction of its
            // own under inner; only the outer commit reports LastTransaction as true.
            host.DestroyComponent(doomed);
            inner.Commit();
            Assert.Equal("outer", host.TransactionDescription);
            outer.Commit();
            Assert.False(host.InTransaction);
            Assert.Equal(new[] { false, false, true }, lastOnClose); // the destroy, inner, outer
            // After the destroy the component has no site, and its name is free again.
            Assert.Null(doomed.Site);
            Assert.False(host.ContainsName("doomed"));
        }

        [Fact]
        public void AValueIsSavedAsItsNamedReference_AndAReferenceEditsAsTheCloneThatItNames()
        {
            Source original = new Source(), clone = new Source();
            DesignerHost host = CreateHost();
            host.Add(clone, "source1");
            var names = new ContainerNamedReferenceProvider();
            names.AddContainer(host);
            // The resolver looks names up in the containers added to names, here only host, so
            // "source1" resolves to clone.
            var context = new PresentationContext { IsValid = true, NameResolver = new NamedReferenceResolver(names) };
            var binder = new Binder { Source = clone };
            // BeforeSaveMask replaces the live value with a SourceReference that carries its site
            // name.
            PresentationAdjustmentUtilities.AdjustObject(binder, PropertyBehaviors.BeforeSaveMask, context, null);
            Assert.Equal("source1", Assert.IsType<SourceReference>(binder.Source).Name);

            binder.Source = new SourceReference("source1"); // as read from XAML
            // The map pairs original with clone, and the reference named "source1" is expected to
            // come back as clone.
            var clones = new Dictionary<object, object> { { original, clone } };
            PresentationAdjustmentUtilities.AdjustObject(binder, PropertyBehaviors.BeforeEditInWinFormsMask, context, clones);
            Assert.Same(clone, binder.Source);
            // When the component is removed, the references to it are cleared.
            PresentationAdjustmentUtilities.AdjustObject(binder, PropertyBehaviors.ResetReference, null, new Dictionary<object, object> { { clone, null } });
            Assert.Null(binder.Source);
            // A value whose name does not resolve is edited as a reference of that name.
            var unresolved = new Source();
            // This host is not known to the resolver, and no context is passed, yet
            // EditAsValueInWinForms still wraps the value in a reference named by its site.
            CreateHost().Add(unresolved, "elsewhere");
            binder.Source = unresolved;
            PresentationAdjustmentUtilities.AdjustObject(binder, PropertyBehaviors.EditAsValueInWinForms, null, null);
            Assert.Equal("elsewhere", Assert.IsType<SourceReference>(binder.Source).Name);

            // A single value's model item is named after its site, and a clone takes its original's value.
            var holder = new Holder { Value = clone };
            // SetupProperty makes Name a stored property, so the value that SaveNames writes can
            // be read back.
            var valueItem = new Mock<ModelItem>();
            valueItem.SetupProperty(i => i.Name);
            var holderItem = new Mock<ModelItem>();
            // The recursive setup makes the holder item's "Value" property return valueItem.
            holderItem.Setup(i => i.Properties.Find("Value").Value).Returns(valueItem.Object);
            // Because Holder.Value has SaveName, SaveNames copies the value's site name,
            // "source1", onto the value's model item.
            AdjustmentDesignUtilities.SaveNames(holderItem.Object, holder);
            Assert.Equal("source1", valueItem.Object.Name);
            var holderClone = new Holder();
            // The map pairs holder with holderClone, and CloneableFromOriginal sets
            // holderClone.Value to the very same Source held by holder.
            PresentationAdjustmentUtilities.AdjustObject(holderClone, PropertyBehaviors.CloneableFromOriginal, null, new Dictionary<object, object> { { holder, holderClone } });
            Assert.Same(clone, holderClone.Value);
        }

        /// <summary>
        /// Arrays appear both as a constructor argument and as a named property, so the test covers
        /// both ways an attribute's arrays are copied.
        /// </summary>
        public class TagsAttribute : Attribute
        {
            public TagsAttribute(string[] tags) => Tags = tags;
            public string[] Tags { get; }
            public int[] Codes { get; set; }
        }

        public class Tagged
        {
            [Tags(new[] { "a", "b" }, Codes = new[] { 1, 2 })]
            public Tagged(string name) { }
        }

        [Fact]
        public void APassThroughConstructor_CarriesTheBaseConstructorsAttributes_WithTheirArrays()
        {
            // A run-only dynamic assembly holds a new public type derived from Tagged.
            TypeBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PassThrough"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("PassThrough").DefineType("PassThroughTagged", TypeAttributes.Public, typeof(Tagged));
            // The pass-through constructors mirror Tagged's; the test then reads TagsAttribute
            // from the built type's (string) constructor and expects both arrays intact, giving
            // "a", "b", 1, 2.
            builder.CreatePassThroughConstructors(typeof(Tagged));
            var tags = (TagsAttribute)builder.CreateType().GetConstructor(new[] { typeof(string) }).GetCustomAttributes(typeof(TagsAttribute), false).Single();
            Assert.Equal(new object[] { "a", "b", 1, 2 }, tags.Tags.Cast<object>().Concat(tags.Codes.Cast<object>()));
        }

        [Fact]
        public void ANamedValueIsRenamedThroughItsDescriptor_UnlessAHandlerVetoes_AndHidesTheValuesOwnName()
        {
            var value = new Labelled();
            using (var namedValue = new NamedValue("gauge1", value))
            {
                // "Name" is the named value's own name, shown as "(Name)", while "[Name]" is the
                // wrapped Labelled's Name under a bracketed key, so the two do not clash.
                PropertyDescriptorCollection properties = namedValue.GetProperties();
                PropertyDescriptor name = properties["Name"], ownName = properties["[Name]"];
                Assert.Equal("(Name)", name.DisplayName);
                // The handler cancels only a change to "taken": that rename leaves "gauge1", while
                // "gauge2" goes through.
                namedValue.PropertyValueChanging += (sender, e) => e.Cancel = (string)e.NewValue == "taken";
                // GetPropertyOwner supplies the object that each descriptor expects as its
                // component.
                name.SetValue(namedValue.GetPropertyOwner(name), "taken");
                Assert.Equal("gauge1", namedValue.Name);
                name.SetValue(namedValue.GetPropertyOwner(name), "gauge2");
                Assert.Equal("gauge2", namedValue.Name);
                // "[Name]" writes through to the wrapped value's own Name.
                ownName.SetValue(namedValue.GetPropertyOwner(ownName), "renamed");
                Assert.Equal("renamed", value.Name);
            }
        }
    }
}
