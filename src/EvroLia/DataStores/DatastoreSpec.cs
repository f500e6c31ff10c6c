/*
 * Describes where a project database lives and how the application reaches it: the storage mode,
 * server and database names, credentials, and file paths. IsSame decides whether two specs point
 * at the same database, and GetMainFilename gives the path that comparison uses. MoveDB can swap
 * Filename for a working copy in a per-user temp folder and later copy that copy back.
 * MoveDB(true) must run before MoveDB(false), because it keeps the real path in OriginalFilename
 * and the return trip needs it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EvroLia.Datastores {
    public enum ApplicationMode {
        illegal = -1,
        exnSQLServerCompact = 0,
        cxnSQLServer = 1,
        exnSQLServer = 2,
        exnSQLServerNmtx = 3,
        exnMdb = 4,
        ampMdb = 5,
        exnSQLServerNmtxPlugin=6,
        exnSQLServerAce = 7,
        exnSQLServerAmp = 8,
        exnSQLServerSASSAmp = 9,
        bzprcFirebird=10,
        prjvSQLServer= 11
    }

    public class DatastoreSpec {
        public ApplicationMode AppMode { get; set; }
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
        /// <summary>
        /// Only the compact and the two Mdb modes count as single-user; every other mode, including
        /// illegal, returns false.
        /// </summary>
        public bool IsSingleUser { 
            get { 
                return AppMode == ApplicationMode.exnSQLServerCompact ||
                    AppMode == ApplicationMode.ampMdb ||
                    AppMode == ApplicationMode.exnMdb;
            }
        }
        
            

        /// <summary>
        /// String fields start empty rather than null; OriginalFilename stays null until MoveDB
        /// moves the database to temp.
        /// </summary>
        public DatastoreSpec() {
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
        /// Strings are immutable, so copying the references gives an independent copy.
        /// </summary>
        public DatastoreSpec Duplicate() {
            DatastoreSpec spec = new DatastoreSpec();

            spec.AppMode = this.AppMode;
            spec.ServerName = this.ServerName;
            spec.DBName = this.DBName;
            spec.Port = this.Port;
            spec.SQLServerAuthentication = this.SQLServerAuthentication;
            spec.ServerUserId = this.ServerUserId;
            spec.ServerPassword = this.ServerPassword;
            spec.ProjectsDBPassword = this.ProjectsDBPassword;
            spec.Filename = this.Filename;
            spec.OriginalFilename = this.OriginalFilename;
            spec.ServiceSpecificFlags = this.ServiceSpecificFlags;

            return (spec);
        }

        /// <summary>
        /// Only exnSQLServer and exnSQLServerCompact can ever match; any other mode returns false,
        /// even against an identical spec. For those two modes dsSpec must not be null. Server
        /// specs match on server and database name, ignoring case. Compact specs match on their
        /// main file path, also ignoring case.
        /// </summary>
        public bool IsSame(DatastoreSpec dsSpec) {
            bool ret = false;
            if (this.AppMode == ApplicationMode.exnSQLServer ||
                this.AppMode == ApplicationMode.exnSQLServerCompact) {
                ret = this.AppMode == dsSpec.AppMode;
                if (ret && this.AppMode == ApplicationMode.exnSQLServer)
                    ret = String.Compare(this.ServerName, dsSpec.ServerName, true) == 0 &&
                        String.Compare(this.DBName, dsSpec.DBName, true) == 0;
                if (ret && this.AppMode == ApplicationMode.exnSQLServerCompact)
                    ret = String.Compare(this.GetMainFilename(), dsSpec.GetMainFilename(), true) == 0;
            } 
            return ret;
        }

        /// <summary>
        /// While the database is in temp, this returns the real path and not the temp copy, so
        /// IsSame still matches the original file.
        /// </summary>
        public string GetMainFilename() {
            return (String.IsNullOrEmpty(OriginalFilename) ? Filename : OriginalFilename);
        }

        public bool MoveDB(bool dbToTemp) {
            if (AppMode != ApplicationMode.exnSQLServerCompact) return(false);
            // Proceeds only if either setting enables WorkOnTempProjectFile; otherwise returns
            // false and leaves the paths unchanged.
            if (ilLIB.ConfigAppSetting("WorkOnTempProjectFile") != "1" && 
                ilAppSettings.AppSettings.WorkOnTempProjectFile != 1) return (false);
            string tempDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                 @"\Alconsoft\" + ILStandardLIB.ilStandardLIB.ApplicationName;
            if (Directory.Exists(tempDir) == false) Directory.CreateDirectory(tempDir);
            Cursor currentCursor = Cursor.Current;
            try {   
                // The temp path keeps only the file name, so C:\data\p.sdf becomes <temp
                // folder>\p.sdf; two projects with the same file name share one temp path.
                string temp = tempDir + @"\" + Path.GetFileName(Filename);
                if (dbToTemp) {
                    bool copyFile = true;
                    if (File.Exists(temp) == true) {
                        // Answering Yes keeps the existing temp copy without copying over it;
                        // answering No deletes it and copies the original again.
                        copyFile = XtraMessageBox.Show(ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("KeepTheFileText"), ILStandardLIB.ilStandardLIB.RsrcMngr.GetStrRsrc("KeepTheFileCaption"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
                        if (copyFile == true) File.Delete(temp);
                    }
                    if (copyFile == true) {
                        Cursor.Current = Cursors.WaitCursor;
                        File.Copy(Filename, temp);
                    }
                    OriginalFilename = Filename;
                    Filename = temp;
                }
                else {
                    Cursor.Current = Cursors.WaitCursor;
                    // Returns false if the temp copy is missing, without changing the paths. The
                    // finally block still restores the cursor.
                    if (File.Exists(temp) == false) return (false);
                    // Deletes the original first because File.Copy will not overwrite. After that,
                    // the temp copy is the only copy until the copy back finishes.
                    if (File.Exists(OriginalFilename) == true) File.Delete(OriginalFilename);
                    File.Copy(temp, OriginalFilename);
                    File.Delete(temp);
                    Filename = OriginalFilename;
                    OriginalFilename = null;
                }
            }
            finally {
                Cursor.Current = currentCursor;
            }
            return (true);
        }
    }
}
