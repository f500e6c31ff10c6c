/*
 * Tests the XML-backed registry in RegistryFunctions. Subkey paths live under a Base root, and the
 * tests set and read entries, export and import the hive, and rename subkeys by encrypting and
 * decrypting them. They also delete entries and subkeys and run RemoveRedundancies. The functions
 * work on one shared document, so each test starts with InitialiseDocument. The tests depend on
 * xUnit running the methods of one class one after another.
 */
using System.IO;
using CustomBuiltRegistry;
using Xunit;

namespace RegistryTests
{
    public class RegistryTests
    {
        [Fact]
        public void SetReadExportImportDeleteAndEncrypt()
        {
            RegistryFunctions.InitialiseDocument();
            // Passing true creates missing subkeys. The second call overwrites Width, so 1024 is
            // read back.
            Assert.True(RegistryFunctions.SetKeyValue("/Base/App/Window", "Width", "800", true));
            Assert.True(RegistryFunctions.SetKeyValue("/Base/App/Window", "Width", "1024", true));
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            // Each path step is a child of the one before, so /Base/Window is not /Base/App/Window.
            Assert.True(RegistryFunctions.SetKeyValue("/Base/Window", "Width", "333", true));
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            Assert.True(RegistryFunctions.SetKeyValue("/Base/App/Window", "User", "Müller", true));
            Assert.True(RegistryFunctions.SetKeyValue("/Base/Global", "Lang", "de", true));

            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            Assert.True(RegistryFunctions.ExportRegistryHive(file));
            RegistryFunctions.InitialiseDocument();
            // A new document holds nothing, and the import brings the exported hive back.
            Assert.Null(RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            Assert.True(RegistryFunctions.ImportRegistryHive(file));
            File.Delete(file);
            // A path without the leading /Base reaches the same subkey.
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("App/Window", "Width"));

            // With the parent flag, App itself is renamed to its ciphertext, so the plain path no
            // longer resolves.
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/Base/App", true, "secret"));
            Assert.Null(RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            // The name is rebuilt with TDESEncryption and the same key, so the test expects
            // encryption of a name to give the same text each time.
            string hidden = "/Base/" + TDESEncryption.Encrypt("App", "secret");
            // Decryption is addressed by the encrypted name. Entry values, including the non-ASCII
            // one, come back intact.
            Assert.True(RegistryFunctions.DecryptSubKeyPath(hidden, true, "secret"));
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            Assert.Equal("Müller", RegistryFunctions.GetKeyValue("/Base/App/Window", "User"));
            // Without the parent only the subkeys below it are renamed; the target keeps its name.
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/Base/App", false, "secret"));
            Assert.Equal("de", RegistryFunctions.GetKeyValue("/Base/Global", "Lang"));
            Assert.Null(RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            Assert.True(RegistryFunctions.DecryptSubKeyPath("/Base/App", false, "secret"));
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));

            // DeleteKey returns false once the entry is already gone.
            Assert.True(RegistryFunctions.DeleteKey("/Base/App/Window", "Width", false));
            Assert.Null(RegistryFunctions.GetKeyValue("/Base/App/Window", "Width"));
            Assert.False(RegistryFunctions.DeleteKey("/Base/App/Window", "Width", false));
        }

        [Theory]
        [InlineData("/Base/A/B")]
        [InlineData("Base/A/B")]
        [InlineData("/A/B")]
        [InlineData("A/B")]
        public void PathFormsReachTheSameSubKey(string path)
        {
            RegistryFunctions.InitialiseDocument();
            // All four forms, with or without the leading slash and with or without Base, end at
            // /Base/A/B.
            Assert.True(RegistryFunctions.CreateSubKeyTree(path));
            Assert.True(RegistryFunctions.SetKeyValue(path, "K", "v", false));
            Assert.Equal("v", RegistryFunctions.GetKeyValue("/Base/A/B", "K"));
            Assert.Equal("v", RegistryFunctions.GetKeyValue("A/B", "K"));
        }

