/*
 * Checks that browsing a DA server that cannot be found, or browsing under a leaf item of one that
 * can, raises a COMException carrying the server's HRESULT instead of giving an empty result.
 */
using System.Runtime.InteropServices;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using Xunit;

namespace BriviNex.Tests.EasyOpc
{
    public class EasyDAClientTests
    {
        [Fact]
        public void BrowseNodes_OfAServerThatIsNotThere_OrOfAnItem_GivesTheServersError()
        {
            using (var client = new EasyDAClient())
            {
                var missing = Assert.Throws<COMException>(() => client.BrowseNodes(new ServerDescriptor("opcda:Nowhere.Server.1"), ""));
                var item = Assert.Throws<COMException>(() => client.BrowseNodes(new ServerDescriptor("opcda:BriviNex.KitServer.2"), "Demo.Ramp"));

                // ErrorCode is a signed int, so the HRESULT constants are cast unchecked to keep
                // their bit patterns.
                Assert.Equal(unchecked((int)0x80040200), missing.ErrorCode);
                Assert.Equal(unchecked((int)0xC0040007), item.ErrorCode);
            }
        }
    }
}
