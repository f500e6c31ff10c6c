/*
 * ConnectionType starts at 1 and counts upward, so its default value 0 names no member.
 */
namespace EvroLia.Datastores
{
    public enum ConnectionType { SQLServer = 1, CompactSQLServer, mdbServer, FirebirdServer };
    public delegate void OnRowUpdating(System.Data.Common.RowUpdatingEventArgs e, object txn);
    public delegate void OnRowUpdated(System.Data.Common.RowUpdatedEventArgs e, object txn);
}