        [Fact]
        public void DeleteKeyRemovesAnEmptySubKeyOnlyWhenAsked()
        {
            RegistryFunctions.InitialiseDocument();
            RegistryFunctions.SetKeyValue("/A/B", "K", "v", true);
            RegistryFunctions.SetKeyValue("/A/C", "K", "v", true);
            // With false, B stays after losing its only entry, so CreateSubKey reports false. With
            // true, the emptied C is removed, so it can be created again.
            Assert.True(RegistryFunctions.DeleteKey("/A/B", "K", false));
            Assert.False(RegistryFunctions.CreateSubKey("/A", "B"));
            Assert.True(RegistryFunctions.DeleteKey("/A/C", "K", true));
            Assert.True(RegistryFunctions.CreateSubKey("/A", "C"));
            // Passing false does not create the missing subkey X, so the set fails.
            Assert.False(RegistryFunctions.SetKeyValue("/A/X", "K", "v", false));
            // The root stays when its last entry goes, and is no subkey to delete.
            RegistryFunctions.InitialiseDocument();
            Assert.True(RegistryFunctions.SetKeyValue("/Base", "K", "v", true));
            Assert.True(RegistryFunctions.DeleteKey("/Base", "K", true));
            // The root cannot be deleted, and afterwards the document still accepts new keys.
            Assert.False(RegistryFunctions.DeleteSubKeyPath("/Base"));
            Assert.True(RegistryFunctions.SetKeyValue("/A", "K", "v", true));
        }

        [Theory]
        [InlineData("Basement/B")]
        [InlineData("/Basement/B")]
        [InlineData("/A/BaseLine")]
        [InlineData("A/BaseLine")]
        public void SubKeyNamesStartingWithBaseKeepTheirName(string path)
        {
            RegistryFunctions.InitialiseDocument();
            Assert.True(RegistryFunctions.SetKeyValue(path, "K", "v", true));
            // Only a whole Base step counts as the root. Basement and BaseLine are ordinary
            // subkeys stored under /Base.
            Assert.Equal("v", RegistryFunctions.GetKeyValue("/Base/" + path.TrimStart('/'), "K"));
        }

        [Fact]
        public void EncryptingASubKeyLeavesSiblingsWhoseNamesStartTheSame()
        {
            RegistryFunctions.InitialiseDocument();
            RegistryFunctions.SetKeyValue("/a/x", "K", "1", true);
            RegistryFunctions.SetKeyValue("/ab/y", "K", "2", true);
            // Renaming matches whole names, so the sibling /ab is left alone with and without the
            // parent flag.
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/a", false, "secret"));
            Assert.Equal("2", RegistryFunctions.GetKeyValue("/ab/y", "K"));
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/a", true, "secret"));
            Assert.Equal("2", RegistryFunctions.GetKeyValue("/ab/y", "K"));
        }

        [Fact]
        public void DecryptingWithAWrongKeyKeepsEntriesAndSubKeys()
        {
            RegistryFunctions.InitialiseDocument();
            RegistryFunctions.SetKeyValue("/App/Window", "Width", "1024", true);
            RegistryFunctions.CreateSubKeyTree("/Empty/Inner");
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/App", false, "secret"));
            Assert.True(RegistryFunctions.EncryptSubKeyPath("/Empty", false, "secret"));
            // A wrong key returns false and leaves the encrypted names in place. The right key
            // then still restores them, including the subkey Inner, which holds no entries.
            Assert.False(RegistryFunctions.DecryptSubKeyPath("/App", false, "wrong"));
            Assert.False(RegistryFunctions.DecryptSubKeyPath("/Empty", false, "wrong"));
            Assert.True(RegistryFunctions.DecryptSubKeyPath("/App", false, "secret"));
            Assert.True(RegistryFunctions.DecryptSubKeyPath("/Empty", false, "secret"));
            Assert.Equal("1024", RegistryFunctions.GetKeyValue("/App/Window", "Width"));
            // A false result means Inner exists again under its plain name.
            Assert.False(RegistryFunctions.CreateSubKey("/Empty", "Inner"));
        }

        [Fact]
        public void RemoveRedundanciesKeepsTheHiveWhenAnEntryCannotBeAddedAgain()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // The first subkey's name contains an apostrophe. The test expects RemoveRedundancies
            // to keep that entry and the rest of the hive.
            File.WriteAllText(file, "<Base><SubKey Name=\"Bob's\"><Entry Name=\"K\" Content=\"1\" /></SubKey><SubKey Name=\"App\"><Entry Name=\"K\" Content=\"2\" /></SubKey></Base>");
            Assert.True(RegistryFunctions.ImportRegistryHive(file));
            File.Delete(file);
            RegistryFunctions.RemoveRedundancies();
            // Internal.hive exposes the XML document. The XPath literal is in double quotes, so
            // the apostrophe can stand inside it.
            Assert.NotNull(RegistryFunctions.Internal.hive.SelectSingleNode("Base/SubKey[@Name=\"Bob's\"]/Entry"));
            Assert.Equal("2", RegistryFunctions.GetKeyValue("/App", "K"));
        }
    }
}
