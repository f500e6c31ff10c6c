/*
 * Base ribbon form that applies the application skin and shares the main form's icon. It hands
 * form code, read-only state, button-edit handling and control preparation to an ilUserControl
 * that it creates. All three constructors run InitializeComponent, SetSkin, Init and
 * EnableLocalization in that order, so the container exists before any member that delegates to it
 * is used. Subclasses override SetControlsLayoutVersion to set FrmLayoutVersion and
 * HandleClientMessage to react to messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using static EvroLia.ilAppSettings;

namespace EvroLia
{
	/// <summary>
	/// This is an empty form to ease creation of new forms.
	/// </summary>
	public class ilFormRB : RibbonForm, ilFormInterface
	{
		#region Fields
        /// <summary>
        /// Created by Init in every constructor; FrmCode, FrmIsReadOnly and the button-edit and
        /// PrepareControls calls all go through it.
        /// </summary>
        private ilUserControl filContainerControl = null;
        public RibbonControl rbn;
        public RibbonStatusBar ribbonStatusBar;
        public ToolTipController ttcCommon; 
        /// <summary>
        /// Created only in localization mode and null otherwise.
        /// </summary>
        private HandleKeyEvents m_HandleKeyEvents = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Properties
		public Guid OperationId { get;  set; }  
		public AppearanceDefault DefAppearance { get; }
		public bool LayoutRestoredFromRegistry { get; set; }
		public string RsrcAuxContainers { get; set; }
        /// <summary>
        /// Both values are stored on the container control, not on the form.
        /// </summary>
        public string FrmCode { get { return filContainerControl.FrmCode; } set { filContainerControl.FrmCode = value; } }
		public bool FrmIsReadOnly { get { return filContainerControl.FrmIsReadOnly; } set { filContainerControl.FrmIsReadOnly = value; } }
		public ToolTipController ToolTipController { get { return ttcCommon; } }
		protected string FrmLayoutVersion { get;  set; }  
		private double FrmSize { get;  set; } 
		#endregion

		#region Constructors and Destructors
		public ilFormRB()
		{
            InitializeComponent();
            SetSkin();
			Init(String.Empty, String.Empty);
            EnableLocalization();
		}

		public ilFormRB(Guid operationId)
		{
            InitializeComponent();
            SetSkin();
			OperationId = operationId;
			Init(String.Empty, String.Empty);
            EnableLocalization();
		}
		public ilFormRB(Guid operationId, string aFrmCode, string aFlagsStr)
		{
            InitializeComponent();
            SetSkin();
			OperationId = operationId;
			Init(aFrmCode, aFlagsStr);
            EnableLocalization();
		}

        /// <summary>
        /// The skin name comes from application settings.
        /// </summary>
        private void SetSkin()
        {
            LookAndFeel.SetSkinStyle(AppSettings.SkinName);
        }

        private void EnableLocalization()
        {
            if (ILStandardLIB.ilStandardLIB.LocalizationMode)
                m_HandleKeyEvents = new HandleKeyEvents(this);
        }

		#endregion
		#region Public Methods
		/// <summary>
		/// Gives the container control a reference back to this form and resets the layout state:
		/// not restored from the registry, with an empty layout version.
		/// </summary>
		private void Init(String aFrmCode, String aFlagsStr)
		{
            filContainerControl = new ilUserControl(aFrmCode, aFlagsStr);
			filContainerControl.AssociatedForm = this;
			FrmSize = 0.9;
			LayoutRestoredFromRegistry = false;
			FrmLayoutVersion = String.Empty;
			SetIcon();
		}

		private void SetIcon()
		{
            // The icon is left unchanged when there is no main form.
            if (ilLIB.MainForm != null)
                Icon = ilLIB.MainForm.Icon;
		}

		/// <summary>
		/// Returns the version a subclass sets in SetControlsLayoutVersion; empty by default.
		/// </summary>
		public virtual string LayoutVersion()
		{
			return FrmLayoutVersion;
		}

		/// <summary>
		/// Empty hook for subclasses.
		/// </summary>
		public virtual void HandleClientMessage(int msgId, string message)
		{
		}

		/// <summary>
		/// Empty by default; a subclass assigns FrmLayoutVersion here, which LayoutVersion returns.
		/// </summary>
		public virtual void SetControlsLayoutVersion()
		{
		}

		#endregion

		public void ButtonEditCustomDisplayText(object sender, string BESpec, CustomDisplayTextEventArgs e)
		{
			filContainerControl.ButtonEditCustomDisplayText(sender, BESpec, e);
		}

		public virtual void ButtonEditClick(DevExpress.XtraEditors.ButtonEdit sender, string BESpec, System.EventArgs e)
		{
            filContainerControl.ButtonEditClick(sender, BESpec, e);
		}

        public void PrepareControls(BarManager bm, System.Resources.ResourceManager RsrcManager = null, string rsrcAuxContainers = null)
        {
            // Saves the window state and puts it back if the container's preparation changed it,
            // so a maximized form stays maximized.
            var ws = WindowState;
            filContainerControl.PrepareControls(bm, RsrcManager, rsrcAuxContainers);
            if (ws != WindowState)
                WindowState = ws;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns ttcCommon, so disposing it also disposes the tooltip
			// controller.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.rbn = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.ttcCommon = new DevExpress.Utils.ToolTipController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.rbn)).BeginInit();
			this.SuspendLayout();
			// 
			// rbn
			// 
			this.rbn.ExpandCollapseItem.Id = 0;
			this.rbn.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.rbn.ExpandCollapseItem,
			this.rbn.SearchEditItem});
			this.rbn.Location = new System.Drawing.Point(0, 0);
			this.rbn.MaxItemId = 1;
			this.rbn.Name = "rbn";
			this.rbn.Size = new System.Drawing.Size(1179, 49);
			this.rbn.StatusBar = this.ribbonStatusBar;
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.Location = new System.Drawing.Point(0, 668);
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.rbn;
			this.ribbonStatusBar.Size = new System.Drawing.Size(1179, 31);
			// 
			// ttcCommon
			// 
			this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.ttcCommon.Appearance.Options.UseFont = true;
			this.ttcCommon.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
			// 
			// ilFormRB
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1179, 699);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.rbn);
			this.Name = "ilFormRB";
			this.Ribbon = this.rbn;
			this.StatusBar = this.ribbonStatusBar;
			this.Text = "ilFormRB";
			((System.ComponentModel.ISupportInitialize)(this.rbn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
