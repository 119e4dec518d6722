/*
 * Exercises subscription routing and live binding over the DA and UA connectivities, plus the
 * errors that bad references give. Each test gathers the values pushed from client threads into a
 * BlockingCollection and waits with a TryTake timeout, so a missing notification fails an
 * assertion instead of hanging the test. The binding test wires a BindingExtender, a PointBinder
 * and a PointBinding between ISupportInitialize BeginInit and EndInit, then switches the extender
 * online and offline through Switch events. The failure tests check that an unknown event name, a
 * missing item and an unknown server are reported.
 */
using System;
using System.Collections.Concurrent;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The live-binding engine and the composite connectivity, on the stand-in servers. Without a
    /// synchronization context, values come on the clients' threads.
    /// </summary>
    public class LiveBindingTests
    {
        /// <summary>
        /// Expression-bodied, so each access builds a new point; the missing-item test reuses its
        /// server descriptor and item descriptor.
        /// </summary>
        private static DAItemPoint Ramp => new DAItemPoint
        {
            ServerDescriptor = new ServerDescriptor("opcda:BriviNex.KitServer.2/%7Bc8a12f17-1e03-401e-b53d-6c654dd576da%7D"),
            ItemDescriptor = new DAItemDescriptor("Demo.Ramp", null),
        };

        /// <summary>
        /// Raises the events that the binding extender's event sources name.
        /// </summary>
        public class Switch
        {
            /// <summary>
            /// The extender's event sources refer to these two events by their names "On" and
            /// "Off", so a renamed event would no longer be found.
            /// </summary>
            public event EventHandler On;
            public event EventHandler Off;

            /// <summary>
            /// The null-conditional call makes raising with no subscriber a no-op.
            /// </summary>
            public void TurnOn() => On?.Invoke(this, EventArgs.Empty);

            public void TurnOff() => Off?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Where the binding puts the values.
        /// </summary>
        public class Target
        {
            /// <summary>
            /// Thread-safe queue of every value assigned to Text, so the test thread can wait for
            /// values set on client threads.
            /// </summary>
            public BlockingCollection<string> Texts { get; } = new BlockingCollection<string>();

            public string Text
            {
                // Reads always give null; only the assignments matter, and the setter records each
                // one.
                get { return null; }
                set { Texts.Add(value); }
            }
        }

        [Fact]
        public void CompositeConnectivity_RoutesADAPointAndAUAPointToTheirConnectivities()
        {
            using (var da = new DAConnectivity())
            using (var ua = new UAConnectivity())
            using (var composite = new CompositeConnectivity())
            using (var values = new BlockingCollection<PointValueChangedEventArgs>())
            {
                // The composite needs both, because one service from it is asked to subscribe a DA
                // point and a UA point.
                composite.SetIsIncluded(ua, true);
                composite.SetIsIncluded(da, true);
                // GetService returns object, hence the cast to the service interface.
                var service = (ISubscribePointService)((IConnectivity)composite).GetService(typeof(ISubscribePointService));
                var uaPoint = new UANodePoint { EndpointDescriptor = "opc.tcp://192.168.10.35", NodeDescriptor = "nsu=http://www.boschrexroth.com/IndraLogic;ns=4;s=Application.DYNDATA.rReal" };

                // Both handlers feed one collection, so the two values may arrive in either order;
                // the checks below hold for both orders.
                using (service.SubscribePoint(Ramp, null, (sender, e) => values.Add(e)))
                using (service.SubscribePoint(uaPoint, null, (sender, e) => values.Add(e)))
                {
                    // Each take waits up to 5000 ms, and false means no value arrived in that
                    // time.
                    Assert.True(values.TryTake(out PointValueChangedEventArgs first, 5000));
                    Assert.True(values.TryTake(out PointValueChangedEventArgs second, 5000));
                    Assert.Null(first.Exception);
                    Assert.Null(second.Exception);
                    Assert.IsType<double>(first.Value);
                    Assert.IsType<double>(second.Value);
                }
                // Runs after both subscriptions are disposed: an argument that is not a point gets
                // null instead of a subscription.
                Assert.Null(service.SubscribePoint("not a point", null, (sender, e) => values.Add(e)));
            }
        }

        [Fact]
        public void EventSources_SwitchTheBindingsOnlineAndOffline()
        {
            var target = new Target();
            var source = new Switch();
            using (var connectivity = new DAConnectivity())
            using (var extender = new BindingExtender())
            using (var binder = new PointBinder { Connectivity = connectivity, BindingExtender = extender })
            using (var binding = new PointBinding { Point = Ramp, ArgumentsPath = "Value" })
            {
                ((System.ComponentModel.ISupportInitialize)extender).BeginInit();
                // The event sources are set inside BeginInit/EndInit; the next test shows that
                // EndInit is where the event names are checked.
                extender.OnlineEventSource.SourceComponent = source;
                extender.OnlineEventSource.SourcePath = "On";
                extender.OfflineEventSource.SourceComponent = source;
                extender.OfflineEventSource.SourcePath = "Off";
                extender.SetBindingBag(target, new BindingBag(new IAbstractBinding[] { binding }));
                binding.ValueTarget.TargetComponent = target;
                binding.ValueTarget.TargetPath = "Text";
                ((System.ComponentModel.ISupportInitialize)extender).EndInit();
                // Before On is raised the extender is offline, so no value reaches Text within 1.5
                // s.
                Assert.False(target.Texts.TryTake(out _, 1500));

                source.TurnOn();
                Assert.True(extender.Online);
                // The value reaches the string property Text as text, so it is parsed back to
                // prove it came from the ramp.
                Assert.True(target.Texts.TryTake(out string text, 5000));
                Assert.True(double.TryParse(text, out _));

                source.TurnOff();
                Assert.False(extender.Online);
                // Drains values queued before going offline, so the following wait sees only
                // values set after TurnOff.
                while (target.Texts.TryTake(out _)) { }
                Assert.False(target.Texts.TryTake(out _, 1500));
            }
        }

        [Fact]
        public void AnEventSourceNamingNoEvent_FailsAtTheEndOfTheInitialization()
        {
            using (var extender = new BindingExtender())
            {
                // EndInit is called without BeginInit, and it throws because Switch has no event
                // named "Shown".
                extender.OnlineEventSource.SourceComponent = new Switch();
                extender.OnlineEventSource.SourcePath = "Shown";

                Assert.Throws<ArgumentException>(() => ((System.ComponentModel.ISupportInitialize)extender).EndInit());
            }
        }

        [Fact]
        public void AnItemThatTheServerLacks_GivesAnError()
        {
            using (var client = new EasyDAClient())
            using (var changes = new BlockingCollection<EasyDAItemChangedEventArgs>())
            {
                // Two failures: an item the server lacks, and a valid item ID on a server that is
                // not registered; each still yields a change notification.
                client.SubscribeItem(Ramp.ServerDescriptor, new DAItemDescriptor("Demo.Missing", null), 100, (sender, e) => changes.Add(e));
                client.SubscribeItem(new ServerDescriptor("opcda:BriviNex.OtherServer.1"), Ramp.ItemDescriptor, 100, (sender, e) => changes.Add(e));

                Assert.True(changes.TryTake(out EasyDAItemChangedEventArgs first, 5000));
                Assert.True(changes.TryTake(out EasyDAItemChangedEventArgs second, 5000));
                Assert.NotNull(first.Exception);
                Assert.NotNull(second.Exception);
                // With an error, the change carries no Vtq.
                Assert.Null(first.Vtq);
            }
        }
    }
}
