/*
 * Holds the settings that describe where a datastore lives, such as server, database name, port,
 * credentials, file name and service flags, and copies them with Duplicate. For file-based
 * databases MoveDB can move work onto a copy of the file in the user's application data folder,
 * records the real path in OriginalFilename while the copy is in use, and copies the file back
 * later. GetMainFilename always names the real file, whichever of the two paths is current.
 */
using DevExpress.XtraEditors;
using ILStandardLIB;
using System;
using System.IO;

namespace EvroLia.Datastores
{
    /// <summary>
    /// Connection settings for one datastore; derived specs add their own fields and reuse
    /// Duplicate.
    /// </summary>
    public class DatastoreSpecBase
    {
        public string ServerName { get; set; }
        public string DBName { get; set; }
        public int Port { get; set; }
        public string ServerUserId { get; set; }
        public string ServerPassword { get; set; }
        public SQLServerAuthenticationMode SQLServerAuthentication { get; set; }
        public string ProjectsDBPassword { get; set; }
        public string Filename { get; set; }
        public string OriginalFilename { get; set; }
        public string ServiceSpecificFlags { get; set; }

        public DatastoreSpecBase()
        {
            ServerName = "";
            DBName = "";
            Port = 0;
            SQLServerAuthentication = SQLServerAuthenticationMode.SQLServerAuthentication;
            ServerUserId = "";
            ServerPassword = "";
            ProjectsDBPassword = "";
            Filename = "";
            ServiceSpecificFlags = "";
        }

        /// <summary>
        /// Copies every base property into newDsSpec, or into a new base instance if none is given,
        /// so a derived Duplicate can pass its own instance and then copy its extra fields.
        /// </summary>
        public virtual DatastoreSpecBase Duplicate(DatastoreSpecBase newDsSpec= null)
        {
            if (newDsSpec == null)
                newDsSpec = new DatastoreSpecBase();
            newDsSpec.ServerName = ServerName;
            newDsSpec.DBName = DBName;
            newDsSpec.Port= Port;
            newDsSpec.SQLServerAuthentication = SQLServerAuthentication;
            newDsSpec.ServerUserId = ServerUserId;
            newDsSpec.ServerPassword = ServerPassword;
            newDsSpec.ProjectsDBPassword = ProjectsDBPassword;
            newDsSpec.Filename = Filename;
            newDsSpec.OriginalFilename = OriginalFilename;
            newDsSpec.ServiceSpecificFlags = ServiceSpecificFlags;

            return (newDsSpec);
        }

        /// <summary>
        /// While a temporary copy is in use OriginalFilename holds the real path; it is null or
        /// empty otherwise.
        /// </summary>
        public string GetMainFilename()
        {
            return (string.IsNullOrEmpty(OriginalFilename) ? Filename : OriginalFilename);
        }
      
        /// <summary>
        /// Returns false when temporary-file work is off in both the configuration and the app
        /// settings, or when moving back finds no temporary file.
        /// </summary>
        public virtual bool MoveDB(bool dbToTemp)
        {
            if (ilLIB.ConfigAppSetting("WorkOnTempProjectFile") != "1" &&
                !(ilAppSettings.AppSettings.WorkOnTempProjectFile == 1))
                return (false);

            // The temporary copy lives in a per-application subfolder of the roaming application
            // data folder, keyed only by file name.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Alconsoft\" + ilStandardLIB.ApplicationName;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            var _prevCursor = System.Windows.Forms.Cursor.Current;
            try
            {
                string tempFilename = folder + @"\" + Path.GetFileName(this.Filename);

                if (dbToTemp)
                {
                    bool doCopy = true;
                    if (File.Exists(tempFilename))
                    {
                        // An existing temporary copy is replaced only when the user answers No;
                        // Yes keeps the older copy and works on it.
                        doCopy = XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc("KeepTheFileText"), ilStandardLIB.RsrcMngr.GetStrRsrc("KeepTheFileCaption"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No;
                        if(doCopy)
                            File.Delete(tempFilename);
                    }

                    if (doCopy)
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        File.Copy(this.Filename, tempFilename);
                    }
                    // Filename now points at the copy, and OriginalFilename keeps the real path
                    // for the move back.
                    this.OriginalFilename = this.Filename;
                    this.Filename = tempFilename;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    if (!File.Exists(tempFilename))
                        return (false);

                    // The original is deleted first because File.Copy without overwrite fails when
                    // the target exists.
                    if (File.Exists(this.OriginalFilename))
                        File.Delete(this.OriginalFilename);

                    File.Copy(tempFilename, this.OriginalFilename);
                    File.Delete(tempFilename);

                    this.Filename = this.OriginalFilename;
                    // Clearing OriginalFilename makes GetMainFilename fall back to Filename again.
                    this.OriginalFilename = null;
                }
            }
            finally
            {
                // Restores the cursor even if a copy or delete throws.
                System.Windows.Forms.Cursor.Current = _prevCursor;
            }
            return (true);
        }
    }
}
