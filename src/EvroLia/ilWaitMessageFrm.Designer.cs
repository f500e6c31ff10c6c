namespace EvroLia {
  partial class ilWaitMessageFrm {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.ssmWait = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(WaitMessageFrm), true, true);
      this.SuspendLayout();
      // 
      // ilWaitMessageFrm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(292, 55);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "ilWaitMessageFrm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.ResumeLayout(false);
    }

    #endregion

    private DevExpress.XtraSplashScreen.SplashScreenManager ssmWait;
  }
}
