/*
 * Turns on double-buffered painting for a ListView so that redrawing its items flickers less.
 */
using System.Windows.Forms;

namespace ElroNex
{
    class DoubleBufferListView: ListView
    {
        public DoubleBufferListView()
        {
            //下面此句将双缓冲设为 true
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }
    }
}
