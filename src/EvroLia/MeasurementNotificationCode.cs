/*
 * Notification codes announcing a measurement save and its completion.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum MeasurementNotificationCode
    {
        mncNone = 0x0000,
        mncSave = 3,
        mncSaved = 4
    }
}
