using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void ProtocolMatchesPortTypeOrder()
        {
            Assert.Equal(Protocol.USB_BL, (byte)ISPInterfaceType.IT_USBDFU);
        }
    }
}
