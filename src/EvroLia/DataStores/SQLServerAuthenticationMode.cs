/*
 * Windows authentication is zero, so it is the default mode.
 */
namespace EvroLia.Datastores
{
    public enum SQLServerAuthenticationMode { WindowsAuthentication, SQLServerAuthentication };
}
