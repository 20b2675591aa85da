/*
 * A modal picker of sectors or blocks for one kind of operation, filled from the bootloader's
 * device mapping; the result goes back through fields on the owning FormOperation. The constructor
 * sets up the MapingList for the dialog's type before adding items: a reduced column set and group
 * checking for EPP, a bank-3 size when the device has one, or block items for BLOCKERASE. On OK,
 * upload and both erase kinds first pass CheckedInSlib, with block numbers expanded to sectors,
 * and the owner's field is written only when that check passes. Cancel writes nothing to the
 * owner.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// The flash map with a check box per sector (per block for BLOCKERASE). OK hands the checked
    /// numbers to the owner page's field for the dialog's type, null when none is checked.
    /// </summary>
    public class FormFlashMapping : Form
    {
        public enum FormType { UPLOAD, ERASE, BLOCKERASE, ERASEPROGRAMPROTECTION }

        private CBootLoader m_obBootLoader;
        private FormType m_emType;
        /// <summary>
        /// SLIB bounds and status as the caller passed them; only CheckedInSlib reads them.
        /// </summary>
        private int m_slibStartSector;
        private int m_slibStartDataSector;
        private int m_slibEndSector;
        private int m_slibStatus;

        private IContainer components;
        private MapingList mapingList;
        private CheckBox checkBoxAll;
        private Button button_OK;
        private Button button_Cancel;

        public FormFlashMapping(CBootLoader obBootLoader, FormType emType, int slibStartSector, int slibStartDataSector, int slibEndSector, int slibStatus)
        {
            InitializeComponent();
            m_obBootLoader = obBootLoader;
            m_emType = emType;
            m_slibStartSector = slibStartSector;
            m_slibStartDataSector = slibStartDataSector;
            m_slibEndSector = slibEndSector;
            m_slibStatus = slibStatus;

            mapingList.CheckBoxes = true;
            if (emType == FormType.ERASEPROGRAMPROTECTION)
            {
                // Only the W (EPP) column matters here. One EPP bit covers a group of sectors:
                // with a handler set, MapingList checks the whole group with the clicked sector.
                mapingList.RemoveColumnR();
                mapingList.SetItemCheckedDelegate(delegate { });
            }
            if (emType == FormType.BLOCKERASE)
            {
                // Block items replace sector items for this type, so OK reads getBlockCheckedIndex
                // rather than getCheckedIndex.
                mapingList.AddBlockItems(obBootLoader, obBootLoader.m_ObDevice.m_BlockSize);
            }
            else
            {
                // The bank-3 size is set before AddItems, so it is in place when the items are
                // added.
                if (obBootLoader.m_ObDevice.m_haveBank3)
                {
                    mapingList.SetBank3Size((int)obBootLoader.m_ObDevice.m_Bank3Size);
                }
                mapingList.AddItems(obBootLoader);
            }
        }

        /// <summary>
        /// While the SLIB is enabled (status 1), its sectors cannot be erased, and its code sectors
        /// (before the start data sector) cannot be read. Shows the message and returns true for
        /// the first checked sector that falls there.
        /// </summary>
        private bool CheckedInSlib(int[] aSectors)
        {
            if (m_slibStatus != 1 || aSectors == null)
                return false;
            // For UPLOAD only the code sectors are refused. With start 2, start data 5 and end 9,
            // iLast is min(9, 4) = 4, so sectors 2..4 are refused and 5..9 pass. ERASE and
            // BLOCKERASE refuse all of 2..9. When the data start equals the start sector, iLast
            // falls below it and nothing is refused.
            int iLast = m_emType == FormType.UPLOAD ? Math.Min(m_slibEndSector, m_slibStartDataSector - 1) : m_slibEndSector;
            foreach (int iSector in aSectors)
            {
                if (iSector >= m_slibStartSector && iSector <= iLast)
                {
                    MessageBox.Show("Sector" + iSector.ToString() + " " + CInfoStringName.GetInfoString("Info_Slib_OperateSector_InSlib"),
                        CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Stops at the first hit, so one message appears even when several checked
                    // sectors fall in the SLIB.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The sectors that the checked blocks cover; block n holds sectors n*k to n*k+k-1.
        /// </summary>
        private int[] BlockSectors(int[] aBlocks)
        {
            if (aBlocks == null)
                return null;
            // Sectors per block. For example, a block four times the sector size gives k = 4, so
            // block 3 expands to sectors 12..15.
            int k = (int)(m_obBootLoader.m_ObDevice.m_BlockSize / m_obBootLoader.m_ObDevice.m_ISectorSize);
            List<int> sectors = new List<int>();
            foreach (int iBlock in aBlocks)
                for (int i = 0; i < k; i++)
                    sectors.Add(iBlock * k + i);
            return sectors.ToArray();
        }

        private void checkBoxAll_CheckedChanged(object sender, EventArgs e)
        {
            mapingList.CheckAll(checkBoxAll.Checked);
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // The dialog must be shown with a FormOperation as its Owner for this cast and the
            // field writes below.
            FormOperation owner = (FormOperation)this.Owner;
            switch (m_emType)
            {
                case FormType.UPLOAD:
                    // Returning here keeps the dialog open and leaves the owner's field unchanged,
                    // so the user can uncheck sectors and press OK again.
                    if (CheckedInSlib(mapingList.getCheckedIndex()))
                        return;
                    owner.m_AUploadSectorIndexs = mapingList.getCheckedIndex();
                    break;
                case FormType.ERASE:
                    if (CheckedInSlib(mapingList.getCheckedIndex()))
                        return;
                    owner.m_AEraseSectorIndexs = mapingList.getCheckedIndex();
                    break;
                case FormType.BLOCKERASE:
                    // The SLIB bounds are in sectors, so checked blocks are expanded for the test,
                    // while the owner still receives block numbers.
                    if (CheckedInSlib(BlockSectors(mapingList.getBlockCheckedIndex())))
                        return;
                    owner.m_AEraseBlockIndexs = mapingList.getBlockCheckedIndex();
                    break;
                case FormType.ERASEPROGRAMPROTECTION:
                    // EPP selections skip the SLIB check and go straight to the owner.
                    owner.m_AEPPSectorIndexs = mapingList.getCheckedIndex();
                    break;
            }
            // DialogResult OK is set only on this path, which lets the caller tell OK apart from
            // Cancel or the close box.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormFlashMapping));
            this.mapingList = new MapingList();
            this.checkBoxAll = new CheckBox();
            this.button_OK = new Button();
            this.button_Cancel = new Button();
            this.SuspendLayout();
            // 
            // mapingList
            // 
            resources.ApplyResources(this.mapingList, "mapingList");
            this.mapingList.Name = "mapingList";
            // 
            // checkBoxAll
            // 
            resources.ApplyResources(this.checkBoxAll, "checkBoxAll");
            this.checkBoxAll.Name = "checkBoxAll";
            this.checkBoxAll.UseVisualStyleBackColor = true;
            this.checkBoxAll.CheckedChanged += new EventHandler(this.checkBoxAll_CheckedChanged);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            // 
            // FormFlashMapping
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mapingList);
            this.Controls.Add(this.checkBoxAll);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFlashMapping";
            this.ResumeLayout(false);
        }
    }
}
