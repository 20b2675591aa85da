/*
 * A user control that lists flash regions in a six-column list view: name, start address, end
 * address, size, an R flag from the bootloader's access protection status, and a W flag for EPP
 * protection. AddItems fills one row per mapping sector plus generated bank-3 sectors and then
 * refreshes the W column; AddBlockItems instead merges consecutive sectors into fixed-size block
 * rows. Both keep the bootloader for later EPP lookups. Check events are acted on only after a
 * mouse click: with a delegate set, the click is passed on and the rows returned for it follow its
 * state; without one, Shift-click checks a range. Checked rows are read back by parsing the number
 * in each row's name.
 */
using System;
using System.Windows.Forms;
using RenvaTix;
using System.Drawing;

namespace ElroNex
{
    public partial class MapingList : UserControl
    {
        public delegate void delegateItemChecked(object sender, ItemCheckedEventArgs e);
        /// <summary>
        /// Optional handler for user ticks; when set, it replaces the Shift-range behaviour in
        /// listViewMap_ItemChecked.
        /// </summary>
        private delegateItemChecked m_delegateItemChecked;
        /// <summary>
        /// Bootloader from the last AddItems or AddBlockItems call that passed the null checks;
        /// RefreshItemWValue and the click handler query it.
        /// </summary>
        private CBootLoader m_obBootloader;
        /// <summary>
        /// Set by a mouse click and cleared before the handler checks other rows, so checks made by
        /// code are not treated as clicks and do not cascade.
        /// </summary>
        private bool m_bMouseClick;
        private bool m_bColumnRExist = true;
        /// <summary>
        /// Subitem positions of the R and W columns; RemoveColumnR drops R and moves W from 5 to 4.
        /// </summary>
        private int m_iColumnRIndex = 4;
        private int m_iColumnWIndex = 5;

        /// <summary>
        /// Bank-3 rows start at this address and step by m_bank3SectorSize (4096 bytes); their
        /// names count up from m_bank3SectorBeginIndex.
        /// </summary>
        private int m_bank3Addr = 0x8400000;
        /// <summary>
        /// Bank-3 size in KB; while it stays 0, no bank-3 rows are added. For example, 256 gives
        /// 256*1024/4096 = 64 rows.
        /// </summary>
        private int m_bank3Size;
        private int m_bank3SectorBeginIndex = 32768;
        private int m_bank3SectorSize = 4096;

        /// <summary>
        /// Row of the previous clicked tick, used as the anchor for a Shift-click range; it starts
        /// at row 0.
        /// </summary>
        private int m_lastItemIndex = 0;

        public bool CheckBoxes
        {
            get
            {
                return this.listViewMap.CheckBoxes;
            }
            set
            {
                this.listViewMap.CheckBoxes = value;
            }
        }

        public MapingList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drops the R column and moves W down one place. Call it before adding rows: rows built
        /// afterwards skip the R subitem, so their W value lands at the new index.
        /// </summary>
        public void RemoveColumnR()
        {
            this.listViewMap.Columns.RemoveAt(m_iColumnRIndex);
            m_bColumnRExist = false;
            m_iColumnWIndex--;
        }

        /// <summary>
        /// True when every row is checked, and also when the list is empty (0 == 0).
        /// </summary>
        public bool GetAllCheckStatus()
        {
            if(listViewMap.CheckedItems.Count == listViewMap.Items.Count)
            {
                return true;
            }
            return false;
        }

        public void SetBank3Size(int size)
        {
            m_bank3Size = size;
        }

        public int GetItemsNum()
        {
            return listViewMap.Items.Count;
        }

