using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// Defines a column type to display cells that can be checked
    /// and disabled.
    /// </summary>
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
        {
            // New rows clone this template, so every cell in the column is a
            // DataGridViewDisableCheckBoxCell.
            CellTemplate = new DataGridViewDisableCheckBoxCell();
        }
    }
}
