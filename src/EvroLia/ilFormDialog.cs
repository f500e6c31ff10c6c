/*
 * Provides a base dialog with a bottom-docked panel that holds OK and Cancel buttons. Clicking
 * either button sets the matching DialogResult, so a modal dialog closes with that result. The
 * parameterless constructor only builds the controls and clears OperationId. The constructor that
 * takes an operation id also gives the window fixed-dialog styling and makes Escape act as Cancel.
 * Subclasses put their content above the panel and call AdjustStandardButtonsPositions after
 * changing the layout.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvroLia
{
    public class ilFormDialog : ilForm
    {
        #region controls
        protected PanelControl pcDialog;
        protected SimpleButton btnOk;
        protected SimpleButton btnCancel;
        #endregion
        #region constructor
        public ilFormDialog()
            : base()
        {
            InitializeComponent();
            OperationId = Guid.Empty;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one applies dialog styling: a fixed border,
        /// no maximize or minimize box, and no taskbar entry.
        /// </summary>
        public ilFormDialog(Guid operationId)
            : base(operationId)
        {
            InitializeComponent();

            // visual specification
            PrepareControls(null, null, null, false);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            // Allow escape to close the dialog
            CancelButton = btnCancel;
        }
        #endregion
        #region methods
        /// <summary>
        /// Adjustes size and location of standard push buttons
        /// </summary>
        /// <param name="adjustAlways">Adjust locaiton even if current control location does not change</param>
        /// <returns></returns>
        public void AdjustStandardButtonsPositions(bool adjustAlways = false, bool showCancel = true)
        {
            // The panel height is passed along so the buttons are placed within the bottom panel.
            AdjustStandardButtonsPositions(btnOk, btnCancel, pcDialog.Height, adjustAlways, showCancel);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only for an explicit dispose and only when it
            // exists, then lets the base form finish.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pcDialog = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // pcDialog
            // 
            this.pcDialog.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcDialog.Controls.Add(this.btnCancel);
            this.pcDialog.Controls.Add(this.btnOk);
            this.pcDialog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pcDialog.Location = new System.Drawing.Point(0, 251);
            this.pcDialog.Name = "pcDialog";
            this.pcDialog.Size = new System.Drawing.Size(463, 43);
            this.pcDialog.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(374, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(275, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            // 
            // ilFormDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(463, 294);
            this.Controls.Add(this.pcDialog);
            this.Name = "ilFormDialog";
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
