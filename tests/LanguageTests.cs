/*
 * Switches the interface language on the connection page and checks that page texts, combo items
 * and message strings follow it, then switches back to English. Choose sets the index and calls
 * the private commit handler itself, because setting SelectedIndex from code does not raise
 * SelectionChangeCommitted. The handler rebuilds the page, so the page is looked up again
 * afterwards.
 */
using System;
using System.Globalization;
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
    public class LanguageTests
    {
        static FormConnection Page(FormMain main)
        {
            // Single fails if the main window holds no connection page or holds more than one.
            return main.Controls.Find("panel1", false)[0].Controls.OfType<FormConnection>().Single();
        }

        // Picks a language in the page's combo as a user does: the handler rebuilds the page.
        static FormConnection Choose(FormMain main, int index)
        {
            var page = Page(main);
            var combo = (ComboBox)page.Controls.Find("comboBoxLanguage", true)[0];
            combo.SelectedIndex = index;
            typeof(FormConnection).GetMethod("comboBoxLanguage_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page, new object[] { combo, EventArgs.Empty });
            return Page(main);
        }

        static string Text(Control page, string name)
        {
            return page.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void ChineseChosenOnConnectionPageTranslatesPageAndMessagesAndEnglishComesBack()
        {
            // The thread's UI culture is saved because choosing a language changes it; the finally
            // restores it along with the en-US language, so later tests see English.
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            var main = new FormMain();
            try
            {
                var page = Choose(main, 1);
                Assert.Equal("zh-CN", CConfig.GetLanguage());
                Assert.Equal("下一步 >", Text(page, "buttonNext"));
                Assert.Equal("奇校验", ((ComboBox)page.Controls.Find("comboBoxParity", true)[0]).Items[0]);
                Assert.Equal("错误", CInfoStringName.GetInfoString("Messagebox_Error_Info"));
                // Every key has its Chinese text, not the English fallback.
                var zh = new System.Resources.ResourceManager("ElroNex.MainResource", typeof(MainResource).Assembly)
                    .GetResourceSet(new CultureInfo("zh-CN"), true, false);
                // Treats every constant string of CInfoStringName as a resource key; the set was
                // read with tryParents false, so a key missing from zh-CN returns null rather than
                // the neutral text.
                foreach (var key in typeof(CInfoStringName).GetFields().Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)))
                {
                    Assert.NotNull(zh.GetObject(key));
                }

                page = Choose(main, 0);
                Assert.Equal("en-US", CConfig.GetLanguage());
                Assert.Equal("Next >", Text(page, "buttonNext"));
                Assert.Equal("ODD", ((ComboBox)page.Controls.Find("comboBoxParity", true)[0]).Items[0]);
                Assert.Equal("Error", CInfoStringName.GetInfoString("Messagebox_Error_Info"));
            }
            finally
            {
                main.SetLanguage("en-US");
                Thread.CurrentThread.CurrentUICulture = ui;
                // As in StartTests: each page built starts the version check; let it fail first.
                Thread.Sleep(3000);
            }
        }
    }
}
