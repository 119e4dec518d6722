/*
 * Exercises the UA client on configured endpoints, with a helper that subscribes to one node and
 * returns its first data change notification. On that path, failures arrive as the notification's
 * Exception and are not thrown. UAConnectivity's ReadPoint and WritePoint, used in the last test,
 * throw UAException directly. Node id text parsing is checked on its own, with no server involved.
 */
using System;
using System.Collections.Concurrent;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpc.UA.Connectivity;
using BriviNex.EasyOpc.UA.OperationModel;
using Xunit;

namespace BriviNex.Tests.EasyOpc
{
    /// <summary>
    /// The client's answers, on the stand-in servers that the test app's settings point the
    /// endpoints at. Without a synchronization context, notifications come on the client's threads.
    /// </summary>
    public class EasyUAClientTests
    {
        /// <summary>
        /// Subscribes with monitoring parameters of 100 and blocks for up to 5 s for the first
        /// notification. The handler adds each notification to a blocking collection, because
        /// notifications arrive on the client's own threads.
        /// </summary>
        private static EasyUADataChangeNotificationEventArgs FirstNotification(UAEndpointDescriptor endpoint, UANodeDescriptor node)
        {
            using (var client = new EasyUAClient())
            using (var notifications = new BlockingCollection<EasyUADataChangeNotificationEventArgs>())
            {
                client.DataChangeNotification += (sender, e) => notifications.Add(e);
                client.SubscribeMultipleMonitoredItems(new[] { new EasyUAMonitoredItemArguments(null, endpoint, node, new UAMonitoringParameters(100)) });
                // On a timeout TryTake returns false, so the test fails here instead of going on
                // with no notification.
                Assert.True(notifications.TryTake(out EasyUADataChangeNotificationEventArgs e, 5000));
                return e;
            }
        }

        [Fact]
        public void AnEndpointWithoutPort_IsPointedAtItsStandIn_AndANamespaceUriFindsTheNode()
        {
            // Both strings convert implicitly to an endpoint descriptor and a node descriptor. The
            // node text carries both a namespace URI and an index.
            EasyUADataChangeNotificationEventArgs e = FirstNotification(
                "opc.tcp://192.168.10.35", "nsu=http://www.boschrexroth.com/IndraLogic;ns=4;s=Application.DYNDATA.iInt");

            Assert.Null(e.Exception);
            Assert.IsType<int>(e.AttributeData.Value);
        }

        [Fact]
        public void ANodeThatTheServerLacks_GivesBadNodeIdUnknown()
        {
            EasyUADataChangeNotificationEventArgs lacking = FirstNotification("opc.tcp://192.168.10.168:4841", "nsu=PLC1;ns=4;s=GVL_dynamic.dyn_BSTRARRAY");
            EasyUADataChangeNotificationEventArgs unknownNamespace = FirstNotification("opc.tcp://192.168.10.168:4841", "nsu=PLC2;ns=4;s=GVL_dynamic.dyn_BOOL");

            // A missing identifier and an unknown namespace URI give the same status code, so the
            // two cases can't be told apart from this code alone.
            Assert.Equal(0x80340000, Assert.IsType<UAException>(lacking.Exception).StatusCode.InternalValue);
            Assert.Equal(0x80340000, Assert.IsType<UAException>(unknownNamespace.Exception).StatusCode.InternalValue);
        }

        [Fact]
        public void AnEndpointThatNoSettingPointsAtAServer_Fails()
        {
            EasyUADataChangeNotificationEventArgs e = FirstNotification("opc.tcp://localhost:51210/UA/SampleServer", "ns=2;i=1");

            // On failure AttributeData is null, so callers must check Exception before reading a
            // value.
            Assert.IsType<UAException>(e.Exception);
            Assert.Null(e.AttributeData);
        }

        [Fact]
        public void NodeIdTexts_AreParsed_AndMalformedOnesRejected()
        {
            UANodeDescriptor both = "nsu=SYM:;ns=7;s=S7_400.Dynamic.Scalar.ReadWrite.Bool001";
            UANodeDescriptor numeric = "ns=8;i=1000";
            UANodeDescriptor path = "ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/Booleans/Boolean001";

            // Identifier keeps its type prefix, such as s= or i=. NamespaceUriString is null when
            // only ns= is given.
            Assert.Equal(("SYM:", 7, "s=S7_400.Dynamic.Scalar.ReadWrite.Bool001"), (both.NamespaceUriString, both.NamespaceIndex, both.Identifier));
            Assert.Equal((null, 8, "i=1000"), (numeric.NamespaceUriString, numeric.NamespaceIndex, numeric.Identifier));
            Assert.Equal("s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/Booleans/Boolean001", path.Identifier);
            // Each text lacks something the parser needs: an identifier, a numeric index, a
            // numeric i= value, or any prefix at all.
            Assert.Throws<FormatException>(() => new UANodeDescriptor("nsu=PLC1"));
            Assert.Throws<FormatException>(() => new UANodeDescriptor("ns=four;i=1"));
            Assert.Throws<FormatException>(() => new UANodeDescriptor("ns=4;i=one"));
            Assert.Throws<FormatException>(() => new UANodeDescriptor("GVL_dynamic.dyn_BOOL"));
        }

        [Fact]
        public void ARegisterKeepsTheValueWritten_WhileOtherNodesRefuseOrFail()
        {
            using (var connectivity = new UAConnectivity())
            {
                // Local functions keep building points and extracting status codes short. The
                // descriptors again come from implicit string conversion.
                UANodePoint Point(string endpoint, string node) => new UANodePoint { EndpointDescriptor = endpoint, NodeDescriptor = node };
                uint Status(UAException exception) => exception.StatusCode.InternalValue;
                const string simulation = "opc.tcp://localhost:53530/OPCUA/SimulationServer";
                // The write must come first, because the read below expects 7.5 back from the same
                // node.
                connectivity.WritePoint(Point(simulation, "ns=4;s=Register"), null, 7.5);

                Assert.Equal(7.5, connectivity.ReadPoint(Point(simulation, "ns=4;s=Register"), new UAReadParameters()));
                // A node that refuses writes and a node that is absent give different status
                // codes. Reading from the endpoint on port 4850 throws as well.
                Assert.Equal(0x803B0000, Status(Assert.Throws<UAException>(() => connectivity.WritePoint(Point(simulation, "ns=4;s=DataItem_0001"), null, 1.0))));
                Assert.Equal(0x80340000, Status(Assert.Throws<UAException>(() => connectivity.WritePoint(Point(simulation, "ns=4;s=Missing"), null, 1.0))));
                Assert.Equal(0x80320000, Status(Assert.Throws<UAException>(() =>
                    connectivity.ReadPoint(Point("opc.tcp://localhost:4850", "ns=7;s=S7_1500.Dynamic.Scalar.ReadWrite.String001"), null))));
            }
        }
    }
}
