/*
 * Checks which components a toolbox drop puts on a hosted form and how it wires them. A
 * BindingExtender's online and offline event sources point at the root form's Shown and
 * FormClosing events. A PointBinder reuses an extender already on the form or brings a new one,
 * and a connectivity drop brings a binder only when none is there. The tests also check the
 * assembly names each toolbox item lists, and that a forms item keeps its type through save and
 * load. Each test runs its surfaces inside UIThread.Run and disposes them there.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Toolbox;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;
using ToolboxHost;
using Xunit;

namespace BriviNex.Tests.Toolbox
{
    /// <summary>
    /// Components dropped on a form through the toolbox items that their types name, as the
    /// ToolboxHost example drops them.
    /// </summary>
    public class ToolboxItemTests
    {
        /// <summary>
        /// Keeps only each AssemblyName's simple name, so the asserts compare plain strings without
        /// version or culture.
        /// </summary>
        private static string[] DependentAssemblies(ToolboxItem item) => item.DependentAssemblies.Select(name => name.Name).ToArray();

        [Fact]
        public void BindingExtender_GoesOnlineOnTheFormsShownAndOfflineOnItsFormClosing()
        {
            UIThread.Run(() =>
            {
                using (var surface = new FormDesignSurface())
                {
                    IComponent[] created = surface.Drop(typeof(BindingExtender));

                    var extender = (BindingExtender)Assert.Single(created);
                    // The root component is the form that the surface hosts, so both event sources
                    // must point at that same form.
                    Assert.Same(surface.Host.RootComponent, extender.OnlineEventSource.SourceComponent);
                    Assert.Equal("Shown", extender.OnlineEventSource.SourcePath);
                    Assert.Same(surface.Host.RootComponent, extender.OfflineEventSource.SourceComponent);
                    Assert.Equal("FormClosing", extender.OfflineEventSource.SourcePath);
                    // Contains only requires BaseLib to be among the listed names, whatever else
                    // the item lists.
                    Assert.Contains("BriviNex.BaseLib", DependentAssemblies(FormDesignSurface.GetToolboxItem(typeof(BindingExtender))));
                }
            });
        }

        [Fact]
        public void PointBinder_GetsTheBindingExtenderThereOrANewOneWiredToTheForm()
        {
            UIThread.Run(() =>
            {
                using (var withExtender = new FormDesignSurface())
                using (var empty = new FormDesignSurface())
                {
                    // The first drop supplies the extender that the PointBinder drop below is
                    // expected to find and reuse.
                    var existing = (BindingExtender)withExtender.Drop(typeof(BindingExtender))[0];
                    IComponent[] created = withExtender.Drop(typeof(PointBinder));
                    // The drop returns the binder first and the extender it wired second, even
                    // when that extender already existed.
                    Assert.Equal(2, created.Length);
                    Assert.Same(existing, ((PointBinder)created[0]).BindingExtender);
                    Assert.Same(existing, created[1]);

                    // This surface has no extender, so the drop creates one, wires it to the form
                    // and returns it second.
                    created = empty.Drop(typeof(PointBinder));
                    var extender = (BindingExtender)created[1];
                    Assert.Same(extender, ((PointBinder)created[0]).BindingExtender);
                    Assert.Same(empty.Host.RootComponent, extender.OnlineEventSource.SourceComponent);
                    // 3 = the root form, the PointBinder and the new BindingExtender.
                    Assert.Equal(3, empty.Host.Container.Components.Count);
                }
            });
        }

        [Fact]
        public void Connectivity_BringsAPointBinderAndExtender_ASecondOneLeavesTheConnectedBinderAlone()
        {
            UIThread.Run(() =>
            {
                using (var surface = new FormDesignSurface())
                {
                    // The drop returns the connectivity, a new PointBinder and a new
                    // BindingExtender, in that order.
                    IComponent[] first = surface.Drop(typeof(DAConnectivity));
                    Assert.Equal(3, first.Length);
                    var pointBinder = (PointBinder)first[1];
                    Assert.Same(first[0], pointBinder.Connectivity);
                    Assert.Same(first[2], pointBinder.BindingExtender);

                    // A binder now exists, so this drop returns only the new UAConnectivity and
                    // the existing binder.
                    IComponent[] second = surface.Drop(typeof(UAConnectivity));
                    Assert.Equal(2, second.Length);
                    Assert.IsType<UAConnectivity>(second[0]);
                    Assert.Same(pointBinder, second[1]);
                    // The reused binder keeps its first connectivity rather than taking the new
                    // one.
                    Assert.Same(first[0], pointBinder.Connectivity);
                    // 5 = the root form, the DA connectivity, the binder, the extender and the UA
                    // connectivity.
                    Assert.Equal(5, surface.Host.Container.Components.Count);
                }
            });
        }

        [Fact]
        public void FormsComponent_DependsOnBaseLibAndBaseLibForms_AndItsItemReadsBack()
        {
            UIThread.Run(() =>
            {
                using (var surface = new FormDesignSurface())
                {
                    Assert.IsType<UICommandTarget>(Assert.Single(surface.Drop(typeof(UICommandTarget))));

                    ToolboxItem item = FormDesignSurface.GetToolboxItem(typeof(UICommandTarget));
                    Assert.IsType<FormsToolboxItem>(item);
                    // The filter keeps the listed order, so Equal requires exactly these two
                    // BaseLib names in this order and ignores all others.
                    Assert.Equal(new[] { "BriviNex.BaseLib", "BriviNex.BaseLibForms" }, DependentAssemblies(item).Where(name => name.StartsWith("BriviNex.BaseLib")));

                    // Round-trips the item through SaveAndLoad; the copy must come back as a
                    // FormsToolboxItem with the same type name.
                    ToolboxItem readBack = FormDesignSurface.SaveAndLoad(item);
                    Assert.IsType<FormsToolboxItem>(readBack);
                    Assert.Equal(typeof(UICommandTarget).FullName, readBack.TypeName);
                }
            });
        }
    }
}
