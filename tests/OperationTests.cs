/*
 * Drives the operation page of the main form against connected USB bootloader devices through
 * reflection and checks what each handler does. Page reuses one static main form for every test:
 * it closes the previously selected connection, connects to a device of the requested series and
 * switches the child form to the operation page. Handlers are invoked by name, and any message box
 * or dialog they open is met by Modal's timer, which records it and answers or closes it. Files
 * for the download tests are written as Intel HEX, Motorola S-record or raw binary into one
 * temporary folder.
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
    /// <summary>
    /// The operation page on the stand-in USB DFU devices, created as FormMain creates it and
    /// driven through its handlers. Modal windows (message boxes, dialogs) are answered from inside
    /// their modal loop by a timer.
    /// </summary>
    [Collection("Device")]
    public class OperationTests
    {
        /// <summary>
        /// Created on first use and shared by all tests, so state left by one test (selected
        /// connection, static file lists, configuration) carries into the next.
        /// </summary>
        static FormMain s_main;

        /// <summary>
        /// Tries slots 1 to 3 and returns the first whose bootloader connects, initialises and
        /// reports the requested series; a connection that opens but does not match is closed
        /// before moving on, and having none throws.
        /// </summary>
        static CCom Connect(ShareParameter.MCUSERIALS serial)
        {
            // The interface type is set before any CCom is built so the manager treats every slot
            // as a USB bootloader.
            CComManager.SetInterfaceType(Protocol.USB_BL);
            for (int slot = 1; slot <= 3; slot++)
            {
                CCom com = new CCom(slot, Protocol.USB_BL);
                if (com.Open() != 0)
                    continue;
                if (com.m_ObBootLoader.Connect() == 0 && com.m_ObBootLoader.InitDevice() == 0
                    && com.m_ObBootLoader.m_ObDevice.m_MCUSerials == serial)
                    return com;
                com.Close();
            }
            throw new Exception("no stand-in " + serial);
        }

        /// <summary>
        /// The operation type must be set in configuration before SetChildForm, because the page is
        /// built for whichever type is current at that moment.
        /// </summary>
        static FormOperation Page(ShareParameter.MCUSERIALS serial, string operation = "Erase")
        {
            if (s_main == null)
                s_main = new FormMain();
            CConfig.SetOperationType(operation);
            // Closes the connection left by an earlier call before selecting a new one; on the
            // first call the field may be null, hence the null-conditional.
            Get<CCom>(s_main, "m_obSelectedCCom")?.Close();
            s_main.SetSelectedCom(Connect(serial));
            s_main.SetChildForm(FormMain.ChildFormType.OPERATION);
            return Get<FormOperation>(s_main, "m_obChildForm");
        }

        /// <summary>
        /// Looks the field up on the runtime type only. A missing name makes GetField return null
        /// and the call throw, and a field of another type yields null through the as cast.
        /// </summary>
        static T Get<T>(object o, string name) where T : class
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o) as T;
        }

        /// <summary>
        /// Only non-public instance methods are searched, which covers the page's private event
        /// handlers and helpers.
        /// </summary>
        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        static void Click(FormOperation page, string handler)
        {
            // Handlers receive a null sender, so this only suits handlers that ignore it.
            Call(page, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Runs act; each dialog it opens goes to answer, and each message box is closed. Returns
        /// the texts of the message boxes shown, and the type names of the dialogs.
        /// </summary>
        static List<string> Modal(Action act, Action<Form> answer = null)
        {
            // Entries are message box texts, or dialog type names for forms without a msgbox_text
            // field, in the order their ticks found them.
            List<string> shown = new List<string>();
            // Each modal form is handled once; without this set, a form still visible on the next
            // tick would be answered and recorded twice.
            HashSet<Form> handled = new HashSet<Form>();
            // The timer's ticks are still delivered while a modal loop is running, which is how
            // forms opened inside act are reached before act returns.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // ToList snapshots the open forms so the collection can change while the loop
                // runs.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || !f.Visible || !handled.Add(f))
                        continue;
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown.Add(text != null ? (string)text.GetValue(f) : f.GetType().Name);
                    // Answered from the message loop, not the tick, so that a box it opens in turn
                    // gets a tick of its own.
                    f.BeginInvoke((Action)(() =>
                    {
                        // Only dialogs go to answer; message boxes are just closed. If answer
                        // already closed the form, the Visible check skips a second Close.
                        if (answer != null && text == null)
                            answer(f);
                        if (f.Visible)
                            f.Close();
                    }));
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Stopped in finally so a failing act does not leave the timer ticking into later
                // tests.
                timer.Stop();
            }
            return shown;
        }

        static string Text(string key)
        {
            return CInfoStringName.GetInfoString(key);
        }

        static FormMain.ChildFormType ChildType()
        {
            return (FormMain.ChildFormType)typeof(FormMain).GetField("m_ChildFormType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s_main);
        }

        [Fact]
        public void EachOperationEnablesItsControlsAndNothingOverlaps()
        {
            // The pairs are radio then control: checking each radio must enable its partner and
            // disable the partner of the radio just before it, so the sequence also checks that
            // switching operation turns the previous controls off.
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F403A);
            // Each radio and a control that only it enables.
            string[] radios = { "radioButtonErase", "radioButtonAll", "radioButtonDownload", "button_AddFile",
                "radioButtonUpload", "buttonDlgUpload", "radioButtonProtection", "comboBoxProtectionED",
                "radioButtonFWCRC", "textBoxFillData", "radioButton_FlashCRC", "comboBox_CRC_StartSector",
                "radioButton_DisableSlib", "textBox_SlibPassword" };
            for (int i = 0; i < radios.Length; i += 2)
            {
                Get<RadioButton>(page, radios[i]).Checked = true;
                Assert.True(Get<Control>(page, radios[i + 1]).Enabled, radios[i]);
                if (i > 0)
                    Assert.False(Get<Control>(page, radios[i - 1]).Enabled, radios[i] + " " + radios[i - 1]);
            }
            // The page itself, the group boxes sitting directly on it and groupBox8 are each
            // checked: every child must lie inside its parent's client area and overlap no
            // sibling. The check compares each pair in both orders.
            foreach (Control parent in new Control[] { page }.Concat(page.Controls.OfType<GroupBox>()).Concat(new[] { Get<Control>(page, "groupBox8") }))
            {
                var children = parent.Controls.Cast<Control>().ToList();
                foreach (Control a in children)
                {
                    Assert.True(parent.ClientRectangle.Contains(a.Bounds), a.Name);
                    foreach (Control b in children.Where(b => b != a))
                        Assert.False(a.Bounds.IntersectsWith(b.Bounds), a.Name + " " + b.Name);
                }
            }
        }

        /// <summary>
        /// Checks the given rows of the flash-mapping dialog and presses OK.
        /// </summary>
        static Action<Form> CheckRows(params int[] rows)
        {
            // With no rows given, OK is pressed with nothing checked; the test after it expects
            // that to clear the selection to null.
            return f =>
            {
                ListView list = Get<ListView>(Get<MapingList>(f, "mapingList"), "listViewMap");
                foreach (int row in rows)
                    list.Items[row].Checked = true;
                Get<Button>(f, "button_OK").PerformClick();
            };
        }

        [Fact]
        public void FlashMappingHandsBackTheCheckedSectorsOrBlocks()
        {
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F403A);
            Get<RadioButton>(page, "radioButtonSelection").Checked = true;
            // Rows 1 and 2 come back as the sector indices; the dialog is the only modal form
            // shown.
            Assert.Equal(new[] { "FormFlashMapping" }, Modal(() => Click(page, "buttonDlgErase_Click"), CheckRows(1, 2)));
            Assert.Equal(new[] { 1, 2 }, page.m_AEraseSectorIndexs);
            Modal(() => Click(page, "buttonDlgErase_Click"), CheckRows());
            Assert.Null(page.m_AEraseSectorIndexs);

            // A device of another series is selected, which offers block erase with its own radio,
            // button and index field.
            page = Page(ShareParameter.MCUSERIALS.AT32F435);
            Get<RadioButton>(page, "radioButton_SelectBlock").Checked = true;
            Modal(() => Click(page, "buttonDLGBlockErase_Click"), CheckRows(1));
            Assert.Equal(new[] { 1 }, page.m_AEraseBlockIndexs);
        }

        [Fact]
        public void SlibSectorsAreRefusedAndDisablingSlibNeedsAPassword()
        {
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F403A);
            // Enables the security library on the connected device; the finally block disables it
            // with the same first value so later tests on the shared device start without it.
            Assert.Equal(0, ATBLLIB.ATBL_EnableSlib(Get<CCom>(s_main, "m_obSelectedCCom").m_hHandle, 0x12345678, 10, 15, 20));
            try
            {
                // The page is rebuilt after enabling so it reconnects and reads the device's new
                // state.
                page = Page(ShareParameter.MCUSERIALS.AT32F403A);
                Get<RadioButton>(page, "radioButtonSelection").Checked = true;
                // Checking row 12, which lies in the enabled library range, brings a message
                // naming the sector after the dialog, and the selection is left null.
                Assert.Equal(new[] { "FormFlashMapping", "Sector12 " + Text("Info_Slib_OperateSector_InSlib") },
                    Modal(() => Click(page, "buttonDlgErase_Click"), CheckRows(12)));
                Assert.Null(page.m_AEraseSectorIndexs);

                Get<RadioButton>(page, "radioButton_DisableSlib").Checked = true;
                Get<TextBox>(page, "textBox_SlibPassword").Text = "";
                // An empty password is refused with its message and the page stays current instead
                // of moving on.
                Assert.Equal(new[] { Text("Info_Slib_Password_Null") }, Modal(() => Click(page, "buttonNext_Click")));
                Assert.Equal(FormMain.ChildFormType.OPERATION, ChildType());
            }
            finally
            {
                ATBLLIB.ATBL_DisableSlib(Get<CCom>(s_main, "m_obSelectedCCom").m_hHandle, 0x12345678);
            }
        }

        /// <summary>
        /// Builds one Intel HEX record: length, 16-bit address high then low, type, data, and a
        /// checksum making the byte sum zero. For type 4, address 0 and data 08 00 the sum is 0x0E,
        /// the checksum 0xF2, giving ":020000040800F2".
        /// </summary>
        internal static string Ihex(int type, uint addr, byte[] data)
        {
            List<byte> b = new List<byte> { (byte)data.Length, (byte)(addr >> 8), (byte)addr, (byte)type };
            b.AddRange(data);
            b.Add((byte)-b.Sum(x => x));
            return ":" + string.Concat(b.Select(x => x.ToString("X2")));
        }

        /// <summary>
        /// Builds one S-record of the given type, which has type + 1 address bytes written high to
        /// low, so S1 has two, S2 three, S3 four. The count byte covers address, data and checksum:
        /// 16 data bytes in S3 give 16 + 3 + 2 = 21.
        /// </summary>
        static string Srec(int type, uint addr, byte[] data)
        {
            List<byte> b = new List<byte> { (byte)(data.Length + type + 2) };
            for (int i = type; i >= 0; i--)
                b.Add((byte)(addr >> (8 * i)));
            b.AddRange(data);
            // The checksum is the ones' complement of the sum of count, address and data bytes.
            b.Add((byte)~b.Sum(x => x));
            return "S" + type + string.Concat(b.Select(x => x.ToString("X2")));
        }

        [Fact]
        public void DownloadFilesLoadEachRecordLayoutWithItsBytesAndAddress()
        {
            // The message resources are registered first because OpenDownloadFile may look up
            // message texts.
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            // 0x11000 bytes, each i * 7 truncated to a byte, so the pattern is not a simple ramp
            // and misplaced records would change the compared bytes.
            byte[] data = Enumerable.Range(0, 0x11000).Select(i => (byte)(i * 7)).ToArray();
            // S1 records from address zero, S2 records, S3 records of 28 bytes past 64 KiB, and an
            // Intel HEX segment at 0x80000000, each opened as the operation page opens its files.
            foreach (var (name, type, addr, length, step) in new[] { ("s1.s19", 1, 0u, 64, 16), ("s2.s19", 2, 0x12340u, 64, 16),
                ("big.s19", 3, 0x08000000u, data.Length, 0x1C), ("high.hex", 0, 0x80000000u, 64, 16) })
            {
                // Cuts the first length bytes into records of step bytes, rounding the count up:
                // 0x11000 bytes in 28-byte records give 2487 records, the last of 24 bytes.
                var records = Enumerable.Range(0, (length + step - 1) / step).Select(i => data.Skip(i * step).Take(Math.Min(step, length - i * step)).ToArray());
                SFileInfo info = new SFileInfo { FilePath = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "OperationTests")).FullName, name) };
                // The HEX file opens with an extended linear address record holding the upper 16
                // bits of addr, then data records at offsets from zero, then the end-of-file
                // record.
                File.WriteAllLines(info.FilePath, type == 0
                    ? new[] { Ihex(4, 0, new[] { (byte)(addr >> 24), (byte)(addr >> 16) }) }.Concat(records.Select((r, i) => Ihex(0, (uint)(i * step), r))).Concat(new[] { ":00000001FF" })
                    : records.Select((r, i) => Srec(type, addr + (uint)(i * step), r)));
                bool opened = false;
                // No message box may appear while the file is read; the file must open, report
                // addr as its start and hold the first length bytes of data in order across its
                // parts.
                Assert.Empty(Modal(() => opened = FormOperation.OpenDownloadFile(ref info)));
                Assert.True(opened, name);
                Assert.Equal(addr, info.StartAddress);
                Assert.Equal(data.Take(length), info.partInfo.SelectMany(p => p.pData.Take(p.PartSize)));
            }
        }

        /// <summary>
        /// A file of 16 bytes at addr (a .bin has no address) in the format of its extension.
        /// </summary>
        static string Firmware(string name, uint addr)
        {
            // A folder of its own: Mono's file dialog can deadlock making thumbnails of images.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "OperationTests")).FullName, name);
            // Sixteen bytes 0 to 15, written raw, as one HEX data record after an extended address
            // record, or as one S3 record.
            byte[] data = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray();
            if (name.EndsWith(".bin"))
            {
                File.WriteAllBytes(path, data);
            }
            else if (name.EndsWith(".hex"))
            {
                // The data record takes only the low 16 bits of addr; the upper 16 bits come from
                // the preceding type 4 record.
                File.WriteAllLines(path, new[] { Ihex(4, 0, new[] { (byte)(addr >> 24), (byte)(addr >> 16) }), Ihex(0, addr, data), ":00000001FF" });
            }
            else
            {
                // Count is 16 + 5: four address bytes, sixteen data bytes and the checksum.
                List<byte> b = new List<byte> { (byte)(data.Length + 5), (byte)(addr >> 24), (byte)(addr >> 16), (byte)(addr >> 8), (byte)addr };
                b.AddRange(data);
                b.Add((byte)~b.Sum(x => x));
                // An S7 end record follows the data record.
                File.WriteAllLines(path, new[] { "S3" + string.Concat(b.Select(x => x.ToString("X2"))), "S70500000000FA" });
            }
            return path;
        }

        /// <summary>
        /// Adds a file as the user does: its name typed into the file dialog, a .bin's address
        /// chosen in BinFileAddressForm.
        /// </summary>
        static List<string> AddFile(FormOperation page, string path, string binAddress = null)
        {
            // The file dialog is recognised by type name; its second ComboBox takes the typed path
            // and its Open button is pressed.
            return Modal(() => Click(page, "button_AddFile_Click"), f =>
            {
                if (f is BinFileAddressForm)
                {
                    // binAddress is selected as an item, so it has to be one of the combo box
                    // entries.
                    Get<ComboBox>(f, "comboBoxAddress").SelectedItem = binAddress;
                    Get<Button>(f, "btn_OK").PerformClick();
                }
                else if (f.GetType().Name == "DialogForm")
                {
                    f.Controls.Cast<Control>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
                    f.Controls.OfType<Button>().First(c => c.Text == "Open").PerformClick();
                }
            });
        }

        static FormOperation DownloadPage(params string[] files)
        {
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F403A, "Download");
            // Writing a file first creates the temporary folder, which becomes the download path
            // the file dialog opens in.
            CConfig.SetDownloadPath(Path.GetDirectoryName(Firmware("a.hex", 0x08000000)));
            // Deletes until the static list is empty, since files added by earlier tests persist
            // on it.
            while (FormOperation.listFileInfo.Count > 0)
                Click(page, "button_DeleteFile_Click");
            foreach (string file in files)
                AddFile(page, file);
            // These options are cleared so that Next checks only what each test sets.
            foreach (string box in new[] { "cbox_writeSN", "checkBoxUserSystemData", "checkBoxEnableFAP", "checkBoxJump", "checkBox_EnableSlib" })
                Get<CheckBox>(page, box).Checked = false;
            return page;
        }

        [Fact]
        public void DownloadFileListAddsDeletesAndIsKeptInConfig()
        {
            FormOperation page = DownloadPage(Firmware("a.hex", 0x08000000), Firmware("b.s19", 0x08001000), Firmware("c.srec", 0x08002000));
            // Only the .bin asks for an address after the file dialog; the other formats carry
            // their own.
            Assert.Equal(new[] { "DialogForm", "BinFileAddressForm" }, AddFile(page, Firmware("d.bin", 0), "08003000"));
            Assert.Equal(4, Get<ListView>(page, "listView_MultiFileList").Items.Count);
            // Start addresses are kept in the order files were added.
            Assert.Equal(new uint[] { 0x08000000, 0x08001000, 0x08002000, 0x08003000 }, FormOperation.m_listStartAddress);

            // With no row selected, Delete removes the last file.
            Click(page, "button_DeleteFile_Click");
            // Saves the list to configuration, then empties the static lists so the rebuilt page
            // can only get its files back from configuration.
            Call(page, "SaveConfigs");
            FormOperation.listFileInfo.Clear();
            FormOperation.m_listFilePath.Clear();
            FormOperation.m_listStartAddress.Clear();
            page = Page(ShareParameter.MCUSERIALS.AT32F403A, "Download");
            Assert.Equal(3, Get<ListView>(page, "listView_MultiFileList").Items.Count);
            Assert.Equal(new uint[] { 0x08000000, 0x08001000, 0x08002000 }, FormOperation.m_listStartAddress);
        }

        [Fact]
        public void DownloadWithoutFAPAsksFirstAndKeepsDontShowAgain()
        {
            FormOperation page = DownloadPage(Firmware("a.hex", 0x08000000));
            // The FAP notice is switched on so Next shows it even though an earlier test may have
            // turned it off.
            CConfig.SetFAPMessageShow(true);
            List<string> shown = Modal(() => Click(page, "buttonNext_Click"), f =>
            {
                Get<CheckBox>(f, "checkBox_showagain").Checked = true;
                Get<Button>(f, "button_Cancel").PerformClick();
            });
            Assert.Equal(new[] { "FAPMessageBox" }, shown);
            // Ticking the checkbox and cancelling clears the setting and leaves the page current.
            Assert.False(CConfig.GetFAPMessageShow());
            Assert.Equal(FormMain.ChildFormType.OPERATION, ChildType());
        }

        [Fact]
        public void HarmlessMistakesShowTheirMessageAndStayOnThePage()
        {
            FormOperation page = DownloadPage();
            CConfig.SetFAPMessageShow(false);
            // Next with no file in the list shows the missing-file message.
            Assert.Equal(new[] { Text("Info_Operation_Download_File") }, Modal(() => Click(page, "buttonNext_Click")));

            AddFile(page, Firmware("a.hex", 0x08000000));
            Get<CheckBox>(page, "cbox_writeSN").Checked = true;
            // Each of these three forms is refused with the same message; the eight-digit form set
            // after them is accepted.
            foreach (string address in new[] { "20000000", "0x0800F000", "10800F000" })
            {
                Get<TextBox>(page, "textBox_SNAddr").Text = address;
                Assert.Equal(new[] { Text("SN_Addr_Invalid_Info") }, Modal(() => Click(page, "buttonNext_Click")));
            }
            Get<TextBox>(page, "textBox_SNAddr").Text = "0800F000";
            Get<TextBox>(page, "textBox_SNStep").Text = "";
            Assert.Equal(new[] { Text("Info_SN_Null_Error") }, Modal(() => Click(page, "buttonNext_Click")));
            Get<TextBox>(page, "textBox_SNStep").Text = "1";

            Get<CheckBox>(page, "cbox_writeSN").Checked = false;
            Get<CheckBox>(page, "checkBox_EnableSlib").Checked = true;
            Get<TextBox>(page, "textBox_SlibPassword").Text = "";
            Assert.Equal(new[] { Text("Info_Slib_Password_Null") }, Modal(() => Click(page, "buttonNext_Click")));

            // Selecting erase then selected sectors with no sectors chosen gives its own message.
            Get<RadioButton>(page, "radioButtonErase").Checked = true;
            Get<RadioButton>(page, "radioButtonSelection").Checked = true;
            page.m_AEraseSectorIndexs = null;
            Assert.Equal(new[] { Text("Info_Operation_Erase_Sector") }, Modal(() => Click(page, "buttonNext_Click")));
            Assert.Equal(FormMain.ChildFormType.OPERATION, ChildType());
        }

        [Fact]
        public void ProtectionDialogFollowsTheEraseProgramEntryOnAT32A423()
        {
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F455, "Protection");
            CDevice device = Get<CBootLoader>(page, "m_obBootLoader").m_ObDevice;
            // The device's series is overwritten through its property so the page applies that
            // series' protection rules without such a device being attached.
            typeof(CDevice).GetProperty("m_MCUSerials").SetValue(device, ShareParameter.MCUSERIALS.AT32A423);
            Get<ComboBox>(page, "comboBoxProtectionED").SelectedIndex = 1;
            Click(page, "comboBoxProtectionED_SelectionChangeCommitted");
            // Enable gives level 1, level 2, erase/program protect.
            foreach (int index in new[] { 2, 1 })
            {
                Get<ComboBox>(page, "comboBoxProtectionRW").SelectedIndex = index;
                Click(page, "comboBoxProtectionRW_SelectionChangeCommitted");
                // Index 2 enables the protection dialog button; going back to index 1 disables it
                // again.
                Assert.Equal(index == 2, Get<Button>(page, "buttonDlgProtection").Enabled);
            }
        }

        [Fact]
        public void DownloadHandsTheAdvancedSerialNumberToTheNextRun()
        {
            FormOperation page = DownloadPage(Firmware("a.hex", 0x08000000));
            CConfig.SetFAPMessageShow(false);
            Get<CheckBox>(page, "cbox_writeSN").Checked = true;
            Get<TextBox>(page, "textBox_SNAddr").Text = "0800F000";
            Get<TextBox>(page, "textBox_SNStep").Text = "3";
            Get<TextBox>(page, "textBox_SNNum").Text = "1234ABCD";
            Modal(() =>
            {
                // Next switches to the progress page but does not show it, so its handle is forced
                // and its Load handler called to start the run, and events are pumped until the
                // run returns to the operation page.
                Click(page, "buttonNext_Click");
                // The progress page, never shown here, starts its run as its Load does.
                Form progress = Get<Form>(s_main, "m_obChildForm");
                Assert.NotEqual(IntPtr.Zero, progress.Handle);
                Call(progress, "FormProgress_Load", null, EventArgs.Empty);
                while (ChildType() == FormMain.ChildFormType.PROGRESS)
                    Application.DoEvents();
            });
            // After one run the hex serial number is advanced by its step: 0x1234ABCD + 3 =
            // 0x1234ABD0.
            Assert.Equal("1234ABD0", Get<TextBox>(Get<FormOperation>(s_main, "m_obChildForm"), "textBox_SNNum").Text);
        }

        [Fact]
        public void NextStartsTheChosenOperationOnTheProgressPage()
        {
            FormOperation page = Page(ShareParameter.MCUSERIALS.AT32F403A);
            Get<RadioButton>(page, "radioButtonErase").Checked = true;
            Get<RadioButton>(page, "radioButtonAll").Checked = true;
            // Erasing all sectors asks nothing and moves to the progress page with an erase
            // operation on the bootloader.
            Assert.Empty(Modal(() => Click(page, "buttonNext_Click")));
            Assert.Equal(FormMain.ChildFormType.PROGRESS, ChildType());
            Assert.IsType<CErase>(Get<CCom>(s_main, "m_obSelectedCCom").m_ObBootLoader.m_ObOperation);
        }

        [Fact]
        public void APathTooLongForItsShortFileNameIsShortenedAsFarAsItGoes()
        {
            // Each folder name after the drive and the file name are each replaced by "..". The
            // 14-character path becomes 11 characters, still above the limit of 10, and is
            // returned as it is.
            Assert.Equal(@"C:\..\..\..", ShareParameter.FilePathLengthProcess(@"C:\aa\bb\f.bin", 10));
        }
    }
}
