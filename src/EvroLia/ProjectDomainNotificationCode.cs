/*
 * Bit-flag codes for project-domain refresh and lifecycle notifications. Every nonzero member is a
 * single power of two, so any combination stays distinguishable under bitwise OR.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum ProjectDomainNotificationCode
    {
        pdncNone = 0x0000,
        pdncRefreshCategories = 1,
        pdncRefreshProject =2,
        pdncRefreshSheets = 4,
        pdncRefreshTitle = 8,
        pdncRefreshAll = 16,
        pdncCreateMediator = 32,
        pdncRefreshWBS = 128,
        pdncProjectClosing = 512,
        pdncSaveProject = 1024,
        pdncRefreshMsrmntModules = 2048,
        pdncRefreshWBSMsrmntsTree = 4096,    
    }
}
