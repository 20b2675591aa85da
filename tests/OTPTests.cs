/*
 * Exercises the FormOTPProgramme grid against a connected device: what it reads, what Apply writes
 * and locks, how Save and Load round-trip, and how a bad cell is refused. Each test connects
 * through Connect455, opens a fresh page that reads the device when it is built, reaches the
 * private grid and handlers through reflection, and closes the com in a finally. Rows are 32 bytes
 * apart, starting at 0x1FFFE400. Column 0 holds the address, columns 1 to 8 the eight hex words,
 * column 9 the lock and column 10 the WRITE mark, as the assertions show.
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
    public class OTPTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // The AT32F455, third USB DFU device of the stand-in, connected as the connection page does.
        private static CCom Connect455()
        {
            // Registers the string resource, so that GetInfoString in the last test has texts to
            // compare against.
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            CComManager.SetInterfaceType(Protocol.USB_BL);
            // Port 3 is built directly instead of being taken from the com list, and each of Open,
            // Connect and InitDevice must return 0.
            CCom com = new CCom(3, Protocol.USB_BL);
            Assert.Equal(0, com.Open());
            Assert.Equal(0, com.m_ObBootLoader.Connect());
            Assert.Equal(0, com.m_ObBootLoader.InitDevice());
            return com;
        }

        private static FormOTPProgramme Open(CCom com)
        {
            FormOTPProgramme page = new FormOTPProgramme(com);
            page.Show();
            return page;
        }

        /// <summary>
        /// The grid is a private field of the page and is read through reflection.
        /// </summary>
        private static DataGridView Grid(FormOTPProgramme page) => (DataGridView)page.GetType().GetField("dataGridView_OTP", Any).GetValue(page);

        /// <summary>
        /// Handlers are called by name with a null sender, as a click without its event source.
        /// </summary>
        private static void Click(FormOTPProgramme page, string handler) => page.GetType().GetMethod(handler, Any).Invoke(page, new object[] { null, EventArgs.Empty });

        // Runs act while answering the modal boxes it opens: each file dialog gets the next path and
        // OK (Mono's dialog form, reached through its owner), each message box is closed.
        internal static void Answering(Action act, params string[] paths)
        {
            // Paths are handed out in order, one for each file dialog, so callers list them in the
            // order the page opens its dialogs; a dialog beyond the supplied paths makes Dequeue
            // throw.
            Queue<string> queue = new Queue<string>(paths);
            EventHandler idle = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "DialogForm")
                    {
                        // The field names are those of Mono's FileDialog; on another WinForms,
                        // GetField returns null and this line fails.
                        object dlg = f.GetType().GetField("owner", Any).GetValue(f);
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dlg)).Text = queue.Dequeue();
                        ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(dlg)).PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        // Message boxes are closed rather than answered, because no test here
                        // depends on their answer.
                        f.Close();
                    }
                }
            };
            Application.Idle += idle;
            try { act(); } finally { Application.Idle -= idle; }
        }

        /// <summary>
        /// Reads cells 0 to 9, from the address to the lock, as strings; the WRITE column 10 is
        /// left out.
        /// </summary>
        private static string[] Row(DataGridView grid, int row) => Enumerable.Range(0, 10).Select(c => grid.Rows[row].Cells[c].Value.ToString()).ToArray();

        [Fact]
        public void PageShowsTheDeviceWordsAndLocks()
        {
            CCom com = Connect455();
            try
            {
                IntPtr h = com.m_ObBootLoader.m_hHandle;
                // Row 2 begins at 0x1FFFE400 + 2 * 32 = 0x1FFFE440; bytes 11 22 33 44 are shown as
                // 44332211 because the cell reads the word little-endian.
                Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(h, 0x1FFFE400 + 2 * 32, new byte[] { 0x11, 0x22, 0x33, 0x44 }, 4, 0));
                // Writing 0 to byte 2 after 0x1FFFF500 marks row 2 locked, while row 3 is left as
                // it was and shows unlocked.
                Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(h, 0x1FFFF500 + 2, new byte[] { 0x00 }, 1, 0));

                FormOTPProgramme page = Open(com);
                DataGridView grid = Grid(page);
                // 128 rows of 32 bytes cover 4096 bytes from 0x1FFFE400.
                Assert.Equal(128, grid.Rows.Count);
                Assert.Equal("0x1FFFE440", grid.Rows[2].Cells[0].Value);
                Assert.Equal("44332211", grid.Rows[2].Cells[1].Value);
                Assert.Equal(true, grid.Rows[2].Cells[9].Value);
                Assert.Equal(false, grid.Rows[3].Cells[9].Value);
                page.Close();
            }
            finally { com.Close(); }
        }

        [Fact]
        public void WriteChangesTheMarkedRowsAndLocksTheLockedOnes()
        {
            CCom com = Connect455();
            try
            {
                FormOTPProgramme page = Open(com);
                DataGridView grid = Grid(page);
                // Row 10 changes its first word and is marked WRITE; row 11 changes its last word
                // and is locked and marked WRITE; row 12 is edited but not marked, so it keeps
                // FFFFFFFF.
                grid.Rows[10].Cells[1].Value = "CAFEF00D";
                grid.Rows[10].Cells[10].Value = true;
                grid.Rows[11].Cells[8].Value = "01020304";
                grid.Rows[11].Cells[9].Value = true;
                grid.Rows[11].Cells[10].Value = true;
                grid.Rows[12].Cells[1].Value = "12345678";   // not marked WRITE
                Click(page, "buttonApply_Click");
                page.Close();

                byte[] word = new byte[4];
                Assert.Equal(0, ATBLLIB.ATBL_UPLOAD(com.m_ObBootLoader.m_hHandle, 0x1FFFE400 + 10 * 32, word, 4));
                // CAFEF00D reads back as bytes 0D F0 FE CA, the same little-endian order the grid
                // uses.
                Assert.Equal(new byte[] { 0x0D, 0xF0, 0xFE, 0xCA }, word);

                page = Open(com);
                grid = Grid(page);
                Assert.Equal("CAFEF00D", grid.Rows[10].Cells[1].Value);
                // Row 10 was written but not locked, so its lock stays false after reloading.
                Assert.Equal(false, grid.Rows[10].Cells[9].Value);
                Assert.Equal("01020304", grid.Rows[11].Cells[8].Value);
                Assert.Equal(true, grid.Rows[11].Cells[9].Value);
                Assert.Equal("FFFFFFFF", grid.Rows[12].Cells[1].Value);
                page.Close();
            }
            finally { com.Close(); }
        }

        [Fact]
        public void SavedFilesLoadBackToTheSameGrid()
        {
            CCom com = Connect455();
            string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
            string lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            try
            {
                FormOTPProgramme page = Open(com);
                DataGridView grid = Grid(page);
                grid.Rows[20].Cells[3].Value = "A1B2C3D4";
                grid.Rows[20].Cells[10].Value = true;   // marked WRITE, not LOCK: saved unlocked
                grid.Rows[21].Cells[9].Value = true;
                grid.Rows[21].Cells[10].Value = true;
                // The save click opens two dialogs in turn, which get the data path and then the
                // lock path.
                Answering(() => Click(page, "buttonSaveFile_Click"), data, lockFile);
                // The grid is captured after saving and before closing, so the reload is compared
                // with exactly what was saved.
                string[][] saved = Enumerable.Range(0, grid.Rows.Count).Select(r => Row(grid, r)).ToArray();
                page.Close();

                page = Open(com);
                grid = Grid(page);
                // A fresh page reads the device, which was never written, so the edited cell is
                // back to FFFFFFFF and only the files hold the changes.
                Assert.Equal("FFFFFFFF", grid.Rows[20].Cells[3].Value);
                Answering(() => Click(page, "button_loadfile_Click"), data, lockFile);
                Assert.Equal(saved, Enumerable.Range(0, grid.Rows.Count).Select(r => Row(grid, r)).ToArray());
                page.Close();
            }
            finally { com.Close(); File.Delete(data); File.Delete(lockFile); }
        }

        [Fact]
        public void ACellThatIsNotHexIsRefusedWithItsMessage()
        {
            CCom com = Connect455();
            try
            {
                FormOTPProgramme page = Open(com);
                DataGridView grid = Grid(page);
                // G is not a hex digit, so Apply refuses the marked row and puts the data error in
                // label_Info; Answering closes the box it opens.
                grid.Rows[30].Cells[1].Value = "1234567G";
                grid.Rows[30].Cells[10].Value = true;
                Answering(() => Click(page, "buttonApply_Click"));
                Label info = (Label)page.GetType().GetField("label_Info", Any).GetValue(page);
                Assert.Equal(CInfoStringName.GetInfoString("Debug_Get_WriteData_Error_Info"), info.Text);
                page.Close();
            }
            finally { com.Close(); }
        }
    }
}
