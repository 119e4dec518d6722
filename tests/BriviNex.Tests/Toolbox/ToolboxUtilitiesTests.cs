/*
 * Calls ToolboxUtilities directly on a plain Container, with no design surface. It checks that
 * FindComponent matches subclasses and that CreateComponent chooses a constructor by whether a
 * container is given. It also checks that the property helpers skip names the object lacks. Two
 * private component types supply an extender subclass and a type that can only be built with a
 * container.
 */
using System.ComponentModel;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Toolbox.Utilities;
using Xunit;

namespace BriviNex.Tests.Toolbox
{
    /// <summary>
    /// The rules by which the toolbox items find, create and configure the components they wire.
    /// </summary>
    public class ToolboxUtilitiesTests
    {
        /// <summary>
        /// A subclass, so the search below shows that matching accepts derived types and not only
        /// the exact one.
        /// </summary>
        private class DerivedExtender : BindingExtender
        {
            public DerivedExtender(IContainer container) : base(container)
            {
            }
        }

        /// <summary>
        /// Only a constructor that takes the container.
        /// </summary>
        private class ContainedOnly : Component
        {
            public ContainedOnly(IContainer container)
            {
                // Adding itself sites the component in the container, so FindComponent can see it.
                container.Add(this);
            }
        }

        [Fact]
        public void FindComponent_FindsASubclass_CreateComponentUsesTheCtorThatFitsTheContainer()
        {
            using (var container = new Container())
            {
                // An empty container yields null.
                Assert.Null(ToolboxUtilities.FindComponent(container, typeof(BindingExtender)));

                var derived = new DerivedExtender(container);
                Assert.Same(derived, ToolboxUtilities.FindComponent(container, typeof(BindingExtender)));
                // The container holds only the derived extender, so a search for PointBinder finds
                // nothing.
                Assert.Null(ToolboxUtilities.FindComponent(container, typeof(PointBinder)));

                // When a container is given, the created component is sited in that same
                // container.
                IComponent created = ToolboxUtilities.CreateComponent(container, typeof(PointBinder));
                Assert.Same(container, created.Site.Container);
                // Without a container, a type whose only constructor needs one cannot be built, so
                // null comes back. PointBinder is still built, but unsited.
                Assert.Null(ToolboxUtilities.CreateComponent(null, typeof(ContainedOnly)));
                Assert.Null(ToolboxUtilities.CreateComponent(null, typeof(PointBinder)).Site);
            }
        }

        [Fact]
        public void APropertyOrSetterTheObjectLacks_IsReadAsNullAndLeftUnset()
        {
            var binder = new PointBinder();
            var extender = new BindingExtender();

            // The test treats SourceMember as a property PointBinder lacks, so the set is skipped
            // and the read gives null instead of throwing.
            ToolboxUtilities.ConfigureProperty(binder, "SourceMember", "Shown");
            Assert.Null(ToolboxUtilities.ObtainProperty(binder, "SourceMember"));

            ToolboxUtilities.ConfigureProperty(binder, "BindingExtender", extender);
            Assert.Same(extender, ToolboxUtilities.ObtainProperty(binder, "BindingExtender"));

            var bag = new BindingBag(new IAbstractBinding[0]);
            // Sets the extender's BindingBag value for this binder; a missing extender property
            // name below is ignored without an exception.
            ToolboxUtilities.ConfigureExtenderProperty(binder, extender, "BindingBag", bag);
            Assert.Same(bag, extender.GetBindingBag(binder));
            Assert.Null(Record.Exception(() => ToolboxUtilities.ConfigureExtenderProperty(binder, extender, "Missing", bag)));
        }
    }
}
