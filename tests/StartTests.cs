using System.Linq;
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
    }
}
