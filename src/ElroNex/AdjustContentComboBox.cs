/*
 * Widens a combo box's drop-down list on each opening so the longest item fits. On opening, it
 * measures every non-null item's trimmed text in the control's font. The list width becomes the
 * larger of the control width and the widest item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Drawing.Drawing2D;

namespace ElroNex
{
    class AdjustContentComboBox : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            AdjustComboBoxDropDownListWidth();
        }

        private void AdjustComboBoxDropDownListWidth()
        {
            // Only the Graphics created here is disposed in finally; the font is the control's own
            // and stays with it.
            Graphics graphics = null;
            Font font = null;
            try
            {
                int width = this.Width;
                graphics = this.CreateGraphics();
                font = this.Font;

                int newWidth;
                foreach (object s in Items)
                {
                    if (s != null)
                    {
                        newWidth = (int)graphics.MeasureString(s.ToString().Trim(), font).Width;    //此处関数MeasureString参数应为string
                        if (width < newWidth)
                        {
                            // Example: control 120 px wide, widest item measures 180.4 px, cast to
                            // 180, so the list becomes 180 px; if every item is narrower, the list
                            // keeps the control's width.
                            width = newWidth;
                        }
                    }
                }
                // Any exception before this line leaves the previous DropDownWidth unchanged,
                // because the empty catch swallows it.
                this.DropDownWidth = width;
            }
            catch { }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
    }
}
