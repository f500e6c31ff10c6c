namespace EvroLia {
  partial class ilWaitFrm {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
      this.lblCanceling = new DevExpress.XtraEditors.LabelControl();
      this.lblMessage = new DevExpress.XtraEditors.LabelControl();
      this.SuspendLayout();
      // 
      // ttcCommon
      // 
      this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
      this.ttcCommon.Appearance.Options.UseFont = true;
      // 
      // sbCancel
      // 
      this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.sbCancel.Location = new System.Drawing.Point(205, 43);
      this.sbCancel.Name = "sbCancel";
      this.sbCancel.Size = new System.Drawing.Size(75, 23);
      this.sbCancel.TabIndex = 1;
      this.sbCancel.Text = "Cancel";
      this.sbCancel.Click += new System.EventHandler(this.sbCancel_Click);
      // 
      // lblCanceling
      // 
      this.lblCanceling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblCanceling.Location = new System.Drawing.Point(13, 52);
      this.lblCanceling.Name = "lblCanceling";
      this.lblCanceling.Size = new System.Drawing.Size(56, 13);
      this.lblCanceling.TabIndex = 2;
      this.lblCanceling.Text = "lblCanceling";
      // 
      // lblMessage
      // 
      this.lblMessage.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
      this.lblMessage.Location = new System.Drawing.Point(13, 13);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(52, 13);
      this.lblMessage.TabIndex = 3;
      this.lblMessage.Text = "lblMessage";
      // 
      // ilWaitFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 78);
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.lblCanceling);
      this.Controls.Add(this.sbCancel);
      this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Shadow;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "ilWaitFrm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "";
      this.Shown += new System.EventHandler(this.Form2_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private DevExpress.XtraEditors.SimpleButton sbCancel;
    private DevExpress.XtraEditors.LabelControl lblCanceling;
    private DevExpress.XtraEditors.LabelControl lblMessage;
  }
}
