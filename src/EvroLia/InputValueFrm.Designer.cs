namespace EvroLia {
  partial class InputValueFrm {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.teValue = new DevExpress.XtraEditors.TextEdit();
      this.lbl4Value = new DevExpress.XtraEditors.LabelControl();
      this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
      this.sbOK = new DevExpress.XtraEditors.SimpleButton();
      ((System.ComponentModel.ISupportInitialize)(this.teValue.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // teValue
      // 
      this.teValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.teValue.Location = new System.Drawing.Point(12, 31);
      this.teValue.Name = "teValue";
      this.teValue.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
      this.teValue.Size = new System.Drawing.Size(164, 20);
      this.teValue.TabIndex = 4;
      // 
      // lbl4Value
      // 
      this.lbl4Value.Location = new System.Drawing.Point(12, 12);
      this.lbl4Value.Name = "lbl4Value";
      this.lbl4Value.Size = new System.Drawing.Size(25, 13);
      this.lbl4Value.TabIndex = 3;
      this.lbl4Value.Text = "Label";
      // 
      // sbCancel
      // 
      this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.sbCancel.Location = new System.Drawing.Point(101, 69);
      this.sbCancel.Name = "sbCancel";
      this.sbCancel.Size = new System.Drawing.Size(75, 23);
      this.sbCancel.TabIndex = 7;
      this.sbCancel.Text = "¢êõñï";
      // 
      // sbOK
      // 
      this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sbOK.Location = new System.Drawing.Point(20, 69);
      this.sbOK.Name = "sbOK";
      this.sbOK.Size = new System.Drawing.Size(75, 23);
      this.sbOK.TabIndex = 6;
      this.sbOK.Text = "OK";
      this.sbOK.Click += new System.EventHandler(this.simpleButton1_Click);
      // 
      // InputValueFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(184, 104);
      this.Controls.Add(this.sbCancel);
      this.Controls.Add(this.sbOK);
      this.Controls.Add(this.teValue);
      this.Controls.Add(this.lbl4Value);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "InputValueFrm";
      this.Text = "InputValueFrm";
      ((System.ComponentModel.ISupportInitialize)(this.teValue.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private DevExpress.XtraEditors.LabelControl lbl4Value;
    private DevExpress.XtraEditors.SimpleButton sbCancel;
    private DevExpress.XtraEditors.SimpleButton sbOK;
    public DevExpress.XtraEditors.TextEdit teValue;
  }
}
