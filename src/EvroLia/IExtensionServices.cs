/*
 * Contract for calling extensions and checking whether one is enabled.
 */
namespace EvroLia
{
    public interface IExtensionServices
    {
        ExtensionOpResult Call(extCall callSpec, object flags = null);
        bool ExtEnabled(string extCode, string extId);
    }
}
