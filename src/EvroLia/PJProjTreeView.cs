/*
 * Defines codes and a form contract shared across the application: two [Flags] enums whose
 * single-bit members can be OR-combined into one notification value, plain enums whose numbers
 * follow declaration order, and an interface each implementing form must satisfy for layout,
 * client messages, tooltips and button editors.
 */
using System;

namespace EvroLia
{
    #region ENUMERATIONS

    /// <summary>
    /// Every member is a distinct power of two, so several codes can travel in one value; for
    /// example pncRefreshViews | pncRefreshStatus is 0x808, and (code &amp; pncRefreshStatus) != 0
    /// tests for one of them.
    /// </summary>
    [Flags()]
    public enum ProjectViewNotificationCode
    {
        pncNone                                  = 0,
        pncInitialiseControl                     = 0x00000001,
        pncSetUpdateMode                         = 0x00000002,
        pncGetSelectedNodes                      = 0x00000004,
        pncRefreshViews                          = 0x00000008,
        pncRefreshWBS                            = 0x00000010,
        pncFocusNode                             = 0x00000020,
        pncDrawingSelectedPageChanged            = 0x00000040,
        pncSheetsAdded                           = 0x00000080,
        pncSetButtons                            = 0x00000100,
        pncSetMeasurementNodeVisibility          = 0x00000200,
        pncSynchronizeMeasurementsVisibility     = 0x00000400,
        pncRefreshStatus                         = 0x00000800,
        pncEditMeasurement                       = 0x00001000,
        pncRefreshRepositoryItems                = 0x00002000,
        pncSheetLoaded                           = 0x00004000,
        pncRefreshLocked                         = 0x00008000,
        pncLeavingPage                           = 0x00010000,
        pncEnteringPage                          = 0x00020000,
        pncUpdateImage                           = 0x00040000,
        pncHandleKeyEvent                        = 0x00080000,
        pncSheetClosing                          = 0x00100000,
        pncOpeningDialog                         = 0x00200000,
        pncClosingDialog                         = 0x00400000,
        pncProjectModuleChanging                 = 0x00800000,
        pncProjectModuleChanged                  = 0x01000000,
        /// <summary>
        /// Highest used bit is 0x02000000 (bit 25); a new code must take an unused bit within the
        /// int range.
        /// </summary>
        pncRefreshIfcElmntProps                  = 0x02000000
    }

    [Flags()]
    public enum SheetOperationNotificationCode
    {
        /// <summary>
        /// Zero means no flags set; a bitwise test against it never matches, so check equality
        /// instead.
        /// </summary>
        sncNone                                  = 0,
        sncFigureModified                        = 0x00000001
    }

    #region LISTS

    /// <summary>
    /// Members take 0 through 7 in declared order, so inserting or reordering changes the number of
    /// every later member.
    /// </summary>
    public enum extCall { extGeneralOp, extStartup, extUserLogin, extProjectDBSpec, extSelectProjectDBSpec, extSetAppFlags, extLoadAppSettings, extSaveAppSettings }

    public enum bbPaintStyle
    {
        bbpsNormal, bbpsGlyph
    }

    public enum bbType
    {
        bbtItem, bbtSubItem
    }

    #endregion


    #endregion

    public interface ilFormInterface
    {
        #region PROPERTIES

        Guid OperationId { get; set; }

        #endregion


        #region METHODS

        string LayoutVersion();
        #region LAYOUT PROPERTIES

        DevExpress.Utils.AppearanceDefault DefAppearance { get; }

        bool LayoutRestoredFromRegistry { get; set; }

        #endregion

        void HandleClientMessage(int msgId, string message);
        void SetControlsLayoutVersion();
        #endregion

        string RsrcAuxContainers { get; set; }

        /// <summary>
        /// Besides the standard DevExpress event arguments, both button-edit handlers take an extra
        /// BESpec string.
        /// </summary>
        void ButtonEditCustomDisplayText(object sender, string BESpec, 
              DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e);
        void ButtonEditClick(DevExpress.XtraEditors.ButtonEdit sender, string BESpec, EventArgs e);

        DevExpress.Utils.ToolTipController ToolTipController { get; }
    }

}
