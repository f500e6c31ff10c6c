/*
 * Bit-flag codes for application-level notifications; each nonzero member is a distinct power of
 * two from 1 to 1024, so codes combine with bitwise OR.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum ApplicationNotificationCode
    {
        ancNone = 0x0000,
        ancProjectNew = 1,
        ancProjectOpened = 2,
        ancRefreshCaption = 4,
        ancSetButtons = 8,
        ancCloseMainForm = 16,
        ancProjectClosing = 32,
        ancDataSourceChanged = 64,
        ancGetMainFrmOperations = 128,
        ancGetProject = 256,
        ancCloseAllProjects = 512,
        ancActionListModified = 1024,
    }
}
