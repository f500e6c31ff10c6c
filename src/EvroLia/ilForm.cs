/*
 * Base form that wraps an ilUserControl created in Init: FrmCode and FrmIsReadOnly pass straight
 * through to it, and PrepareControls, SetupGrid and the button-edit handlers delegate to it.
 * Window placement is kept in a static dictionary keyed by form Name, so StoreLocation and
 * SetLocation carry a position across instances of forms with the same Name.
 * PrepareDXPopupMenuItem builds reset-layout menu items for a tree or grid and hooks its column
 * popup menu. Clicking one of those items resets the control's layout from a fresh instance of the
 * same form type and prepares the control again. On FormClosed, FrmClosing runs the
 * pre-destruction callback and removes the form as a notification client.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using EvroLia;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using ILStandardLIB;
using DevExpress.LookAndFeel;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using VectorDraw.Render;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace EvroLia
{
	public class ilForm : DevExpress.XtraEditors.XtraForm, ilFormInterface
	{
        #region static members and functions

        /// <summary>
        /// Skin applied whenever bar-form mode is on, or when no skin name has been saved.
        /// </summary>
        public static string DefaultAppSkinStyle = "Office 2019 Colorful"; 

        /// <summary>
        /// With the UseBarForm setting at "1", skinName is ignored, nothing is saved and the
        /// default skin is applied. Otherwise a non-empty skinName is saved first, and then the
        /// saved name is applied, so SetSkin() with no argument reapplies whatever skin was stored
        /// last.
        /// </summary>
        public static void SetSkin(string skinName = null)
        {
            // App Settings SkinName deve essere applicata solo se
            // non siamo in modalità barformview
            if (ilLIB.ConfigAppSetting("UseBarForm") == "1")
            {
                UserLookAndFeel.Default.SetSkinStyle(DefaultAppSkinStyle);
            }
            else
            {
                if (!string.IsNullOrEmpty(skinName))
                {
                    ilAppSettings.AppSettings.SkinName = skinName;
                    ilAppSettings.AppSettings.Save();
                }
                // The fallback is only assigned in memory here; Save is not called for it.
                if (string.IsNullOrEmpty(ilAppSettings.AppSettings.SkinName)) ilAppSettings.AppSettings.SkinName = DefaultAppSkinStyle;

                DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(ilAppSettings.AppSettings.SkinName);
            }
        }
        #endregion

        #region component members and functions

        protected override FormShowMode ShowMode { get => FormShowMode.AfterInitialization; }
        public DevExpress.Utils.ToolTipController ttcCommon;



        #endregion

        #region properties

        public string RsrcAuxContainers { get; set; }
        /// <summary>
        /// Share of the primary screen used by AdjustScreenSize when it is passed zero; Init sets
        /// it to 0.9.
        /// </summary>
        private double FrmSize { get; set; }
        public Guid OperationId { 
            get { return this.m_OperationId; }
            set { this.m_OperationId = value; }
        }
        public AppearanceDefault DefAppearance { get { return this.DefaultAppearance; } }
        /// <summary>
        /// Forwarded to the container control, so it can only be used after Init has created
        /// filContainerControl.
        /// </summary>
        public string FrmCode
        {
            get { return this.filContainerControl.FrmCode; }
            set { this.filContainerControl.FrmCode = value; }
        }
        public bool FrmIsReadOnly
        {
            get { return this.filContainerControl.FrmIsReadOnly; }
            set { this.filContainerControl.FrmIsReadOnly = value; }
        }
        public bool LayoutRestoredFromRegistry { get; set; }
        public ToolTipController ToolTipController { get { return ttcCommon; } }
        protected string FrmLayoutVersion { get; set; }
        /// <summary>
        /// The key is the form's Name, so every form instance with the same Name reads and writes
        /// one shared entry.
        /// </summary>
        private bool FormWdwPlacementSet { get { return m_WdwPlacement.ContainsKey(base.Name); } }
        /// <summary>
        /// Returns "" when nothing is stored yet; the setter adds the entry the first time and
        /// overwrites it afterwards.
        /// </summary>
        private string FormWdwPlacement {
			get { if (this.FormWdwPlacementSet) return m_WdwPlacement[base.Name]; else return ""; }
            set { 
				if (!this.FormWdwPlacementSet) m_WdwPlacement.Add(base.Name, value);
				else m_WdwPlacement[base.Name] = value;
			}
        }

		#endregion

		#region Class members including containers

		#region private variables

		private ilUserControl filContainerControl = null;
		/// <summary>
		/// Reset-layout items built by PrepareDXPopupMenuItem, each tagged "ResetLayout" plus a
		/// control code; the popup handlers pick the items whose tag ends with that control's code.
		/// </summary>
		private List<DXMenuItem> dxMenuItems = new List<DXMenuItem>();
        /// <summary>
        /// Static, so placements outlive individual forms and are shared by all ilForm instances.
        /// </summary>
        private static Dictionary<string, string> m_WdwPlacement = new Dictionary<string, string>();
        private Guid m_OperationId = Guid.Empty;
        /// <summary>
        /// Created only in localization mode; the field just keeps the reference.
        /// </summary>
        private HandleKeyEvents m_HandleKeyEvents = null;
        private System.ComponentModel.IContainer components = null;

        #endregion


        #endregion
        #region constructors

        #region public methods

        /// <summary>
        /// Every constructor runs InitializeComponent, then Init, then EnableLocalization; Init
        /// must come before anything reads FrmCode or FrmIsReadOnly, since both go through
        /// filContainerControl.
        /// </summary>
        public ilForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Init("", "");
            EnableLocalization();
        }

        public ilForm(Guid operationId)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.OperationId = operationId;

            Init("", "");
            EnableLocalization();
        }

        /// <summary>
        /// aFrmCode and aFlagsStr are handed unchanged to the new ilUserControl.
        /// </summary>
        public ilForm(Guid operationId, string aFrmCode, string aFlagsStr)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            this.OperationId = operationId;
            Init(aFrmCode, aFlagsStr);
            EnableLocalization();

        }

        private void EnableLocalization()
        {
            if (ILStandardLIB.ilStandardLIB.LocalizationMode) m_HandleKeyEvents = new HandleKeyEvents(this);
        }

        private void Init(string aFrmCode, string aFlagsStr)
        {
            this.filContainerControl = new ilUserControl(aFrmCode, aFlagsStr);
            // Back-reference so the container control can reach this form.
            this.filContainerControl.AssociatedForm = this;

            FrmSize = 0.9; //Default value for FrmSize -> a bit smaller than the whole screen
            // Starts false, so AdjustScreenSize resizes the form until something marks the layout
            // as restored.
            LayoutRestoredFromRegistry = false;
            FrmLayoutVersion = "";
            SetIcon();
            // Hooking FormClosed here makes FrmClosing run for every instance, whichever
            // constructor built it.
            this.FormClosed += ilForm_FormClosed;
        }

        #endregion

        #region events

        private void ilForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.FrmClosing();
        }

        #endregion

        #region members

        private void SetIcon()
        {
            // Without a main form the form keeps its default icon.
            if (ilLIB.MainForm != null) this.Icon = ilLIB.MainForm.Icon;
        }

        /// <summary>
        /// Empty hook for derived forms.
        /// </summary>
        public virtual void SetControlsLayoutVersion()
        {
        }

        protected void SetLocation()
        {
            // Passes "" when no placement has been stored for this form's Name.
            ilLIB.SetFormPlacement(this, this.FormWdwPlacement);
        }

        protected void StoreLocation()
        {
            // Reads the window handle, so it needs a created window; the result is stored under
            // the form's Name for a later SetLocation.
            this.FormWdwPlacement = WindowPlacement.GetPlacement(this.Handle);
        }

        #region manage form size

        #region members

        /// <summary>
        /// Sets the size of the form as a share of the primary screen and centers it.
        /// </summary>
        /// <param name="percentage">the percentage indicating the form size with respect to the screen dimension</param>
        public void AdjustScreenSize(double percentage)
        {
            // A layout already restored from the registry keeps its size, and nothing is changed.
            if (this.LayoutRestoredFromRegistry) return;
            // Zero selects FrmSize: with 0.9 on a 1920x1080 screen the form becomes 1728x972, with
            // the cast truncating any fraction.
            if (ilLIB.IsZero(percentage)) percentage = this.FrmSize;
            // Forces the normal state so the new Width and Height take effect on a non-maximized
            // window.
            this.WindowState = FormWindowState.Normal;
            int screenWidth = Screen.PrimaryScreen.Bounds.Width;
            int screenHeight = Screen.PrimaryScreen.Bounds.Height;

            Width = (int)(screenWidth * percentage);
            Height = (int)(screenHeight * percentage);

            this.CenterToScreen();
        }
        #endregion
        #endregion

        public virtual void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this, null);
        }

        /// <summary>
		/// Prepares the controls of the form.
		/// </summary>
		/// <param name="bm">the DevExpress bar manager</param>
		/// <param name="RsrcManager">resource manager</param>
        public void PrepareControls(DevExpress.XtraBars.BarManager bm = null, System.Resources.ResourceManager RsrcManager = null, string rsrcAuxContainers = null,
                                            bool loadLargeImages = false)
        {
            // The container's PrepareControls may change WindowState, so the state from before the
            // call is put back afterwards.
            var savedWindowState = this.WindowState;
            this.filContainerControl.PrepareControls(bm, RsrcManager, rsrcAuxContainers, loadLargeImages);

            if (savedWindowState != this.WindowState) this.WindowState = savedWindowState;
        }

        public virtual void ButtonEditClick(DevExpress.XtraEditors.ButtonEdit sender, string BESpec, EventArgs e)
        {
            filContainerControl.ButtonEditClick(sender, BESpec, e);
        }

        protected void SetupGrid(GridView aGridView, Object aDataSource, string Flag)
        {
            filContainerControl.SetupGrid(aGridView, aDataSource, Flag);
        }

        public virtual void ButtonEditCustomDisplayText(object sender, string BESpec, CustomDisplayTextEventArgs e)
        {
            filContainerControl.ButtonEditCustomDisplayText(sender, BESpec, e);
        }

        private string GetCtrlCode(Control ctrl)
        {
            // A Guid in Tag takes precedence over Name; this code is what ties menu items to their
            // control.
            return (ilLIB.IsGuid(ctrl.Tag)) ? ctrl.Tag.ToString() : ctrl.Name;
        }

        /// <summary>
        /// items is a ";"-separated list of resource keys, and each key becomes one menu item whose
        /// text comes from rsrcGetMessage and whose click goes to DX_OnClick; "A;B" yields two
        /// items tagged "ResetLayout" plus the control code.
        /// </summary>
        public void PrepareDXPopupMenuItem(Control ctrl, string items)
        {
            string compGuid = GetCtrlCode(ctrl);
            string totalList = items;
            while (totalList != "")
            {
                // StrUpToToken takes the next token out of totalList through ref, which is what
                // lets the loop end once the list is empty.
                string resetCommand = ILStandardLIB.ilStandardLIB.StrUpToToken(ref totalList, ";");

                DXMenuItem dxMenuItem = new DXMenuItem(ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGetMessage(resetCommand), new EventHandler(this.DX_OnClick));
                dxMenuItem.Tag = "ResetLayout" + compGuid;

                dxMenuItems.Add(dxMenuItem);
            }

            // Only a TreeList, or a GridControl whose MainView is a GridView, gets its popup
            // hooked; for other controls the items are stored but never shown.
            if (ctrl is TreeList)
                (ctrl as TreeList).PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(Tree_PopupMenuShowing);
            else if (ctrl is GridControl)
            {
                if ((ctrl as GridControl).MainView is GridView)
                    ((ctrl as GridControl).MainView as GridView).PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(Grid_PopupMenuShowing);
            }
        }

        private void Grid_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (!(sender is GridView)) return;

            // Items are added only to the column header menu.
            if (e.MenuType == GridMenuType.Column)
            {
                string compGuid = GetCtrlCode((sender as GridView).GridControl);

                // If the menu already has entries, the first added item gets BeginGroup so a
                // separator precedes it; later items do not.
                bool separatorFound = (e.Menu as DXSubMenuItem).Items.Count > 0;

                foreach (DXMenuItem dxit in dxMenuItems)
                {
                    // Items are matched to this grid by the suffix of their tag.
                    if (dxit.Tag != null && dxit.Tag.ToString().EndsWith(compGuid))
                    {
                        dxit.BeginGroup = separatorFound;
                        separatorFound = false;

                        (e.Menu as DXSubMenuItem).Items.Add(dxit);
                    }
                }
            }
        }

        private void Tree_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
        {
            // Same logic as Grid_PopupMenuShowing, applied to a tree's column menu.
            if (e.Menu.MenuType == TreeListMenuType.Column)
            {
                string compGuid = GetCtrlCode(sender as Control);
                bool separatorFound = (e.Menu as DXSubMenuItem).Items.Count > 0;

                foreach (DXMenuItem dxit in dxMenuItems)
                {
                    if (dxit.Tag != null && dxit.Tag.ToString().EndsWith(compGuid))
                    {
                        dxit.BeginGroup = separatorFound;
                        separatorFound = false;

                        (e.Menu as DXSubMenuItem).Items.Add(dxit);
                    }
                }
            }
        }

        private void DX_OnClick(object sender, EventArgs args)
        {
            HandleDXItemOnClick(sender, args);
        }


        /// <summary>
        /// Virtual so derived forms can handle the click differently. The default finds the clicked
        /// control, resets its layout and prepares it again, editable unless the form is read-only.
        /// </summary>
        protected virtual void HandleDXItemOnClick(object sender, EventArgs args)
        {
            Control ctrl = ilLIB.GetClickedControl(this, sender);
            if (ctrl != null)
            {
                ResetControlLayout(ctrl);
                ilLIB.PrepareControl(this, ctrl, !this.FrmIsReadOnly);
            }
        }

        /// <summary>
        /// Empty hook, called after a layout reset.
        /// </summary>
        protected virtual void FixColmnsVisibility()
        {
        }

        public virtual void HandleClientMessage(int msgId, string message)
        {
        }


        /// <summary>
        /// Builds a throwaway instance of the runtime type through its parameterless constructor,
        /// which derived forms therefore need; it serves ilLIB.ResetControlLayout and is disposed
        /// straight after.
        /// </summary>
        protected void ResetControlLayout(Control ctrl)
        {
            using (ilForm frmApplication = (ilForm)Activator.CreateInstance(this.GetType()))
            {
                ilLIB.ResetControlLayout(frmApplication, ctrl);
            }

            FixColmnsVisibility();
        }


        /// <summary>
        /// Returns FrmLayoutVersion, which Init sets to "".
        /// </summary>
        public virtual string LayoutVersion()
        {
            return this.FrmLayoutVersion;
        }

           /// <summary>
           /// Places the buttons only when btnOk has a negative X or adjustAlways is set. For
           /// example, with Width 500, a 75x23 cancel button, a 75-wide OK button and height 300:
           /// startX=400 and startY=267, so Cancel goes to (400,267) and OK to (320,267). Without
           /// Cancel, Cancel is hidden and OK takes its slot.
           /// </summary>
           public void AdjustStandardButtonsPositions(DevExpress.XtraEditors.SimpleButton btnOk, DevExpress.XtraEditors.SimpleButton btnCancel, int height, bool adjustAlways = false, bool showCancel = true)
        {
            if (btnOk.Location.X < 0 | adjustAlways)
            {

                int startX = this.Width - btnCancel.Width - 25;
                int startY = height - btnCancel.Height - 10;
                if (showCancel)
                {
                    btnCancel.Location = new Point(startX, startY);
                    btnOk.Location = new Point(startX - btnOk.Width - 5, startY);
                }
                else
                {
                    btnCancel.Visible = false;
                    btnOk.Location = new Point(startX, startY);
                }
            }
        }

        /// <summary>
        /// Called before the form starts showing. The argument owner is passed by using the methods showing the form as ShowDialog( this ).
        /// This can be redefined if further changes before the form is actually shown are needed.
        /// If further processing is needed, the redefined method should still call this one first.
        /// </summary>
        /// <param name="owner">the owner of the form being shown</param>
        public virtual void FrmShow(Form owner)
        {
        }

        /// <summary>
        /// Called when the container form has closed.
        /// </summary>
        public virtual void FrmClosing()
        {
            // This runs from FormClosed, so a close that a FormClosing handler cancels keeps the
            // form registered.
            ilUIUtils.CallBeforeDestruction(this);
            // The as-cast yields null when this form does not implement INotificationClient, and
            // that value is passed on as is.
            Notifications.NotificationsManager.RemoveNotificationClient(this as INotificationClient);
        }


        #endregion
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ttcCommon = new DevExpress.Utils.ToolTipController(this.components);
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            this.ttcCommon.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
            // 
            // ilForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "ilForm";
            this.Text = "ilForm";
            this.ResumeLayout(false);
        }
        #endregion

    }
}
