/*
 * Categories a notification client belongs to, numbered 0 through 4.
 */
namespace EvroLia
{
    public enum NotificationClientClass
    {
        nccApplication = 0,
        nccGlobalController = 1,
        nccMainFrm = 2,
        nccLibrary = 3,
        nccProject = 4,

    }
}
