namespace EvroLia.TextStyles
{
    partial class TextStyleFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl lblFont;
        private DevExpress.XtraEditors.CheckEdit ceBold;
        private DevExpress.XtraEditors.CheckEdit ceItalic;
        private DevExpress.XtraEditors.CheckEdit ceUnderline;
        private DevExpress.XtraEditors.CheckEdit ceStrikeOut;
        private DevExpress.XtraEditors.ComboBoxEdit cbFont;
        private System.Windows.Forms.TextBox tbTest;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFont = new DevExpress.XtraEditors.LabelControl();
            this.ceBold = new DevExpress.XtraEditors.CheckEdit();
            this.ceItalic = new DevExpress.XtraEditors.CheckEdit();
            this.ceUnderline = new DevExpress.XtraEditors.CheckEdit();
            this.ceStrikeOut = new DevExpress.XtraEditors.CheckEdit();
            this.cbFont = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tbTest = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ceBold.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceItalic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceUnderline.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceStrikeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFont.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 177);
            this.pcDialog.Size = new System.Drawing.Size(425, 43);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(118, 8);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(234, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // lblFont
            // 
            this.lblFont.Location = new System.Drawing.Point(10, 13);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(22, 13);
            this.lblFont.TabIndex = 2;
            this.lblFont.Text = "Font";
            // 
            // ceBold
            // 
            this.ceBold.Location = new System.Drawing.Point(10, 50);
            this.ceBold.Name = "ceBold";
            this.ceBold.Properties.AutoWidth = true;
            this.ceBold.Properties.Caption = "Bold";
            this.ceBold.Size = new System.Drawing.Size(42, 19);
            this.ceBold.TabIndex = 3;
            this.ceBold.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // ceItalic
            // 
            this.ceItalic.Location = new System.Drawing.Point(110, 50);
            this.ceItalic.Name = "ceItalic";
            this.ceItalic.Properties.AutoWidth = true;
            this.ceItalic.Properties.Caption = "Italic";
            this.ceItalic.Size = new System.Drawing.Size(45, 19);
            this.ceItalic.TabIndex = 4;
            this.ceItalic.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // ceUnderline
            // 
            this.ceUnderline.Location = new System.Drawing.Point(210, 50);
            this.ceUnderline.Name = "ceUnderline";
            this.ceUnderline.Properties.AutoWidth = true;
            this.ceUnderline.Properties.Caption = "Underline";
            this.ceUnderline.Size = new System.Drawing.Size(67, 19);
            this.ceUnderline.TabIndex = 5;
            this.ceUnderline.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // ceStrikeOut
            // 
            this.ceStrikeOut.Location = new System.Drawing.Point(310, 50);
            this.ceStrikeOut.Name = "ceStrikeOut";
            this.ceStrikeOut.Properties.AutoWidth = true;
            this.ceStrikeOut.Properties.Caption = "StrikeOut";
            this.ceStrikeOut.Size = new System.Drawing.Size(67, 19);
            this.ceStrikeOut.TabIndex = 6;
            this.ceStrikeOut.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // cbFont
            // 
            this.cbFont.Location = new System.Drawing.Point(69, 12);
            this.cbFont.Name = "cbFont";
            this.cbFont.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbFont.Properties.DropDownRows = 30;
            this.cbFont.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbFont.Size = new System.Drawing.Size(255, 20);
            this.cbFont.TabIndex = 8;
            this.cbFont.SelectedValueChanged += new System.EventHandler(this.comboBoxEdit1_SelectedValueChanged);
            // 
            // tbTest
            // 
            this.tbTest.Font = new System.Drawing.Font("Arial", 50F);
            this.tbTest.Location = new System.Drawing.Point(10, 85);
            this.tbTest.MaximumSize = new System.Drawing.Size(400, 80);
            this.tbTest.MinimumSize = new System.Drawing.Size(400, 80);
            this.tbTest.Name = "tbTest";
            this.tbTest.ReadOnly = true;
            this.tbTest.Size = new System.Drawing.Size(400, 84);
            this.tbTest.TabIndex = 11;
            this.tbTest.Text = "test";
            this.tbTest.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TextStyleFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 220);
            this.Controls.Add(this.tbTest);
            this.Controls.Add(this.cbFont);
            this.Controls.Add(this.ceStrikeOut);
            this.Controls.Add(this.ceUnderline);
            this.Controls.Add(this.ceItalic);
            this.Controls.Add(this.ceBold);
            this.Controls.Add(this.lblFont);
            this.Name = "TextStyleFrm";
            this.Text = "TextStyleFrm";
            this.Load += new System.EventHandler(this.TextStyleFrm_Load);
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.lblFont, 0);
            this.Controls.SetChildIndex(this.ceBold, 0);
            this.Controls.SetChildIndex(this.ceItalic, 0);
            this.Controls.SetChildIndex(this.ceUnderline, 0);
            this.Controls.SetChildIndex(this.ceStrikeOut, 0);
            this.Controls.SetChildIndex(this.cbFont, 0);
            this.Controls.SetChildIndex(this.tbTest, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ceBold.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceItalic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceUnderline.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceStrikeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFont.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
