namespace ElroNex
{
    partial class FormSPIMChoose
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSPIMChoose));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_Bank3Size = new System.Windows.Forms.ComboBox();
            this.button_delete = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_AutoDetect = new System.Windows.Forms.Button();
            this.listView_SPIMType = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboBox_Bank3Size);
            this.panel1.Controls.Add(this.button_delete);
            this.panel1.Controls.Add(this.button_Cancel);
            this.panel1.Controls.Add(this.button_OK);
            this.panel1.Controls.Add(this.button_AutoDetect);
            this.panel1.Controls.Add(this.listView_SPIMType);
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBox_Bank3Size
            // 
            this.comboBox_Bank3Size.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_Bank3Size, "comboBox_Bank3Size");
            this.comboBox_Bank3Size.FormattingEnabled = true;
            this.comboBox_Bank3Size.Items.AddRange(new object[] {
            resources.GetString("comboBox_Bank3Size.Items"),
            resources.GetString("comboBox_Bank3Size.Items1"),
            resources.GetString("comboBox_Bank3Size.Items2"),
            resources.GetString("comboBox_Bank3Size.Items3"),
            resources.GetString("comboBox_Bank3Size.Items4")});
            this.comboBox_Bank3Size.Name = "comboBox_Bank3Size";
            this.comboBox_Bank3Size.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Bank3Size_SelectionChangeCommitted);
            // 
            // button_delete
            // 
            resources.ApplyResources(this.button_delete, "button_delete");
            this.button_delete.Name = "button_delete";
            this.button_delete.UseVisualStyleBackColor = true;
            this.button_delete.Click += new System.EventHandler(this.button_delete_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_AutoDetect
            // 
            resources.ApplyResources(this.button_AutoDetect, "button_AutoDetect");
            this.button_AutoDetect.Name = "button_AutoDetect";
            this.button_AutoDetect.UseVisualStyleBackColor = true;
            this.button_AutoDetect.Click += new System.EventHandler(this.button_AutoDetect_Click);
            // 
            // listView_SPIMType
            // 
            this.listView_SPIMType.CheckBoxes = true;
            this.listView_SPIMType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            resources.ApplyResources(this.listView_SPIMType, "listView_SPIMType");
            this.listView_SPIMType.GridLines = true;
            this.listView_SPIMType.MultiSelect = false;
            this.listView_SPIMType.Name = "listView_SPIMType";
            this.listView_SPIMType.UseCompatibleStateImageBehavior = false;
            this.listView_SPIMType.View = System.Windows.Forms.View.Details;
            this.listView_SPIMType.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_SPIMType_ItemCheck);
            this.listView_SPIMType.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_SPIMType_ItemChecked);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // FormSPIMChoose
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormSPIMChoose";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox_Bank3Size;
        private System.Windows.Forms.Button button_delete;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_AutoDetect;
        private System.Windows.Forms.ListView listView_SPIMType;
        public System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        public System.Windows.Forms.ColumnHeader columnHeader1;
    }
}
