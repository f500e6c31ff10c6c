/*
 * Application-wide services contract: settings storage and key deletion, language checks,
 * string-coded notifications, unit alias data, memory clearing, and operations taking a spec
 * passed as object.
 */
namespace EvroLia
{
    public interface IApplicationGlobalObject
    {
        void DisableSplitDrawings();
        void PassDataFromLayerToMeasurement(object dsSpec);
        void AdjustSheetFigures_SymeLor(Datastores.Datastore datastore);
        bool LanguageIsValid(string lang);
        void SendNotification(string code);
        void SaveSetting(string settingCode, object value);
        object ReadSetting(string settingCode);
        void DeleteKeyTree(string subkey);
        void SetDrawingsTypes(object dsSpec);
        System.Data.DataTable UnitAliases();
        void ClearMem();
    }
}
