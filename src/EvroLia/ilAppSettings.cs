/*
 * Keeps one shared, lazily created set of per-user settings with defaults. The first read of
 * AppSettings builds an instance, loads it, and then hands it to ilStandardLIB. Load reads
 * serialized data from a file under the application data folder, or from an extension service
 * call, depending on AppFlags.AppSettingsInFile. When no data comes back, it resets the defaults
 * and saves them if a user is logged in. Otherwise it deserializes a temporary object and copies
 * its values onto this instance. A new property needs a line in both SetDefaults and Copy, or it
 * will not keep its loaded value.
 */
using ILStandardLIB;
using ObjectSerialization;
using System;
using System.IO;
using System.Reflection;

namespace EvroLia
{
    [Serializable()]
    public class ilAppSettings : IilAppSettings
    {
        #region properties
        /// <summary>
        /// Singleton backing field; it stays null until AppSettings is first read.
        /// </summary>
        static ilAppSettings m_AppSettings;
        /// <summary>
        /// Load runs before the instance is published to ilStandardLIB, so the library receives
        /// values already loaded rather than bare defaults.
        /// </summary>
        public static ilAppSettings AppSettings
        {
            get
            {
                if (m_AppSettings == null)
                {
                    m_AppSettings = new ilAppSettings();

                    // load local settings
                    m_AppSettings.Load();

                    // Set AppSettings into ilStandardLIB
                    ilStandardLIB.ilAppSettings = m_AppSettings;
                }
                return m_AppSettings;
            }
        }
        /// <summary>
        /// Only file mode checks the disk; in service mode this always reports true.
        /// </summary>
        public static bool AppSettingsExist
        {
            get
            {
                if (ilLIB.AppFlags.AppSettingsInFile) return File.Exists(AppSettingsCode);
                else return true;
            }
        }
        /// <summary>
        /// The name starts with a backslash, so the folder or application name is joined to it
        /// without adding a separator. In file mode the result is a disk path; in service mode it
        /// is a name built from ApplicationName.
        /// </summary>
        public static string AppSettingsCode
        {
            get
            {
                string AppSettingsFilePath = @"\AppSettings.xml";

                if (ilLIB.AppFlags.AppSettingsInFile) return ilStandardLIB.AppDataFolder + AppSettingsFilePath;
                else return ilStandardLIB.ApplicationName + AppSettingsFilePath;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Defaults are applied here so that a new instance is usable before Load replaces any
        /// values.
        /// </summary>
        public ilAppSettings()
            : base()
        {
            // Set defaults
            SetDefaults();
        }
        /// <summary>
        /// Lang takes the entry at index 1 of LanguagesName, so that list must have at least two
        /// entries.
        /// </summary>
        private void SetDefaults()
        {
            // default application settings
            ConnectionString = "";
            Datastore = 2;
            JobColor = "";
            ShowMeasurementHint = true;
            TrimVectorForBackground = false;
            Lang = ILStandardLIB.ilStandardLIB.LanguagesName[1];
            LetterSize = 10;
            dpiPDF2JPG = 200;
            SQLServerConnectionTimeout = 15;
            SQLServerCommandTimeout = 30;
            StandardMessagesView = "";
            CurveResolution = 150;
            ImageInterpolationMode = 0;
            LegendsTableTextHeight = 0d;
            RebarElmntDimTextHeight = 0.1d;
            RebarElmntLabelScale = 0.3d;
            CompareAreasFactor = 0.01d;
            ShapeHeight = 0d;
            ShapeWidth = 0d;
            CellMargin = 0.1d;
            mumInitialDirectory = "";
            LoadDrawingInitialDirectory = "";
            RecentXlsFormulae = "";
            RecentProjectFiles = "";
            LineWidth = .2d;
            Build2dTableInOpenDocs = false;
            SkinName = "";
            MaxPolylineNodes = 100;
            DockingDelay = 0;
            WorkOnTempProjectFile = 0;
        }
        /// <summary>
        /// Values are copied into this instance rather than swapping the singleton, so references
        /// handed out earlier, including the one in ilStandardLIB, see the loaded values. A null
        /// source leaves every current value unchanged.
        /// </summary>
        private void Copy(ilAppSettings source)
        {
            if (source == null) return;

            // default application settings
            ConnectionString = source.ConnectionString;
            Datastore = source.Datastore;
            JobColor = source.JobColor;
            ShowMeasurementHint = source.ShowMeasurementHint;
            TrimVectorForBackground = source.TrimVectorForBackground;
            Lang = source.Lang;
            LetterSize = source.LetterSize;
            dpiPDF2JPG = source.dpiPDF2JPG;
            SQLServerConnectionTimeout = source.SQLServerConnectionTimeout;
            SQLServerCommandTimeout = source.SQLServerCommandTimeout;
            StandardMessagesView = source.StandardMessagesView;
            CurveResolution = source.CurveResolution;
            ImageInterpolationMode = source.ImageInterpolationMode;
            LegendsTableTextHeight = source.LegendsTableTextHeight;
            RebarElmntDimTextHeight = source.RebarElmntDimTextHeight;
            RebarElmntLabelScale = source.RebarElmntLabelScale;
            CompareAreasFactor = source.CompareAreasFactor;
            ShapeHeight = source.ShapeHeight;
            ShapeWidth = source.ShapeWidth;
            CellMargin = source.CellMargin;
            mumInitialDirectory = source.mumInitialDirectory;
            LoadDrawingInitialDirectory = source.LoadDrawingInitialDirectory;
            RecentXlsFormulae = source.RecentXlsFormulae;
            RecentProjectFiles = source.RecentProjectFiles;
            LineWidth = source.LineWidth;
            Build2dTableInOpenDocs = source.Build2dTableInOpenDocs;
            SkinName = source.SkinName;
            MaxPolylineNodes = source.MaxPolylineNodes;
            DockingDelay = source.DockingDelay;
            WorkOnTempProjectFile = source.WorkOnTempProjectFile;
        }
        /// <summary>
        /// In file mode the whole instance is serialized to the AppSettingsCode path; in service
        /// mode the call passes null as its argument.
        /// </summary>
        public void Save()
        {
            // save application settings
            if (ilLIB.AppFlags.AppSettingsInFile) ilLIB.StreamToFile(ilLIB.SerializeObject(this), AppSettingsCode);
            else ilLIB.ExtensionServicesCall(extCall.extSaveAppSettings, null);

        }
        public void Load()
        {
            string appSettingsFilePath = AppSettingsCode;

            MemoryStream inputStream = null;

            if (ilLIB.AppFlags.AppSettingsInFile)
            {
                // A missing file leaves inputStream null, which sends Load down the defaults
                // branch.
                if (File.Exists(appSettingsFilePath)) inputStream = ilLIB.StreamFromFile(appSettingsFilePath);
            }
            else
            {
                ExtensionOpResult opRes = ilLIB.ExtensionServicesCall(extCall.extLoadAppSettings, null);
                // The value is used only when Res is true; a Value that is not a MemoryStream also
                // becomes null through the as cast.
                if (opRes.Res) inputStream = opRes.Value as MemoryStream;
            }

            // run-time generated, store to disk
            if (inputStream == null)
            {
                // This resets values set since construction, so a repeated Load with no stored
                // data returns to defaults.
                SetDefaults();

                // if user GID is Empty, then no user is logged in and no save occurs
                // With no user logged in, the defaults live only in memory, and the next Load
                // takes this branch again.
                if (ilLIB.AppFlags.UserGID != Guid.Empty.ToString()) Save();
                return;
            }

            // deserialize
            ObjectDeserializer deserializer = new ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
            // If the stream holds another type, the as cast yields null and Copy keeps the current
            // values.
            ilAppSettings newAppSettings = deserializer.Deserialize(inputStream) as ilAppSettings;
            Copy(newAppSettings);
        }
        #endregion
        #region properties for dev exp style component ribbon
        /// <summary>
        /// Every setting is a public read-write property, and each one appears in both SetDefaults
        /// and Copy.
        /// </summary>
        public string ConnectionString { get; set; } // database connection string
        public int Datastore { get; set; }
        public string JobColor { get; set; }
        public bool ShowMeasurementHint { get; set; }
        public bool TrimVectorForBackground { get; set; }
        public string Lang { get; set; }
        public float LetterSize { get; set; }
        public int dpiPDF2JPG { get; set; }
        public int SQLServerConnectionTimeout { get; set; }
        public int SQLServerCommandTimeout { get; set; }
        public string StandardMessagesView { get; set; }
        public int CurveResolution { get; set; }
        public int ImageInterpolationMode { get; set; }
        public Double LegendsTableTextHeight { get; set; }
        public Double RebarElmntDimTextHeight { get; set; }
        public Double RebarElmntLabelScale { get; set; }
        public Double CompareAreasFactor { get; set; }
        public Double ShapeHeight { get; set; }
        public Double ShapeWidth { get; set; }
        public Double CellMargin { get; set; }
        public string mumInitialDirectory { get; set; }
        public string LoadDrawingInitialDirectory { get; set; }
        public string RecentXlsFormulae { get; set; }
        public string RecentProjectFiles { get; set; }
        public Double LineWidth { get; set; }
        public bool Build2dTableInOpenDocs { get; set; }
        public string SkinName { get; set; }
        public int MaxPolylineNodes { get; set; }
        public int DockingDelay { get; set; }
        public int WorkOnTempProjectFile { get; set; }
        #endregion
    }
}
