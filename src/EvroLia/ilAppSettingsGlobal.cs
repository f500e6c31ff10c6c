/*
 * Keeps one shared, lazily created set of machine-wide settings, currently just UseMFactor. It
 * follows the same load and save steps as the per-user settings, with defaults applied on
 * construction and again when no stored data is found. In file mode the data file sits in the
 * executing assembly's folder rather than the user's data folder. Unlike the per-user settings,
 * the loaded instance is not handed to ilStandardLIB. Loaded values are copied onto the singleton,
 * never replacing it.
 */
using ILStandardLIB;
using ObjectSerialization;
using System;
using System.IO;
using System.Reflection;

namespace EvroLia
{
    [Serializable()]
    public class ilAppSettingsGlobal
    {
        #region properties
        static ilAppSettingsGlobal m_AppSettingsGlobal;
        /// <summary>
        /// The first read creates the instance and loads it; later reads return that same object.
        /// </summary>
        public static ilAppSettingsGlobal AppSettingsGlobal
        {
            get
            {
                if (m_AppSettingsGlobal == null)
                {
                    m_AppSettingsGlobal = new ilAppSettingsGlobal();

                    // laod global settings
                    m_AppSettingsGlobal.Load();
                }
                return m_AppSettingsGlobal;
            }
        }
        /// <summary>
        /// The file-mode path is the executing assembly folder plus the file name, so every user of
        /// that installation reads the same file.
        /// </summary>
        private static string AppSettingsGlobalCode
        {
            get
            {
                string AppSettingsFilePath = @"\AppSettingsGlobal.xml";

                if (ilLIB.AppFlags.AppSettingsInFile) return ILStandardLIB.ilStandardLIB.ExecutingAssemblyFolder + AppSettingsFilePath;
                else return ILStandardLIB.ilStandardLIB.ApplicationName + AppSettingsFilePath;
            }
        }
        #endregion

        #region methods
        public ilAppSettingsGlobal()
        {
            // Set defaults
            SetDefaults();
        }
        public void Load()
        {
            string appSettingsGlobalFilePath = AppSettingsGlobalCode;

            MemoryStream inputStream = null;

            if (ilLIB.AppFlags.AppSettingsInFile)
            {
                if (File.Exists(appSettingsGlobalFilePath)) inputStream = ilLIB.StreamFromFile(appSettingsGlobalFilePath);
            }
            else
            {
                ExtensionOpResult opRes = ilLIB.ExtensionServicesCall(extCall.extLoadAppSettings, appSettingsGlobalFilePath);
                if (opRes.Res) inputStream = opRes.Value as MemoryStream;
            }

            // run-time generated, store to disk
            if (inputStream == null)
            {
                SetDefaults();

                // if user GID is Empty, then no user is logged in and no save occurs
                // Defaults are saved only when a user is logged in; otherwise they stay in memory
                // until the next Load.
                if (ilLIB.AppFlags.UserGID != Guid.Empty.ToString()) Save();
                return;
            }

            // deserialize
            ObjectDeserializer deserializer = new ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
            ilAppSettingsGlobal newAppSettingsGlobal = deserializer.Deserialize(inputStream) as ilAppSettingsGlobal;
            // A null result from a failed cast leaves UseMFactor at its current value.
            Copy(newAppSettingsGlobal);
        }
        private void SetDefaults()
        {
            // default application settings
            UseMFactor = 0;
        }
        private void Copy(ilAppSettingsGlobal source)
        {
            if (source == null) return;

            // default application settings
            UseMFactor = source.UseMFactor;
        }
        /// <summary>
        /// File mode writes this serialized instance to AppSettingsGlobalCode; service mode passes
        /// AppSettingsGlobalCode, so the service can tell these from the per-user settings.
        /// </summary>
        public void Save()
        {
            // save application settings
            if (ilLIB.AppFlags.AppSettingsInFile) ilLIB.StreamToFile(ilLIB.SerializeObject(this), AppSettingsGlobalCode);
            else ilLIB.ExtensionServicesCall(extCall.extSaveAppSettings, AppSettingsGlobalCode);
        }
        #endregion

        #region properties for dev exp style component ribbon
        public int UseMFactor { get; set; }

        #endregion
    }
}
