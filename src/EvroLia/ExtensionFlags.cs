/*
 * String constants identifying an extension by code and id.
 */
namespace EvroLia
{
    public static class ExtensionFlags
    {
        public const string elktrExtId = "NU_9B4194A9-1632-48A6-B434-D422DBA81CC9";
        public const string elktrExtCode = "NU_elktrExtId";

    }
}
