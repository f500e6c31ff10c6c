/*
 * Bit-flag codes for drawing, sheet and view notifications. Members after dncNone take successive
 * powers of two, 1 through 4194304 (2^22), so any set of them combines with bitwise OR within the
 * int underlying type.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum DrawingNotificationCode
    {
        /// <summary>
        /// Zero, so it reads as no flag set.
        /// </summary>
        dncNone = 0x0000,
        dncStoreSheet = 1,
        dncCancelAction = 2,
        dncClosingSheet = 4,
        dncSetButtons = 8,
        dncSetScale = 16,
        dncSetRotation = 32,
        dncSetOrigin = 64,
        dncSetDimensions = 128,
        dncRecalc = 256,
        dncSetBackground = 512,
        dncUpdateTitles = 1024,
        dncReloadSheet = 2048,
        dncHighlightInstanceFigures = 4096,
        dncHighlightFigure = 8192,
        dncSetMeasurementSettings = 16384,
        dncHandleKeyDown = 32768,
        dncSheetOpened = 65536,
        dncSheetClosed = 131072,
        dncSheetMadeCurrent = 262144,
        dncRefreshSheet = 524288,
        dncSetBWMode = 1048576,
        dncIfcOpened = 2097152,
        dncIfcMadeCurrent = 4194304,
    }
}