        /// <summary>
        /// Rebuilds the list from the bootloader's sector map. It leaves the list untouched when
        /// the bootloader, its device or its mapping is null, but returns with an empty list if
        /// reading user system data fails.
        /// </summary>
        public void AddItems(CBootLoader obBootloader)
        {
            if (obBootloader == null || obBootloader.m_ObDevice == null||obBootloader.m_ObDevice.m_CMapping == null)
            {
                return;
            }

            m_obBootloader = obBootloader;

            listViewMap.Items.Clear();

            string strRStatus = "N";
            bool bEnable = false;
            // The R flag is the same for every row: Y on orange-red when access protection is on,
            // N on green otherwise.
            obBootloader.GetAccessProtectionStatus(out bEnable);
            strRStatus = bEnable ? "Y" : "N";
            Color colorRStatus = bEnable ? Color.OrangeRed : Color.Chartreuse;

            int[] aEPPIndex = null;
            // EPP data is read only while access protection is off; otherwise aEPPIndex stays null
            // and each row starts with W = N until RefreshItemWValue runs.
            if(bEnable == false)
            {
                if(0 != obBootloader.GetUserSystemData())
                {
                    return;
                }

                aEPPIndex = obBootloader.m_ObUserSystemData.GetEPPMapSectorIndex();
            }

            int iIndex = 0;
            listViewMap.BeginUpdate();
            foreach (Files.MAPPINGSECTOR obMappingSector in obBootloader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                ListViewItem listItem = new ListViewItem();
                // Needed so each subitem keeps its own back colour instead of the row's.
                listItem.UseItemStyleForSubItems = false;
                listItem.SubItems.Add("0x" + obMappingSector.dwStartAddress.ToString("X8"));
                // The end address is inclusive: start 0x08000000 with size 0x4000 gives
                // 0x08003FFF, and the size cell reads 0x4000(16K).
                listItem.SubItems.Add("0x" + (obMappingSector.dwStartAddress + obMappingSector.dwSectorSize - 1).ToString("X8"));
                listItem.SubItems.Add("0x" + obMappingSector.dwSectorSize.ToString("X") + "(" + (obMappingSector.dwSectorSize / 1024).ToString() + "K)");
                //只读
                if(m_bColumnRExist)
                {
                    listItem.SubItems.Add(strRStatus, Color.Black, colorRStatus, this.Font);
                }
                //被EPP保护
                if(aEPPIndex!=null && Array.IndexOf(aEPPIndex,iIndex)!=-1)
                {
                    listItem.SubItems.Add("Y", Color.Black, Color.OrangeRed, this.Font);
                }
                else
                {
                    listItem.SubItems.Add("N", Color.Black, Color.Chartreuse, this.Font);
                }

                // Subitem 0 is the item's own text; it is filled last, after the other cells are
                // added.
                listItem.SubItems[0].Text = obMappingSector.Name;
                iIndex++;
                listViewMap.Items.Add(listItem);

            }
            // add block bank3
            int increaseAddr = 0;
            // The row count is m_bank3Size KB divided by the sector size. Each row covers its
            // start address up to start + 4095.
            for(int i=0;i<(m_bank3Size*1024/m_bank3SectorSize);i++)
            {
                ListViewItem listItem = new ListViewItem();
                listItem.UseItemStyleForSubItems = false;
                listItem.SubItems.Add("0x" + (m_bank3Addr + increaseAddr).ToString("X8"));
                increaseAddr += m_bank3SectorSize;
                listItem.SubItems.Add("0x" + (m_bank3Addr + increaseAddr - 1).ToString("X8"));
                listItem.SubItems.Add("0x" + m_bank3SectorSize.ToString("X") + "(" + (m_bank3SectorSize / 1024).ToString() + "K)");
                //只读
                if (m_bColumnRExist)
                {
                    listItem.SubItems.Add(strRStatus, Color.Black, colorRStatus, this.Font);
                }
                //被EPP保护
                listItem.SubItems.Add("N", Color.Black, Color.Chartreuse, this.Font);

                // These names feed getCheckedIndex, which parses the text after the first six
                // characters: Sector32768 gives 32768.
                listItem.SubItems[0].Text = "Sector" + (m_bank3SectorBeginIndex + i).ToString();
                iIndex++;
                listViewMap.Items.Add(listItem);
            }
            listViewMap.EndUpdate();

            // More than five columns means the R column is still present; each width is a fraction
            // of the control width.
            if (listViewMap.Columns.Count > 5)
            {
                listViewMap.Columns[0].Width = listViewMap.Width / 5;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 12;
                listViewMap.Columns[5].Width = listViewMap.Width / 13;
            }
            else
            {
                listViewMap.Columns[0].Width = listViewMap.Width / 5 + listViewMap.Width / 16;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 12;
            }
            // Overwrites the W cells with the EPP state looked up for the current row count.
            RefreshItemWValue();
        }
        /// <summary>
        /// Shows the map as blocks of uiBlockSize bytes, reading access protection and EPP data as
        /// AddItems does. Sectors are summed in order; a block starts at its first sector's address
        /// and is marked EPP if any of its sectors is. Rows are named Block0, Block1 and so on, and
        /// the W column is not refreshed afterwards.
        /// </summary>
        public void AddBlockItems(CBootLoader obBootloader,UInt32 uiBlockSize)
        {
            if (obBootloader == null || obBootloader.m_ObDevice == null || obBootloader.m_ObDevice.m_CMapping == null)
            {
                return;
            }

            m_obBootloader = obBootloader;

            listViewMap.Items.Clear();

            string strRStatus = "N";
            bool bEnable = false;
            obBootloader.GetAccessProtectionStatus(out bEnable);
            strRStatus = bEnable ? "Y" : "N";
            Color colorRStatus = bEnable ? Color.OrangeRed : Color.Chartreuse;

            int[] aEPPIndex = null;
            if (bEnable == false)
            {
                if (0 != obBootloader.GetUserSystemData())
                {
                    return;
                }

                aEPPIndex = obBootloader.m_ObUserSystemData.GetEPPMapSectorIndex();
            }

            UInt32 uiStartAddress = 0;
            UInt32 uiTotalSize = 0;
            Boolean bEppFlag = false;
            int iBlockNumIndex = 0;

            int iIndex = 0;
            listViewMap.BeginUpdate();
            foreach (Files.MAPPINGSECTOR obMappingSector in obBootloader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                // Zero marks that no block is in progress, so the next sector's address starts
                // one.
                if (uiStartAddress == 0)
                {
                    uiStartAddress = obMappingSector.dwStartAddress;
                }
                uiTotalSize += obMappingSector.dwSectorSize;
                if (aEPPIndex != null && Array.IndexOf(aEPPIndex, iIndex) != -1)
                {
                    bEppFlag = true;
                }

                // A block row is emitted only when the running total equals uiBlockSize exactly.
                // For example, 0x10000 blocks of 4K sectors take 16 sectors per row. Trailing
                // sectors that never reach the size add no row.
                if (uiTotalSize == uiBlockSize)
                {
                    ListViewItem listItem = new ListViewItem();
                    listItem.UseItemStyleForSubItems = false;
                    listItem.SubItems.Add("0x" + uiStartAddress.ToString("X8"));
                    listItem.SubItems.Add("0x" + (uiStartAddress + uiTotalSize - 1).ToString("X8"));
                    listItem.SubItems.Add("0x" + uiTotalSize.ToString("X") + "(" + (uiTotalSize / 1024).ToString() + "K)");
                    //只读
                    if (m_bColumnRExist)
                    {
                        listItem.SubItems.Add(strRStatus, Color.Black, colorRStatus, this.Font);
                    }
                    //被EPP保护
                    if (bEppFlag == true)
                    {
                        listItem.SubItems.Add("Y", Color.Black, Color.OrangeRed, this.Font);
                    }
                    else
                    {
                        listItem.SubItems.Add("N", Color.Black, Color.Chartreuse, this.Font);
                    }

                    listItem.SubItems[0].Text = "Block" + iBlockNumIndex.ToString();
                    iBlockNumIndex++;
                    listViewMap.Items.Add(listItem);

                    // Reset for the next block.
                    uiStartAddress = 0;
                    uiTotalSize = 0;
                    bEppFlag = false;
                }


                iIndex++;
                
            }
            listViewMap.EndUpdate();

            if (listViewMap.Columns.Count > 5)
            {
                listViewMap.Columns[0].Width = listViewMap.Width / 5;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 13;
                listViewMap.Columns[5].Width = listViewMap.Width / 13;
            }
            else
            {
                listViewMap.Columns[0].Width = listViewMap.Width / 5 + listViewMap.Width / 20;
                listViewMap.Columns[1].Width = listViewMap.Width / 5;
                listViewMap.Columns[2].Width = listViewMap.Width / 5;
                listViewMap.Columns[3].Width = listViewMap.Width / 5;
                listViewMap.Columns[4].Width = listViewMap.Width / 15;
            }
        }

