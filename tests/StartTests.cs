using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensOnConnectionPageWithEveryTextResolved()
        {
            // FormMain ends the process when CConfig finds no file, so check the config first.
            Assert.True(CConfig.hasFile());
            Assert.Equal("en-US", CConfig.GetLanguage());

            var main = new FormMain();
            var page = main.Controls.Find("panel1", false)[0].Controls.OfType<FormConnection>().Single();
            var portType = (ComboBox)page.Controls.Find("comboBox_PortType", true)[0];
            Assert.Equal(new[] { "UART", "USB DFU", "I2C", "CAN", "SPI" }, portType.Items.Cast<string>());

            foreach (var key in typeof(CInfoStringName).GetFields().Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)))
            {
                Assert.False(string.IsNullOrEmpty(CInfoStringName.GetInfoString(key)), key);
            }

            // The page starts the online version check on a foreground thread; under Mono, xunit
            // hangs unloading the test AppDomain while that web request runs, so let it fail first.
            System.Threading.Thread.Sleep(3000);
        }

        [Fact]
        public void NextStaysUsableAfterAnEmptyI2CAddressOrALinkTypeWithNoBranch()
        {
            const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            string portType = CConfig.GetPortType();
            int address = CConfig.GetI2CAddr();
            var main = new FormMain();
            var page = main.Controls.Find("panel1", false)[0].Controls.OfType<FormConnection>().Single();
            var type = (ComboBox)page.Controls.Find("comboBox_PortType", true)[0];
            var next = (Button)page.Controls.Find("buttonNext", true)[0];
            try
            {
                // The I2C address deleted with backspace; no I2C port is listed here.
                type.SelectedIndex = (int)ISPInterfaceType.IT_I2C;
                typeof(FormConnection).GetMethod("comboBox_PortType_SelectionChangeCommitted", Any).Invoke(page, new object[] { type, EventArgs.Empty });
                page.Controls.Find("textBox_addr", true)[0].Text = "";
                typeof(FormConnection).GetMethod("buttonNext_Click", Any).Invoke(page, new object[] { next, EventArgs.Empty });
                Assert.Equal(CInfoStringName.GetInfoString("Info_Com_CantOpen"), page.Controls.Find("textBoxInfo", true)[0].Text);
                Assert.True(next.Enabled);

                // A link type that matches no branch of the handshake.
                CComManager.SetInterfaceType(Protocol.USB_BL);
                CCom com = new CCom(1, Protocol.USB_BL);
                Assert.Equal(0, com.Open());
                var connected = (AutoResetEvent)typeof(FormConnection).GetField("m_autoEvent", Any).GetValue(null);
                type.SelectedIndex = -1;
                next.Enabled = false;
                typeof(FormConnection).GetMethod("Connect", Any, null, new[] { typeof(object) }, null)
                    .Invoke(page, new object[] { new FormConnection.CConnectionParameter(com, connected) });
                com.Close();
                bool released = connected.WaitOne(0);
                connected.Set();
                Assert.True(released);
                Assert.True(next.Enabled);
            }
            finally
            {
                CConfig.SetI2CAddr(address);
                CConfig.SetPortType(portType, true);
                // As above: let the page's version check fail first.
                System.Threading.Thread.Sleep(3000);
            }
        }
    }
}
