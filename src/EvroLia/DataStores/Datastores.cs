using EvroLia.DataStores;

namespace EvroLia.Datastores
{
  /// <summary>
  /// This static class declares a set of functions to manipulate the Datastore objects.
  /// </summary>
  public static class Datastores
  {
    /// <summary>
    /// Returns null for a connection type that has no case here. Each store is created with an
    /// empty name.
    /// </summary>
    public static Datastore CreateDatastore(string cString, ConnectionType cType)
    {
      Datastore result = null;
      switch (cType)
      {
        case ConnectionType.SQLServer: result = new SQLServerDatastore("", cString, cType); break;
        case ConnectionType.CompactSQLServer: result = new CompactSQLServerDatastore("", cString, cType); break;
        case ConnectionType.mdbServer: result = new OleDbDatastore("", cString, cType); break;
        case ConnectionType.FirebirdServer: result = new FirebirdDataStore("", cString, cType); break;
      }
      return result;
    }
  }
}