        /// <summary>
        /// Recolours the W column for every row. User system data is read once if it is not yet
        /// loaded; if it is still null, every row shows N. Nothing happens before a bootloader has
        /// been set.
        /// </summary>
        public void RefreshItemWValue()
        {
            if (m_obBootloader != null)
            {
                int[] aEPPIndex = null;
                if (null == m_obBootloader.m_ObUserSystemData)
                {
                    m_obBootloader.GetUserSystemData();// EPP区域保护
                }
                if (null != m_obBootloader.m_ObUserSystemData)
                {
                    // The returned indexes are row positions and are compared against the running
                    // counter i below.
                    aEPPIndex = m_obBootloader.m_ObUserSystemData.GetEPPMapSectorIndex(GetItemsNum());
                }

                int i = 0;
                foreach (ListViewItem li in listViewMap.Items)
                {
                    if (null != aEPPIndex && Array.IndexOf(aEPPIndex, i) != -1)
                    {
                        //被EPP保护
                        li.SubItems[m_iColumnWIndex].BackColor = Color.OrangeRed;
                        li.SubItems[m_iColumnWIndex].Text = "Y";
                    }
                    else
                    {
                        //被EPP保护
                        li.SubItems[m_iColumnWIndex].BackColor = Color.Chartreuse;
                        li.SubItems[m_iColumnWIndex].Text = "N";
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Setting Checked raises ItemChecked, but the handler ignores it unless a mouse click has
        /// just set m_bMouseClick.
        /// </summary>
        public void CheckAll(bool bChecked = true)
        {
            foreach (ListViewItem item in listViewMap.Items)
            {
                item.Checked = bChecked;
            }
        }

        /// <summary>
        /// 检查指定项的状态
        /// </summary>
        /// <param name="aIndex">listView项的index数组</param>
        /// <param name="bChecked">要置的状态</param>
        public void Check(int[] aIndex,bool bChecked)
        {
            foreach (int iIndex in aIndex)
            {
                // Indexes at or past the row count are skipped.
                if (iIndex < listViewMap.Items.Count)
                {
                    listViewMap.Items[iIndex].Checked = bChecked;
                }
            }
        }

        /// <summary>
        /// 获取已被勾选的项的index
        /// </summary>
        public int[] getCheckedIndex()
        {
            // Returns null, not an empty array, when nothing is checked; callers must test for it.
            if(listViewMap.CheckedItems.Count == 0)
            {
                return null;
            }
            int[] iIndex = new int[listViewMap.CheckedItems.Count];
            int i = 0; 
            foreach (ListViewItem item in listViewMap.CheckedItems)
            {
                // Skips the first six characters of the name, so "Sector12" gives 12. The result
                // is the number in the name, not the row position, and int.Parse throws if the
                // remaining text is not a number.
                iIndex[i] = int.Parse(item.SubItems[0].Text.Substring(6));
               
                i++;
            }
            return iIndex;
        }

        public int[] getBlockCheckedIndex()
        {
            if (listViewMap.CheckedItems.Count == 0)
            {
                return null;
            }
            int[] iIndex = new int[listViewMap.CheckedItems.Count];
            int i = 0;
            foreach (ListViewItem item in listViewMap.CheckedItems)
            {
                // Skips the five characters of "Block", so Block3 gives 3.
                iIndex[i] = int.Parse(item.SubItems[0].Text.Substring(5));
                i++;
            }
            return iIndex;
        }

        /// <summary>
        /// Passing null restores Shift-click range selection.
        /// </summary>
        public void SetItemCheckedDelegate(delegateItemChecked ItemChecked)
        {
            m_delegateItemChecked = ItemChecked;
        }

        private void listViewMap_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only ticks that follow a mouse click are handled; checks made by code fall through
            // both branches.
            if (m_delegateItemChecked != null && m_bMouseClick)
            {
                m_delegateItemChecked.Invoke(sender, e);
                // Cleared before Check below, so the ItemChecked events that Check raises are not
                // handled again.
                m_bMouseClick = false;

                if (m_obBootloader != null)
                {
                    if (null == m_obBootloader.m_ObUserSystemData)
                    {
                        m_obBootloader.GetUserSystemData();// EPP区域保护
                    }
                    // If the read fails as well, no rows are linked and only the clicked row changes.
                    int[] aEPPIndex = m_obBootloader.m_ObUserSystemData?.GetEPPMapSectorIndex(e.Item.Index, GetItemsNum());
                    if (aEPPIndex != null)
                    {
                        // Rows returned for the clicked row take its new checked state.
                        Check(aEPPIndex, e.Item.Checked);
                    }
                }
                return;
            }
            if ((m_delegateItemChecked == null) && m_bMouseClick)
            {
                // Shift-click sets every row between the anchor and the clicked row to the clicked
                // row's state: with anchor 3 and a click on 7, rows 3 to 7 are set. Clicking the
                // anchor itself changes nothing else.
                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    if (m_lastItemIndex > e.Item.Index)
                    {
                        // The range includes both ends, hence the +1.
                        int[] aIndex = new int[m_lastItemIndex - e.Item.Index + 1];
                        for (var i = e.Item.Index; i <= m_lastItemIndex; ++i)
                        {
                            aIndex[i - e.Item.Index] = i;
                        }

                        if (aIndex != null)
                        {
                            m_bMouseClick = false;
                            Check(aIndex, e.Item.Checked);
                        }
                    }
                    else if (m_lastItemIndex < e.Item.Index)
                    {
                        int[] aIndex = new int[e.Item.Index - m_lastItemIndex + 1];
                        for (var i = m_lastItemIndex; i <= e.Item.Index; ++i)
                        {
                            aIndex[i - m_lastItemIndex] = i;
                        }

                        if (aIndex != null)
                        {
                            m_bMouseClick = false;
                            Check(aIndex, e.Item.Checked);
                        }
                    }
                }
                // Without Shift, the flag stays set and this row becomes the new anchor.
                m_lastItemIndex = e.Item.Index;
            }
        }

        private void listViewMap_MouseClick(object sender, MouseEventArgs e)
        {
            // Marks the next ItemChecked as caused by the user.
            m_bMouseClick = true;
        }

        private void listViewMap_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }
    }
}
