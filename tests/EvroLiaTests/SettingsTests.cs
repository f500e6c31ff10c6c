/*
 * Checks that user and global settings round-trip through their store. The store is an XML file
 * under the folder named by XDG_CONFIG_HOME, or, when file storage is switched off, calls on the
 * extension services object. Run copies its inputs into data slots of a child domain, and the work
 * reads them with In. Results come back through slots written with Out, which the test reads with
 * GetData before unloading the domain. The constructor points XDG_CONFIG_HOME at a temp folder
 * unique to the test instance. Dispose restores the variable and removes that folder and the
 * global settings file next to the executing assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EvroLia;
using ILStandardLIB;
using Xunit;

namespace EvroLiaTests
{
    // Each step runs in a fresh AppDomain: fresh statics, so the settings are read again from their store.
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// A GUID in N format makes the folder name unique to each test instance, so runs do not
        /// share settings files.
        /// </summary>
        readonly string home = Path.Combine(Path.GetTempPath(), "evrolia-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overwrites the variable, so Dispose can put back the
        /// earlier value, including null when it was unset.
        /// </summary>
        readonly string keepHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SettingsTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", keepHome);
            if (Directory.Exists(home)) Directory.Delete(home, true);
            // The temp-folder cleanup above does not reach this file, so Dispose deletes it from
            // the assembly folder separately.
            File.Delete(Path.Combine(ilStandardLIB.ExecutingAssemblyFolder, "AppSettingsGlobal.xml"));
        }

        static AppDomain Run(CrossAppDomainDelegate work, params object[] data)
        {
            // The child domain reuses the current setup information, so it loads the same
            // assemblies. The environment variable is process-wide, so the child domain sees the
            // temp home too.
            AppDomain d = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            // Inputs go into slots named in0, in1 and so on, which the work reads back with In(i).
            for (int i = 0; i < data.Length; i++) d.SetData("in" + i, data[i]);
            // The work may set CurrentCulture, and the callback runs on this thread, so the
            // culture is saved and restored in finally to keep it out of later assertions.
            CultureInfo keep = CultureInfo.CurrentCulture;
            try { d.DoCallBack(work); }
            finally { CultureInfo.CurrentCulture = keep; }
            // The domain is returned still loaded so the caller can read its result slots. The
            // caller must unload it.
            return d;
        }

        /// <summary>
        /// In and Out run inside the child domain. Each works on that domain's own data slots, and
        /// the values passed here are strings, bools and ints.
        /// </summary>
        static object In(int i) { return AppDomain.CurrentDomain.GetData("in" + i); }
        static void Out(string name, object value) { AppDomain.CurrentDomain.SetData(name, value); }

        [Fact]
        public void InFile_DefaultsSavedAndReadBackFresh()
        {
            // First run, with nothing stored. Reading AppSettings gives defaults such as en-US and
            // hands the same instance to ilStandardLIB.ilAppSettings. No file is written yet.
            AppDomain d = Run(() =>
            {
                ilAppSettings s = ilAppSettings.AppSettings;
                Out("lang", s.Lang);
                Out("handed", ilStandardLIB.ilAppSettings == s);
                Out("written", File.Exists(ilAppSettings.AppSettingsCode));
            });
            Assert.Equal("en-US", d.GetData("lang"));
            Assert.True((bool)d.GetData("handed"));
            Assert.False((bool)d.GetData("written"));
            AppDomain.Unload(d);

            d = Run(() =>
            {
                // de-DE writes decimals with a comma. The third run still expects 12.5 and 0.75
                // back, so storage must not depend on the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                ilLIB.AppFlags.UserGID = Guid.NewGuid().ToString();
                ilAppSettings.AppSettings.LetterSize = 12.5f;
                // The test expects that a property assigned after a UserGID is set has already
                // written the file, while the global UseMFactor still reads 0.
                Out("written", File.Exists(ilAppSettings.AppSettingsCode) && ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor == 0);
                ilAppSettings.AppSettings.Lang = "zh-CN";
                ilAppSettings.AppSettings.RebarElmntLabelScale = 0.75;
                ilAppSettings.AppSettings.Save();
                ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor = 3;
                ilAppSettingsGlobal.AppSettingsGlobal.Save();
            });
            Assert.True((bool)d.GetData("written"));
            AppDomain.Unload(d);
            // Checked from the outer domain after the child domain is unloaded, under
            // XDG_CONFIG_HOME/ILStandardLIB.
            Assert.True(File.Exists(Path.Combine(home, "ILStandardLIB", "AppSettings.xml")));

            d = Run(() =>
            {
                ilAppSettings s = ilAppSettings.AppSettings;
                // The culture is switched after the settings load, so it only affects how
                // string.Join formats the numbers. The expected string is 12.5|zh-CN|0.75|2|3,
                // with Datastore read as 2 and the global factor as 3.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Out("read", string.Join("|", s.LetterSize, s.Lang, s.RebarElmntLabelScale, s.Datastore, ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor));
            });
            Assert.Equal("12.5|zh-CN|0.75|2|3", d.GetData("read"));
            AppDomain.Unload(d);
        }

        /// <summary>
        /// Fake extension services. Each call is recorded. A call whose flags equal ApplicationName
        /// plus \AppSettingsGlobal.xml is answered with Global, and every other call with Stored.
        /// Res is false when the chosen stream is null.
        /// </summary>
        class Services : IExtensionServices
        {
            public List<extCall> Calls = new List<extCall>();
            public MemoryStream Stored, Global;
            public ExtensionOpResult Call(extCall callSpec, object flags = null)
            {
                Calls.Add(callSpec);
                MemoryStream ms = flags as string == ilStandardLIB.ApplicationName + @"\AppSettingsGlobal.xml" ? Global : Stored;
                return new ExtensionOpResult { Res = ms != null, Value = ms };
            }
            public bool ExtEnabled(string extCode, string extId) { return true; }
        }

        [Fact]
        public void InService_LoadAndSaveGoThroughExtensionServices()
        {
            AppDomain d = Run(() =>
            {
                ilLIB.AppFlags.AppSettingsInFile = false;
                // Stored starts as a serialized user settings object, so the first load yields
                // LetterSize 14 and Lang it-IT instead of defaults.
                var svc = new Services { Stored = ilLIB.SerializeObject(new ilAppSettings { LetterSize = 14, Lang = "it-IT" }) };
                ilLIB.ExtensionServices = svc;
                Out("read", ilAppSettings.AppSettings.LetterSize + "|" + ilAppSettings.AppSettings.Lang);
                ilAppSettings.AppSettings.Save();
                svc.Stored = null;
                ilLIB.AppFlags.UserGID = Guid.NewGuid().ToString();
                // Global is never set in this test, so the global load gets no stream and
                // UseMFactor stays 0. The expected call list shows one load and one save for each
                // of the two settings objects.
                Out("global", ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor);
                Out("calls", string.Join(",", svc.Calls));
                // In(0) is the temp home passed to Run. The folder must not exist, which shows
                // nothing went to disk while services hold the settings.
                Out("written", Directory.Exists((string)In(0)));
            }, home);
            Assert.Equal("14|it-IT", d.GetData("read"));
            Assert.Equal(0, d.GetData("global"));
            Assert.Equal("extLoadAppSettings,extSaveAppSettings,extLoadAppSettings,extSaveAppSettings", d.GetData("calls"));
            Assert.False((bool)d.GetData("written"));
            AppDomain.Unload(d);
        }

        [Fact]
        public void InService_GlobalSettingsLoadTheirOwnData()
        {
            AppDomain d = Run(() =>
            {
                ilLIB.AppFlags.AppSettingsInFile = false;
                // Both streams are set, so the global load is told apart only by its flags. It
                // reads UseMFactor 4, not the user settings data.
                ilLIB.ExtensionServices = new Services { Stored = ilLIB.SerializeObject(new ilAppSettings { LetterSize = 14 }), Global = ilLIB.SerializeObject(new ilAppSettingsGlobal { UseMFactor = 4 }) };
                Out("read", ilAppSettings.AppSettings.LetterSize + "|" + ilAppSettingsGlobal.AppSettingsGlobal.UseMFactor);
            });
            Assert.Equal("14|4", d.GetData("read"));
            AppDomain.Unload(d);
        }
    }
}
