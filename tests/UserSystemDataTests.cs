/*
 * Drives the user system data page and the bootloader calls behind it against USB DFU devices
 * opened through CCom. Connect opens and initialises device n. The tests work the page through
 * reflection: Get reads its private controls, Click calls its private click handlers, and
 * Answering fills in Mono's file dialogs and closes message boxes from Application.Idle while a
 * handler blocks in a modal loop. Shown flattens the grid, the check boxes, the EPP list and the
 * DATA text into one list, so the page's state can be compared before and after applying, saving
 * or loading. Tests that write to the device restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    [Collection("Device")]
    public class UserSystemDataTests
    {
        /// <summary>
        /// Finds private and public instance members alike, since the controls and handlers used
        /// here are private.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // USB DFU device n of the stand-in (1 AT32F403A, 2 AT32F435, 3 AT32F455), connected as the
        // connection page does.
        private static CCom Connect(int n)
        {
            // Resources are set before any text is compared, and the interface type is set before
            // the CCom is built.
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            CComManager.SetInterfaceType(Protocol.USB_BL);
            CCom com = new CCom(n, Protocol.USB_BL);
            // Open, Connect and InitDevice each return 0 on success; any other result fails the
            // test before the page is built.
            Assert.Equal(0, com.Open());
            Assert.Equal(0, com.m_ObBootLoader.Connect());
            Assert.Equal(0, com.m_ObBootLoader.InitDevice());
            return com;
        }

        private static T Get<T>(object page, string name) => (T)page.GetType().GetField(name, Any).GetValue(page);

        /// <summary>
        /// Calls a click handler with a null sender and EventArgs.Empty, as a test needs no real
        /// click.
        /// </summary>
        private static void Click(object page, string handler) => page.GetType().GetMethod(handler, Any).Invoke(page, new object[] { null, EventArgs.Empty });

        // Runs act while answering the modal boxes it opens: each file dialog gets the next path and
        // OK, each message box is closed; returns the texts of the message boxes. The file dialog
        // opens in the folder of the first path (Mono's dialog hangs when it is closed while it
        // still makes thumbnails of the images in its folder); the folder it remembers is put back.
        private static List<string> Answering(Action act, params string[] paths)
        {
            // MWFConfig is an internal class of Mono's WinForms that keeps settings such as the
            // folder a file dialog opens in; GetValue and SetValue are reached by reflection.
            Type config = typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig");
            object lastFolder = config.GetMethod("GetValue", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { "FileDialog", "LastFolder" });
            Action<object> setLastFolder = f => config.GetMethod("SetValue", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { "FileDialog", "LastFolder", f });
            // With no paths the remembered folder is left as it is.
            if (paths.Length > 0)
            {
                setLastFolder(Path.GetDirectoryName(paths[0]));
            }
            Queue<string> queue = new Queue<string>(paths);
            List<string> messages = new List<string>();
            // Runs whenever the modal loop goes idle; OpenForms is copied first because closing a
            // form changes it.
            EventHandler idle = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "DialogForm")
                    {
                        // The DialogForm's owner field holds the FileDialog; typing the next path
                        // into its name box and clicking the open/save button accepts it. Dequeue
                        // throws if more file dialogs open than paths were given.
                        object dlg = f.GetType().GetField("owner", Any).GetValue(f);
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dlg)).Text = queue.Dequeue();
                        ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dlg)).PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                        f.Close();
                    }
                }
            };
            Application.Idle += idle;
            // The handler is removed and the remembered folder put back even when act throws.
            try { act(); } finally { Application.Idle -= idle; setLastFolder(lastFolder); }
            return messages;
        }

        // Everything the page shows, in one list.
        private static List<string> Shown(FormUserSystemData page)
        {
            // Grid rows come first as name=value, so Take(3) in a test sees the first three bytes.
            List<string> shown = Get<DataGridView>(page, "dataGridViewBytes").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).ToList();
            // Every control in groupBoxSSB is cast to CheckBox.
            shown.AddRange(Get<GroupBox>(page, "groupBoxSSB").Controls.Cast<CheckBox>().Select(c => c.Name + "=" + c.Checked));
            CheckedListBox epp = Get<CheckedListBox>(page, "checkedListBoxEPP");
            shown.AddRange(Enumerable.Range(0, epp.Items.Count).Select(i => epp.Items[i] + "=" + epp.GetItemChecked(i)));
            shown.Add(Get<TextBox>(page, "textBoxDATA").Text);
            return shown;
        }

        [Fact]
        public void AppliedChangesReadBackAndTheMapShowsTheEPP()
        {
            CCom com = Connect(2);
            CBootLoader bl = com.m_ObBootLoader;
            try
            {
                FormUserSystemData page = new FormUserSystemData(null, com);
                DataGridView bytes = Get<DataGridView>(page, "dataGridViewBytes");
                Assert.Equal(new[] { "FAP=A5", "EOPB0=FF", "BANK3KEY0=FF" }, Shown(page).Take(3));
                CheckedListBox epp = Get<CheckedListBox>(page, "checkedListBoxEPP");
                // 32 groups of two 2 KB sectors in the first 128 KB, then one item per 128 KB.
                Assert.Equal(35, epp.Items.Count);
                Assert.Equal("Sector192 ~ Sector255", epp.Items[34]);
                // Changes one byte (EOPB0 to FE), two EPP items and the first DATA byte (the first
                // two hex digits) to 5A.
                bytes.Rows[1].Cells[1].Value = "FE";
                epp.SetItemChecked(1, true);
                epp.SetItemChecked(34, true);
                TextBox data = Get<TextBox>(page, "textBoxDATA");
                data.Text = "5A" + data.Text.Substring(2);
                // The expected state is taken before Apply, so the read-back below is compared
                // with what the page showed.
                List<string> changed = Shown(page);
                // Apply must end with exactly one message box, the success text.
                Assert.Equal(new[] { CInfoStringName.GetInfoString("Info_UserSystemData_Operation_Succeed") }, Answering(() => Click(page, "buttonApply_Click")));
                page.Close();

                // A new page reads the values back from the device.
                Assert.Equal(changed, Shown(new FormUserSystemData(null, com)));
                MapingList map = new MapingList();
                map.AddItems(bl);
                ListView list = Get<ListView>(map, "listViewMap");
                // Item 1 is the second group of two sectors, so sectors 2 and 3; item 34 covers
                // sectors 192 to 255. Column 5 shows Y for them and N for sector 4.
                Assert.Equal(new[] { 2, 3, 192, 255 }.Select(i => "Y"), new[] { 2, 3, 192, 255 }.Select(i => list.Items[i].SubItems[5].Text));
                Assert.Equal("N", list.Items[4].SubItems[5].Text);
            }
            finally
            {
                // Puts back EPP off, EOPB0 FF and every DATA byte FF, then writes them, so later
                // tests find the device as before.
                bl.m_ObUserSystemData.SetEPP(false, false);
                bl.m_ObUserSystemData.SetEOPB0(0xFF);
                bl.m_ObUserSystemData.SetData(Enumerable.Repeat((byte)0xFF, bl.m_ObUserSystemData.DATA.Length).ToArray());
                bl.SetUserSystemData();
                com.Close();
            }
        }

        [Fact]
        public void AClickedSectorChecksItsEPPGroupAndAloneWithoutUserSystemData()
        {
            CCom com = Connect(2);
            CBootLoader bl = com.m_ObBootLoader;
            try
            {
                // The list as the erase/program protection dialog sets it up.
                MapingList map = new MapingList();
                // The same calls, in the same order, as the erase/program protection dialog makes.
                map.CheckBoxes = true;
                map.RemoveColumnR();
                map.SetItemCheckedDelegate(delegate { });
                map.AddItems(bl);
                ListView list = Get<ListView>(map, "listViewMap");
                // Runs the private mouse-click handler first, then checks the item, as a real
                // click does.
                Action<int> click = i =>
                {
                    map.GetType().GetMethod("listViewMap_MouseClick", Any).Invoke(map, new object[] { null, null });
                    list.Items[i].Checked = true;
                };
                // Clicking sector 2 checks its whole group, sectors 2 and 3.
                click(2);
                // The device stops answering and its user system data is gone, as after a reconnect.
                ATBLLIB.Interface_Close(bl.m_hHandle);
                typeof(CBootLoader).GetProperty("m_ObUserSystemData").SetValue(bl, null);
                // With the interface closed and no user system data, a click on sector 4 checks
                // only that sector, without an error.
                click(4);
                Assert.Equal(new[] { 2, 3, 4 }, list.CheckedIndices.Cast<int>());
            }
            finally { com.Close(); }
        }

        [Fact]
        public void ASavedFileLoadsBackUnchanged()
        {
            CCom com = Connect(3);
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "usd.bin");
            try
            {
                FormUserSystemData page = new FormUserSystemData(null, com);
                DataGridView bytes = Get<DataGridView>(page, "dataGridViewBytes");
                // This device's page shows these five byte rows, in this order.
                Assert.Equal(new[] { "FAP", "BOOT_KEY1", "BOOT_KEY2", "BOOT_EN1", "BOOT_EN2" }, bytes.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                bytes.Rows[1].Cells[1].Value = "12";
                bytes.Rows[3].Cells[1].Value = "3B";
                bytes.Rows[4].Cells[1].Value = "F5";
                Get<CheckBox>(page, "checkBoxWDT_STDBY").Checked = false;
                Get<CheckedListBox>(page, "checkedListBoxEPP").SetItemChecked(5, true);
                TextBox data = Get<TextBox>(page, "textBoxDATA");
                // Changes the last DATA byte, the last two hex digits, to C3.
                data.Text = data.Text.Substring(0, data.Text.Length - 2) + "C3";
                List<string> saved = Shown(page);
                // Saves through the file dialog into file.
                Answering(() => Click(page, "buttonSaveFile_Click"), file);
                page.Close();

                page = new FormUserSystemData(null, com);
                // A new page reads the device, where nothing was applied, so it must differ from
                // the saved state.
                Assert.NotEqual(saved, Shown(page));
                // Loading a good file shows no message box and brings back every shown value.
                Assert.Equal(new string[0], Answering(() => Click(page, "buttonLoadFile_Click"), file));
                Assert.Equal(saved, Shown(page));
                page.Close();
            }
            finally { com.Close(); Directory.Delete(Path.GetDirectoryName(file), true); }
        }

        [Fact]
        public void AFileOfTheWrongSizeIsRefusedWithItsMessage()
        {
            CCom com = Connect(1);
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "usd.bin");
            try
            {
                // The AT32F403A needs 48 bytes (24 option bytes and their complements).
                File.WriteAllBytes(file, new byte[40]);
                FormUserSystemData page = new FormUserSystemData(null, com);
                List<string> shown = Shown(page);
                List<string> messages = Answering(() => Click(page, "buttonLoadFile_Click"), file);
                Assert.Single(messages);
                Assert.StartsWith(CInfoStringName.GetInfoString("Info_UserSystemData_Invalid"), messages[0]);
                // A refused file leaves every shown value as it was.
                Assert.Equal(shown, Shown(page));
                page.Close();
            }
            finally { com.Close(); Directory.Delete(Path.GetDirectoryName(file), true); }
        }

        [Fact]
        public void WithNothingReadYetAFailedReadIsReturned()
        {
            CCom com = Connect(1);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            // A file of the right size, so the load below can fail only on the device.
            File.WriteAllBytes(file, new byte[48]);
            CBootLoader obBootLoader = com.m_ObBootLoader;
            try
            {
                // With the interface closed, all three calls must return DFU_COMMUNICATION_FAIL.
                ATBLLIB.Interface_Close(obBootLoader.m_hHandle);
                Assert.Equal(CResult.DFU_COMMUNICATION_FAIL, obBootLoader.SetUserSystemData());
                Assert.Equal(CResult.DFU_COMMUNICATION_FAIL, obBootLoader.SaveUserSystemDatatoFile(file));
                Assert.Equal(CResult.DFU_COMMUNICATION_FAIL, obBootLoader.LoadUserSystemDataFromFile(file));
            }
            finally { com.Close(); File.Delete(file); }
        }
    }
}
