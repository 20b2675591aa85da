/*
 * Drives a shown main window through its flash-status, device-info and operation pages against USB
 * DFU devices, then checks what each page shows and which choices it carries forward. Each test
 * connects a device, which also selects it in the window, and moves between pages by clicking
 * buttons found by name or by calling private handlers through reflection. Page always reads the
 * form currently docked in panel1, so it has to be called again after each page change. A click
 * that opens a modal dialog blocks until the dialog closes, so Answering answers such dialogs from
 * the Idle event while the click runs. Bank-3 choices persist in the config, so Dispose resets
 * them for the tests that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// In xUnit, tests in the same collection never run in parallel, so these tests and the other
    /// Device classes take turns with the shared devices and config.
    /// </summary>
    [Collection("Device")]
    public class DeviceInfoTests : IDisposable
    {
        /// <summary>
        /// Binding flags that reach private as well as public instance members, used to invoke
        /// handlers and read fields the forms keep to themselves.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own main window: the
        /// constructor shows it and Dispose hides it.
        /// </summary>
        private readonly FormMain m_main = new FormMain();

        public DeviceInfoTests()
        {
            // The window is shown so that its page buttons can be clicked, because PerformClick
            // acts only on a control that can be selected.
            m_main.Show();
        }

        // Leaves the bank-3 choice off and the window hidden (closing it ends the process) for the
        // tests that come after.
        public void Dispose()
        {
            m_main.Hide();
            // Both the saved flag and the cached device entry are cleared: the config flag would
            // otherwise check the bank-3 box the next time the page opens, and the device entry
            // would keep bank-3 rows in the map.
            CConfig.SetExtBank3Flag("false");
            CDeviceManager.GetDevice("70050242", "07", 256).m_haveBank3 = false;
        }

        // The USB DFU device in the given slot (1 to 3), opened and connected as the connection page
        // does; then the page switches to FLASHSTATUS.
        private CCom Connect(int slot)
        {
            // The interface type is set before the com list is fetched, so the list holds the USB
            // bootloader ports; the list is indexed from zero, so slot 1 is element 0.
            CComManager.SetInterfaceType(Protocol.USB_BL);
            CCom com = CComManager.getCom(3)[slot - 1];
            // Closing first lets a test reconnect the same device after changing its protection,
            // as the protected-flash test does by calling Connect twice; Open and Connect must
            // both return 0, or the test stops here.
            com.Close();
            Assert.Equal(0, com.Open());
            Assert.Equal(0, com.m_ObBootLoader.Connect());
            // The com is selected before the page is switched because the flash-status page
            // queries the selected device when it is built, which is how the unanswered-device
            // test sees its error.
            m_main.SetSelectedCom(com);
            m_main.SetChildForm(FormMain.ChildFormType.FLASHSTATUS);
            return com;
        }

        /// <summary>
        /// Single throws when panel1 holds no form of type T, so a page that failed to switch makes
        /// the test fail at this call rather than later.
        /// </summary>
        private T Page<T>() where T : Form => m_main.Controls.Find("panel1", false)[0].Controls.OfType<T>().Single();

        /// <summary>
        /// Searches every descendant of c and casts the first match; an unknown name makes the
        /// indexer throw and a wrong type makes the cast throw.
        /// </summary>
        private static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true)[0];

        /// <summary>
        /// Expected texts come from the same lookup the app uses, so the assertions hold in
        /// whichever language is loaded.
        /// </summary>
        private static string Text(string key) => CInfoStringName.GetInfoString(key);

        // Runs act while answering each modal form that it opens, once, on idle.
        private static void Answering(Action act, Action<Form> answer)
        {
            // The set stops a dialog from being answered a second time on a later idle pass while
            // it is still closing; the Idle event fires from inside the modal loop that act's
            // click starts, nested dialogs included.
            HashSet<Form> answered = new HashSet<Form>();
            EventHandler idle = (s, e) =>
            {
                // A copy of OpenForms is iterated because answering one form can open or close
                // others, which would change the collection while it is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal && answered.Add(f))
                    {
                        answer(f);
                    }
                }
            };
            Application.Idle += idle;
            // The handler is removed even when act throws, so a failing test leaves no answering
            // handler behind for the next one.
            try { act(); } finally { Application.Idle -= idle; }
        }

        // A message box answered Yes (or OK).
        private static void Yes(Form box) => box.Controls.OfType<Button>().First(b => b.Text == "Yes" || b.Text == "OK").PerformClick();

        /// <summary>
        /// Each row gives a slot, the target shown in the combo, the PID and BID texts, and the
        /// number of rows the map should hold.
        /// </summary>
        [Theory]
        [InlineData(1, "AT32F403ARCT7_256K", "70050242", "4A", 128)]
        [InlineData(2, "AT32F435RET7_512K", "700802CD", "52", 256)]
        [InlineData(3, "AT32F455RCT7_256K", "700F0255", "60", 128)]
        public void EachDeviceEndsOnItsDeviceInfoPage(int slot, string target, string pid, string bid, int sectors)
        {
            CCom com = Connect(slot);
            IntPtr h = com.m_ObBootLoader.m_hHandle;
            // Sets erase-program protection on sector 0 (one entry, index 0), which is why the
            // first map row ends in Y while the last ends in N, N; the finally removes it
            // permanently even when an assertion fails.
            Assert.Equal(0, ATBLLIB.ATBL_ERASEPROGRAM_PROTECT(h, 1, new byte[] { 0 }));
            try
            {
                FormFlashStatus status = Page<FormFlashStatus>();
                // Without read protection, the status page reports readable flash and Next can be
                // clicked.
                Assert.Equal(Text("Info_FlashStatus_FAP_Readable"), Find<TextBox>(status, "textBoxInfo").Text);
                Find<Button>(status, "buttonNext").PerformClick();

                FormDeviceInfo info = Page<FormDeviceInfo>();
                Assert.Equal(target, Find<ComboBox>(info, "comboBoxTarget").Text);
                Assert.Equal(pid, Find<TextBox>(info, "textBoxPID").Text);
                Assert.Equal(bid, Find<TextBox>(info, "textBoxBID").Text);
                Assert.Equal("2.1", Find<TextBox>(info, "textBoxVersion").Text);
                ListView map = Find<ListView>(info, "listViewMap");
                Assert.Equal(sectors, map.Items.Count);
                // Sector 0 starts at 0x08000000 and spans 0x800 bytes, so it ends at 0x08000000 +
                // 0x800 - 1 = 0x080007FF, in line with the 2K size column.
                Assert.Equal(new[] { "Sector0", "0x08000000", "0x080007FF", "0x800(2K)", "N", "Y" }, map.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                // Skip(4) keeps only the last two columns, the two flags that are compared with
                // sector 0's N and Y.
                Assert.Equal(new[] { "N", "N" }, map.Items[sectors - 1].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(4).Select(s => s.Text));
            }
            finally
            {
                ATBLLIB.ATBL_ERASEPROGRAM_PERM_UNPROTECT(h);
            }
        }

        [Fact]
        public void ProtectedFlashIsReportedAndRemovingItLeadsOn()
        {
            CCom com = Connect(3);
            // Connect is called again after protecting the chip, so the status page is rebuilt
            // over a newly opened connection and reads the new state.
            Assert.Equal(0, ATBLLIB.ATBL_ACCESS_PROTECT(com.m_ObBootLoader.m_hHandle));
            Connect(3);

            FormFlashStatus status = Page<FormFlashStatus>();
            Assert.Equal(Text("Info_FlashStatus_FAP_Warning"), Find<TextBox>(status, "textBoxInfo").Text);
            // While access protection is on, Next stays disabled; only a successful unprotect
            // enables it.
            Assert.False(Find<Button>(status, "buttonNext").Enabled);

            Find<Button>(status, "buttonUnProtect").PerformClick();
            Assert.Equal(Text("Info_FlashStatus_RDUP_Success"), Find<TextBox>(status, "textBoxInfo").Text);
            Find<Button>(status, "buttonNext").PerformClick();
            // Once unprotection has succeeded, the first map row shows N in its fifth column.
            Assert.Equal("N", Find<ListView>(Page<FormDeviceInfo>(), "listViewMap").Items[0].SubItems[4].Text);
        }

        [Fact]
        public void UnansweredDeviceIsReportedAndNextStaysOff()
        {
            CCom com = Connect(1);
            // Closing the interface under the connected bootloader makes the page's device query
            // fail when the page is rebuilt.
            ATBLLIB.Interface_Close(com.m_ObBootLoader.m_hHandle);
            m_main.SetChildForm(FormMain.ChildFormType.FLASHSTATUS);

            FormFlashStatus status = Page<FormFlashStatus>();
            // The expected text is built by calling InitDevice again on the closed handle and
            // mapping its result to an info string, so the test does not depend on the particular
            // error code.
            Assert.Equal(Text(CResult.GetInfoStringName(com.m_ObBootLoader.InitDevice())), Find<TextBox>(status, "textBoxInfo").Text);
            Assert.False(Find<Button>(status, "buttonNext").Enabled);
        }

        [Fact]
        public void SPIMChoicesOnTheAT32F403AAreKeptAndReachTheOperationPage()
        {
            // Adding the ticks makes the name unique, so it passes the naming dialog's repeat
            // check and cannot clash with a type saved by an earlier run.
            string name = "Detected" + DateTime.Now.Ticks;
            CCom com = Connect(1);
            Find<Button>(Page<FormFlashStatus>(), "buttonNext").PerformClick();
            FormDeviceInfo info = Page<FormDeviceInfo>();
            Find<CheckBox>(info, "checkBoxBank3").Checked = true;

            // The chooser auto-detects the SPIM type on the device, the new type is named, chosen
            // with its size and handed back to the page.
            Answering(() => Find<Button>(info, "button_SPIMTypeChoose").PerformClick(), f =>
            {
                if (f is FormSPIMChoose chooser)
                {
                    Find<Button>(chooser, "button_AutoDetect").PerformClick();
                    // Single fails unless auto-detect added exactly one entry whose second column
                    // holds the new name.
                    Find<ListView>(chooser, "listView_SPIMType").Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == name).Checked = true;
                    ComboBox size = Find<ComboBox>(chooser, "comboBox_Bank3Size");
                    size.SelectedItem = "8MB";
                    // Setting SelectedItem from code does not raise SelectionChangeCommitted,
                    // which fires only on user changes, so the handler is invoked through
                    // reflection to commit the size.
                    chooser.GetType().GetMethod("comboBox_Bank3Size_SelectionChangeCommitted", Any).Invoke(chooser, new object[] { size, EventArgs.Empty });
                    Find<Button>(chooser, "button_OK").PerformClick();
                }
                else if (f is FormAutoDetectName naming)
                {
                    Find<TextBox>(naming, "textBoxName").Text = name;
                    Find<Button>(naming, "btn_OK").PerformClick();
                }
                else
                {
                    // Every other modal box, such as a confirmation or an info message, is
                    // accepted.
                    Yes(f);
                }
            });
            // The map shows the main flash and the 8 MB of bank 3 in 4 KB sectors.
            Assert.Equal(128 + 2048, Find<ListView>(info, "listViewMap").Items.Count);
            // The offset is typed in hex: "1000" arrives on the operation page as 0x1000 in
            // m_FlashDA.
            Find<TextBox>(info, "textBoxBank3FLASHDA").Text = "1000";
            Find<RadioButton>(info, "radioButton_Remap1").Checked = true;
            Find<Button>(info, "buttonNext").PerformClick();

            FormOperation operation = Page<FormOperation>();
            // The bank-3 size reaches the operation page in KB: 8MB becomes 8192.
            Assert.Equal(new object[] { true, 8192u, 0x1000u, true },
                new[] { "m_haveBank3", "m_Bank3Size", "m_FlashDA", "m_RemapFlag" }.Select(f => typeof(FormOperation).GetField(f, Any).GetValue(operation)));
            List<string> names = new List<string>(), sizes = new List<string>();
            List<int> values = new List<int>();
            // The chosen size is also saved in the stored flash-type list; the three lists are
            // parallel, so the index of the name finds its size.
            OperateXML.GetFlashTypeFromXml(ref names, ref values, ref sizes);
            Assert.Equal("8MB", sizes[names.IndexOf(name)]);

            // The next opening of the page restores the choices from the config.
            m_main.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
            info = Page<FormDeviceInfo>();
            Assert.True(Find<CheckBox>(info, "checkBoxBank3").Checked);
            Assert.Equal(new[] { name, "8MB", "1000" }, new[] { "textBoxBank3Type", "textBoxBank3Size", "textBoxBank3FLASHDA" }.Select(t => Find<TextBox>(info, t).Text));
            Assert.True(Find<RadioButton>(info, "radioButton_Remap1").Checked);
            // Removes the detected type so that repeated runs do not pile up entries in the stored
            // list.
            OperateXML.DeleteOneEXTFlashInfo(name);
        }

        // The device-info page of the AT32F403A with the bank-3 box checked and a type handed back
        // as the chooser does.
        private FormDeviceInfo SPIMPage(string type, string size)
        {
            Connect(1);
            Find<Button>(Page<FormFlashStatus>(), "buttonNext").PerformClick();
            FormDeviceInfo info = Page<FormDeviceInfo>();
            Find<CheckBox>(info, "checkBoxBank3").Checked = true;
            info.ShowSPIMTypeEvent(type, 1, size);
            return info;
        }

        [Fact]
        public void ChooserRefusesDeletingASystemTypeAndDeletesAUserType()
        {
            string name = "User" + DateTime.Now.Ticks;
            // A user type is stored with a unique name and 4MB, so that the page can take it as
            // its current type and the chooser can delete it.
            OperateXML.AddOneEXTFlashInfo(name, 1, "4MB");
            FormDeviceInfo info = SPIMPage(name, "4MB");

            Answering(() => Find<Button>(info, "button_SPIMTypeChoose").PerformClick(), f =>
            {
                if (f is FormSPIMChoose chooser)
                {
                    ListView list = Find<ListView>(chooser, "listView_SPIMType");
                    // The listed system type is checked and deleted first, then the user type; any
                    // refusal or confirmation box is answered by the else branch.
                    foreach (string type in new[] { "GD25Q127C", name })
                    {
                        list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == type).Checked = true;
                        Find<Button>(chooser, "button_delete").PerformClick();
                    }
                    // Cancel closes the chooser without handing a type back, yet the deletions are
                    // already saved, as the list read below shows.
                    Find<Button>(chooser, "button_Cancel").PerformClick();
                }
                else
                {
                    Yes(f);
                }
            });

            List<string> names = new List<string>(), sizes = new List<string>();
            List<int> values = new List<int>();
            OperateXML.GetFlashTypeFromXml(ref names, ref values, ref sizes);
            Assert.Contains("GD25Q127C", names);
            Assert.DoesNotContain(name, names);
            // The type in use was deleted, so the page falls back to the default type.
            Assert.Equal(new[] { "GD25Q127C", "16MB" }, new[] { "textBoxBank3Type", "textBoxBank3Size" }.Select(t => Find<TextBox>(info, t).Text));
        }

        [Fact]
        public void ChooserWithoutABootLoaderReportsAFailedAutoDetect()
        {
            // null takes the place of the bootloader, so auto-detect has no device to query.
            FormSPIMChoose chooser = new FormSPIMChoose(null, "GD25Q127C");
            chooser.Show();
            List<string> shown = new List<string>();
            Answering(() => Find<Button>(chooser, "button_AutoDetect").PerformClick(), f =>
            {
                // Each box's text is read from its private field, which records both the order and
                // the content of the two boxes: the prompt, then the failure.
                shown.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                Yes(f);
            });
            chooser.Close();
            Assert.Equal(new[] { Text("SPIM_Autodetect_Info"), Text("SPIM_Autodetect_Failed_Info") }, shown);
        }

        [Fact]
        public void NamingRefusesAnEmptyOrRepeatedName()
        {
            FormAutoDetectName naming = new FormAutoDetectName();
            // The temp list holds the names already taken; the loop then tries an empty name and
            // that taken name.
            naming.SetTempNameList(new List<string> { "GD25Q127C" });
            naming.Show();
            foreach (string name in new[] { "", "GD25Q127C" })
            {
                Find<TextBox>(naming, "textBoxName").Text = name;
                Answering(() => Find<Button>(naming, "btn_OK").PerformClick(), Yes);
                // After a refused name, DialogResult stays None, the value that keeps a modal form
                // open.
                Assert.Equal(DialogResult.None, naming.DialogResult);
            }
            Find<TextBox>(naming, "textBoxName").Text = "Other";
            // A new name opens no box, so the click needs no answering.
            Find<Button>(naming, "btn_OK").PerformClick();
            Assert.Equal(DialogResult.OK, naming.DialogResult);
        }

        [Fact]
        public void OffsetIsCutToTheSizeAndAnUnalignedOneIsRefused()
        {
            FormDeviceInfo info = SPIMPage("GD25Q80C", "1MB");
            TextBox offset = Find<TextBox>(info, "textBoxBank3FLASHDA");
            // 0x200000 is larger than the 1MB bank (0x100000), so the page shows a box and cuts
            // the text down to 100000.
            Answering(() => offset.Text = "200000", Yes);
            Assert.Equal("100000", offset.Text);

            // 1002 lies within the size but is unaligned; Next shows a box, and Assert.Same
            // confirms the same device-info page is still in place.
            offset.Text = "1002";
            Answering(() => Find<Button>(info, "buttonNext").PerformClick(), Yes);
            Assert.Same(info, Page<FormDeviceInfo>());
        }

        [Fact]
        public void APortKeepsItsTypeWhenAPortOfAnotherTypeIsMade()
        {
            CCom serial = new CCom(5, Protocol.SERIAL_BL);
            // The USB port is not kept; only the effect that constructing it has on the serial
            // port is checked, through a boot-switch round trip.
            new CCom(1, Protocol.USB_BL);
            serial.SetBootSwitch(CCom.BootSwitch.AUTOMATIC);
            Assert.Equal(CCom.BootSwitch.AUTOMATIC, serial.GetBootSwitch());
        }

        [Fact]
        public void TheMapKeepsTheNameAndSettingThatItsFileGives()
        {
            // The map is loaded by its target key; the stored name lacks the _256K part of that
            // key.
            CMapping map = new CMapping("AT32F403ARCT7_256K");
            Assert.Equal("AT32F403ARCT7", map.m_StrName);
            Assert.Equal(2, map.m_NAlternate);
        }
    }
}
