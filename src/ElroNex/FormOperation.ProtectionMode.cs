/*
 * Sets up protection mode by filling comboBoxProtectionED and comboBoxProtectionRW. When
 * bProtectEnable is set, each combo holds one fixed entry at index 0, and buttonDlgProtection
 * stays off from DisableAll. Otherwise ED offers Disable and Enable, RW's entries depend on the
 * MCU series and the ED selection, and both combos restore saved indexes from CConfig. The
 * protection dialog button is then enabled only when ED is at Enable and RW is at the
 * erase/program protect entry.
 */
using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        private void InitProtection()
        {
            DisableAll();
            // Read before any null check, so m_obBootLoader and its device must be set before this
            // runs.
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            // This branch reads nothing from CConfig and does not touch buttonDlgProtection.
            if (bProtectEnable)
            {
                this.comboBoxProtectionED.Enabled = true;
                this.comboBoxProtectionED.Items.Clear();
                this.comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Disable"));
                this.comboBoxProtectionRW.Enabled = true;
                this.comboBoxProtectionRW.Items.Clear();
                this.comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_AccessProtect"));
                this.comboBoxProtectionED.SelectedIndex = 0;

                this.comboBoxProtectionRW.SelectedIndex = 0;
            }
            else
            {
                this.comboBoxProtectionED.Enabled = true;
                this.comboBoxProtectionRW.Enabled = true;

                this.comboBoxProtectionED.Enabled = true;
                // The entry order fixes the meaning of ED's indexes, 0 for Disable and 1 for
                // Enable, and the later tests rely on it.
                this.comboBoxProtectionED.Items.Clear();
              
                this.comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Disable"));
                
                this.comboBoxProtectionED.Items.Add(CInfoStringName.GetInfoString("Info_Enable"));

                // A saved index of 2 or more leaves the combo with no selection (-1), which the
                // group test below treats as not Disable.
                if (CConfig.GetProtectionEnableDisable() < comboBoxProtectionED.Items.Count)
                {
                    this.comboBoxProtectionED.SelectedIndex = CConfig.GetProtectionEnableDisable();
                }
                else
                {
                    this.comboBoxProtectionED.SelectedIndex = -1;
                }

                this.comboBoxProtectionRW.Enabled = true;
                this.comboBoxProtectionRW.Items.Clear();

                #region 写保护选项
                // Builds RW's list before its index is restored. The first group and the default
                // get Access protect. The second group gets Access protect when ED is at Disable,
                // and the two FAP levels otherwise, including when ED has no selection.
                switch (mcuSeries)
                {
                    case ShareParameter.MCUSERIALS.AT32F403_1:
                    case ShareParameter.MCUSERIALS.AT32F403_2:
                    case ShareParameter.MCUSERIALS.AT32F413:
                    case ShareParameter.MCUSERIALS.AT32F403A:
                    case ShareParameter.MCUSERIALS.AT32F407:
                    case ShareParameter.MCUSERIALS.AT32F435:
                    case ShareParameter.MCUSERIALS.AT32F437:
                    case ShareParameter.MCUSERIALS.AT32A403A:
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_AccessProtect"));
                        break;
                    case ShareParameter.MCUSERIALS.AT32F415:
                    case ShareParameter.MCUSERIALS.AT32F421:
                    case ShareParameter.MCUSERIALS.AT32F425:
                    case ShareParameter.MCUSERIALS.AT32L021:
                    case ShareParameter.MCUSERIALS.AT32WB415:
                    case ShareParameter.MCUSERIALS.AT32F423:
                    case ShareParameter.MCUSERIALS.AT32F405:
                    case ShareParameter.MCUSERIALS.AT32F402:
                    case ShareParameter.MCUSERIALS.AT32F455:
                    case ShareParameter.MCUSERIALS.AT32F456:
                    case ShareParameter.MCUSERIALS.AT32F457:
                    case ShareParameter.MCUSERIALS.AT32M412:
                    case ShareParameter.MCUSERIALS.AT32M416:
                    case ShareParameter.MCUSERIALS.AT32G412:
                    case ShareParameter.MCUSERIALS.AT32A423:
                    case ShareParameter.MCUSERIALS.AT32F490:
                    case ShareParameter.MCUSERIALS.AT32F422:
                    case ShareParameter.MCUSERIALS.AT32F426:
                    case ShareParameter.MCUSERIALS.AT32F403E:
                    case ShareParameter.MCUSERIALS.AT32F407E:
                        if (comboBoxProtectionED.SelectedIndex == 0)
                        {
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_AccessProtect"));
                        }
                        else
                        {
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level1"));
                            comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level2"));
                        }
                        break;
                    default:
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_AccessProtect"));
                        break;
                }
                // Erase/program protect is always appended last, so its index is 1 with one entry
                // before it and 2 after the two FAP levels.
                comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_EraseProgramProtect"));
                #endregion
                // The saved index is checked against this list's length, which changes with series
                // and ED. For a second-group series with ED at Disable the list has 2 entries, so
                // a saved 2 leaves RW unselected.
                if (CConfig.GetProtectionReadWrite() < comboBoxProtectionRW.Items.Count)
                {
                    this.comboBoxProtectionRW.SelectedIndex = CConfig.GetProtectionReadWrite();
                }
                else
                {
                    this.comboBoxProtectionRW.SelectedIndex = -1;
                }
                // Every condition tests for ED at index 1 and RW at the erase/program protect
                // entry, so the indexes here must follow the layout built above. The case groups
                // in this switch and the one above list the same series.
                switch (mcuSeries)
                {
                    //SystemData不能选择fap
                    case ShareParameter.MCUSERIALS.AT32F403_1:
                    case ShareParameter.MCUSERIALS.AT32F403_2:
                    case ShareParameter.MCUSERIALS.AT32F413:
                    case ShareParameter.MCUSERIALS.AT32F403A:
                    case ShareParameter.MCUSERIALS.AT32F407:
                    case ShareParameter.MCUSERIALS.AT32F435:
                    case ShareParameter.MCUSERIALS.AT32F437:
                    case ShareParameter.MCUSERIALS.AT32A403A:
                        if ((this.comboBoxProtectionED.SelectedIndex == 1) && (this.comboBoxProtectionRW.SelectedIndex == 1))
                        {
                            this.buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            this.buttonDlgProtection.Enabled = false;
                        }
                        break;
                    //可选择fap
                    case ShareParameter.MCUSERIALS.AT32F415:
                    case ShareParameter.MCUSERIALS.AT32F421:
                    case ShareParameter.MCUSERIALS.AT32F425:
                    case ShareParameter.MCUSERIALS.AT32L021:
                    case ShareParameter.MCUSERIALS.AT32WB415:
                    case ShareParameter.MCUSERIALS.AT32F423:
                    case ShareParameter.MCUSERIALS.AT32F405:
                    case ShareParameter.MCUSERIALS.AT32F402:
                    case ShareParameter.MCUSERIALS.AT32F455:
                    case ShareParameter.MCUSERIALS.AT32F456:
                    case ShareParameter.MCUSERIALS.AT32F457:
                    case ShareParameter.MCUSERIALS.AT32M412:
                    case ShareParameter.MCUSERIALS.AT32M416:
                    case ShareParameter.MCUSERIALS.AT32G412:
                    case ShareParameter.MCUSERIALS.AT32A423:
                    case ShareParameter.MCUSERIALS.AT32F490:
                    case ShareParameter.MCUSERIALS.AT32F422:
                    case ShareParameter.MCUSERIALS.AT32F426:
                    case ShareParameter.MCUSERIALS.AT32F403E:
                    case ShareParameter.MCUSERIALS.AT32F407E:
                        if ((this.comboBoxProtectionED.SelectedIndex == 1) && (this.comboBoxProtectionRW.SelectedIndex == 2))
                        {
                            this.buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            this.buttonDlgProtection.Enabled = false;
                        }
                        break;
                    default:
                        if ((this.comboBoxProtectionED.SelectedIndex == 1) && (this.comboBoxProtectionRW.SelectedIndex == 1))
                        {
                            this.buttonDlgProtection.Enabled = true;
                        }
                        else
                        {
                            this.buttonDlgProtection.Enabled = false;
                        }
                        break;
                }
            }
        }
    }
}
