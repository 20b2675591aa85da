using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElroNex;
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class AboutTests
    {
        [Fact]
        public void SysCommandAboutShowsNameAndVersionAndClosesOnOK()
        {
            FormMain main = new FormMain();
            string[] shown = null;
            bool stayedOpen = false;
            // The box is modal: it is read and its OK clicked from the idle loop of its ShowDialog.
            EventHandler idle = (s, e) =>
            {
                VersionAboutBox box = Application.OpenForms.OfType<VersionAboutBox>().FirstOrDefault();
                if (box == null)
                    return;
                if (shown != null)
                {
                    stayedOpen = true;
                    box.Close();
                    return;
                }
                shown = box.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                ((Button)box.AcceptButton).PerformClick();
            };
            Application.Idle += idle;
            try
            {
                Message m = Message.Create(main.Handle, 0x112, (IntPtr)1, IntPtr.Zero);
                typeof(FormMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { m });
            }
            finally { Application.Idle -= idle; }

            // The connection page starts the online version check on a foreground thread; under
            // Mono, xunit hangs unloading the test AppDomain while that web request runs, so let it
            // fail first.
            System.Threading.Thread.Sleep(3000);
            Assert.Contains("ElroNex", shown);
            Assert.Contains("Version 2.0.23", shown);
            Assert.False(stayedOpen);
        }
    }
}
