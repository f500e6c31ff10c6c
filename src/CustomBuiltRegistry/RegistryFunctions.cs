/*
 * Keeps a registry-like tree in one static XmlDocument: a Base root element, nested SubKey
 * elements carrying a Name attribute, and Entry elements carrying Name and Content attributes.
 * Callers pass slash-separated paths, which Internal.BuildXPath turns into relative XPath queries
 * against the document, and the public methods then read, add, rename or remove nodes. The read
 * and edit operations check the initialised flag and build an empty document on first use, while
 * rename, encryption, export and redundancy removal work on whatever document is already present.
 * Import replaces the document from a file and export writes it back. The public operations report
 * failure with false or null rather than exceptions, and encryption rewrites a branch through
 * TDESEncryption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CustomBuiltRegistry
{
    public class RegistryFunctions
    {
        /// <summary>
        /// Set to true by InitialiseDocument and by a successful import; methods that check it
        /// create an empty document while it is false.
        /// </summary>
        public static bool initialised;

        /// <summary>
        /// Sets the value of a Registry(Name Entry) at the specified path.
        /// </summary>
        public static bool SetKeyValue(string Path, string Key, string Value, bool CreateSubKeyTree)
        {
            // Locates the subkey for Path, then either overwrites the Content of the Entry whose
            // Name equals Key or appends a new Entry carrying both attributes. Returns false when
            // the subkey does not exist and CreateSubKeyTree was not requested, when building the
            // tree fails, or when any step throws, for example on a null Path or an existing Entry
            // that has no Content attribute.
            try
            {
                if (!(initialised))
                {
                    InitialiseDocument();
                }

                XmlNode hiveNode = RegistryFunctions.Internal.hive;
                string BuiltXPath;

                if (CreateSubKeyTree)
                {
                    // Missing subkeys are built before the lookup below, so that lookup then finds
                    // the node just created; a failed build becomes an exception so the catch
                    // returns false.
                    if (!(RegistryFunctions.CreateSubKeyTree(Path)))
                        throw new Exception();
                }

                // Example: "Settings/Audio" becomes "Base/SubKey[@Name = 'Settings']/SubKey[@Name
                // = 'Audio']", a relative query that the document node resolves starting from its
                // Base child.
                BuiltXPath = RegistryFunctions.Internal.BuildXPath(Path);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);
                    XmlNode KeyNode;

                    // Only the first Entry with a matching Name is updated; any later Entry with
                    // the same Name keeps its old Content.
                    if (TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']") != null)
                    {
                        KeyNode = TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']");
                        KeyNode.Attributes["Content"].InnerText = Value;
                        return true;
                    }
                    else
                    {
                        // New entries are appended after the existing children, so their order in
                        // the document follows the order of the calls.
                        XmlNode newKey = RegistryFunctions.Internal.hive.CreateElement("Entry");
                        XmlAttribute keyName = RegistryFunctions.Internal.hive.CreateAttribute("Name");
                        keyName.InnerText = Key;
                        XmlAttribute keyValue = RegistryFunctions.Internal.hive.CreateAttribute("Content");
                        keyValue.InnerText = Value;
                        newKey.Attributes.Append(keyName);
                        newKey.Attributes.Append(keyValue);
                        TargetNode.AppendChild(newKey);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the string value of a Registry(Name Entry) at the specified path.
        /// </summary>
        public static string GetKeyValue(string Path, string Key)
        {
            // Returns the Content text of the first Entry named Key under the subkey at Path. Null
            // means the path is missing, the entry is missing, or something threw; an entry whose
            // content is empty returns an empty string, so callers can tell the two cases apart.
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                XmlNode hiveNode = RegistryFunctions.Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(Path);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);

                    if ((TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']")) != null)
                    {
                        XmlNode KeyNode = TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']");
                        return (KeyNode.Attributes["Content"].InnerText);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes the registry(Name Entry) at the specified path.
        /// </summary>
        public static bool DeleteKey(string Path, string Key, bool DeleteEmptySubKey)
        {
            // Removes the first Entry named Key under Path and returns true; returns false if the
            // path or the entry is missing or an exception occurs.
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                XmlNode hiveNode = Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(Path);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);

                    if ((TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']")) != null)
                    {
                        XmlNode KeyNode = TargetNode.SelectSingleNode("Entry[@Name='" + Key + "']");
                        TargetNode.RemoveChild(KeyNode);

                        // With DeleteEmptySubKey set, the subkey itself is also removed once it
                        // has no children left, neither entries nor subkeys. The root Base is
                        // excluded so the document keeps its root element. Only this one level
                        // goes, so an ancestor left empty by the removal stays in place.
                        if ((TargetNode.ChildNodes.Count == 0) & DeleteEmptySubKey & (TargetNode != Internal.hive.DocumentElement))
                        {
                            TargetNode.ParentNode.RemoveChild(TargetNode);
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new subkey at a target subkey path.
        /// </summary>
        public static bool CreateSubKey(string ParentSubKeyPath, string NewSubKeyName)
        {
            // Adds one SubKey child named NewSubKeyName under an existing parent without creating
            // missing ancestors, which is CreateSubKeyTree's job. Returns false when the parent is
            // missing or a sibling with that exact name already exists, so repeating a call with
            // the same arguments returns false the second time.
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                XmlNode hiveNode = Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(ParentSubKeyPath);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);

                    if ((TargetNode.SelectSingleNode("SubKey[@Name='" + NewSubKeyName + "']")) != null)
                    {
                        return false;
                    }
                    else
                    {
                        XmlNode newSubKey = RegistryFunctions.Internal.hive.CreateElement("SubKey");
                        XmlAttribute subKeyName = RegistryFunctions.Internal.hive.CreateAttribute("Name");
                        subKeyName.InnerText = NewSubKeyName;
                        newSubKey.Attributes.Append(subKeyName);
                        TargetNode.AppendChild(newSubKey);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new subkey tree at the specified path adding and nested subkeys necessary.
        /// </summary>
        public static bool CreateSubKeyTree(string SubKeyPathTree)
        {
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                string PathProcessed = null;

                // Normalises the path the same way as BuildXPath, into a "//Base//a//b" form. "",
                // "/" and "/Base" in any case mean the root, and a leading "Base/" or "/Base/"
                // prefix (case-insensitive) is rewritten as "/Base". Any other path is taken as
                // relative to Base. The hash codes of two booleans are equal exactly when the
                // string comparison is true. Example: "/Basement/x" does not start with "/BASE/",
                // so it becomes "//Base//Basement//x".
                if ((((SubKeyPathTree.Length == 0)) || ((SubKeyPathTree == "/"))) || (SubKeyPathTree.ToUpper() == "/BASE").GetHashCode() == (true).GetHashCode())
                    PathProcessed = "";
                else if ((SubKeyPathTree.ToUpper() + "/").StartsWith("/BASE/"))
                    PathProcessed = SubKeyPathTree.Remove(0, 5).Insert(0, "/Base").Replace("/", "//");
                else if ((SubKeyPathTree.ToUpper() + "/").StartsWith("BASE/"))
                    PathProcessed = SubKeyPathTree.Remove(0, 4).Insert(0, "/Base").Replace("/", "//");
                else if (SubKeyPathTree.StartsWith("/") & !((SubKeyPathTree.ToUpper() + "/").StartsWith("/BASE/")))
                    PathProcessed = "//Base" + SubKeyPathTree.Replace("/", "//");
                else if (!(SubKeyPathTree.StartsWith("/")) & !((SubKeyPathTree.ToUpper() + "/").StartsWith("BASE/")))
                    PathProcessed = "//Base//" + SubKeyPathTree.Replace("/", "//");

                XmlNode tempNode = RegistryFunctions.Internal.hive.DocumentElement;
                // Strips the first "//Base" and splits on "//", dropping empty pieces, so
                // "//Base//a//b" yields a and b. The root yields no pieces, so the loop does
                // nothing and the method still returns true.
                string[] tempSplitStr = Internal.ReplaceFirst(PathProcessed, "//Base", "").Split(new string[] { "//" }, StringSplitOptions.RemoveEmptyEntries);

                //Constructs the tree
                foreach (string dir in tempSplitStr)
                {
                    // Each segment is matched against the Name attribute of a direct SubKey child.
                    // Existing levels are reused and only missing ones are created, so calling
                    // this on a path that already exists changes nothing.
                    if (tempNode.SelectSingleNode("SubKey[@Name='" + dir + "']") != null)
                    {
                        // Exists
                        XmlNode framework = tempNode.SelectSingleNode("SubKey[@Name='" + dir + "']");
                        // Sets to work at this level of the tree
                        tempNode = framework;
                    }
                    else
                    {
                        // Doesnt exist so create it then set to work directly to it
                        XmlNode newSubKey = RegistryFunctions.Internal.hive.CreateElement("SubKey");
                        XmlAttribute newSubKeyName = RegistryFunctions.Internal.hive.CreateAttribute("Name");
                        newSubKeyName.InnerText = dir;
                        newSubKey.Attributes.Append(newSubKeyName);
                        // Because no SubKey with this name existed, the query after the append
                        // finds the element just added.
                        tempNode.AppendChild(newSubKey);
                        // Appends to this node
                        XmlNode framework = tempNode.SelectSingleNode("SubKey[@Name='" + dir + "']");
                        // Sets to work at this level of the tree
                        tempNode = framework;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes a new subkey at a target subkey path.
        /// </summary>
        public static bool DeleteSubKey(string ParentSubKeyPath, string OldSubKeyName)
        {
            // Removes the named SubKey child of the parent at ParentSubKeyPath together with
            // everything nested inside it; returns false if either the parent or the child is
            // missing.
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                XmlNode hiveNode = Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(ParentSubKeyPath);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);

                    if ((TargetNode.SelectSingleNode("SubKey[@Name='" + OldSubKeyName + "']")) != null)
                    {
                        XmlNode SubKey = TargetNode.SelectSingleNode("SubKey[@Name='" + OldSubKeyName + "']");
                        TargetNode.RemoveChild(SubKey);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the indivudual subkey at the specified path removing its contents too.
        /// </summary>
        public static bool DeleteSubKeyPath(string OldSubKeyPath)
        {
            try
            {
                if (!(initialised))
                    InitialiseDocument();

                XmlNode hiveNode = Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(OldSubKeyPath);

                if (hiveNode.SelectSingleNode(BuiltXPath) != null)
                {
                    // The root Base element is never removed, so a path that normalises to the
                    // root, such as "" or "/Base", returns false.
                    if (hiveNode.SelectSingleNode(BuiltXPath) != Internal.hive.DocumentElement)
                    {
                        XmlNode SubKeyToRemove = hiveNode.SelectSingleNode(BuiltXPath);
                        XmlNode Parent = SubKeyToRemove.ParentNode;
                        Parent.RemoveChild(SubKeyToRemove);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes subkeys that contain no data and basically are redundant.
        /// </summary>
        public static void RemoveRedundancies()
        {
            // Rebuilds the hive from its entries alone. The Entry list is taken from the current
            // document, a fresh empty document replaces it, and each entry is written back with
            // its subkey path created on demand. Subkeys with no entry anywhere beneath them are
            // therefore dropped. The old document is kept in OldHive so that any failure puts it
            // back unchanged.
            XmlDocument OldHive = Internal.hive;

            try
            {
                // The list belongs to the old document, which is no longer modified once
                // InitialiseDocument swaps in the new one, so iterating it while writing to the
                // new document is stable.
                XmlNodeList TargetNodes = Internal.hive.GetElementsByTagName("Entry");
                InitialiseDocument();

                foreach (XmlNode item in TargetNodes)
                {
                    // FindShortSubKeyPath gives "/Base/a/b" for an entry inside a/b, or "/Base"
                    // for an entry directly under the root, and SetKeyValue accepts both forms.
                    // Sibling subkeys that share a name are merged into one, and when entries with
                    // the same name land on the same path, the last one visited keeps its content.
                    if (!(SetKeyValue(RegistryFunctions.Internal.FindShortSubKeyPath(item.ParentNode), item.Attributes["Name"].InnerText, item.Attributes["Content"].InnerText, true)))
                        throw new Exception();
                }
            }
            catch
            {
                // Restoring the old document undoes the swap made by InitialiseDocument; the
                // initialised flag stays true.
                Internal.hive = OldHive;
            }
        }

        /// <summary>
        /// Instatiate a new registry instance
        /// </summary>
        public static void InitialiseDocument()
        {
            // Replaces any existing hive with a document holding only an XML declaration and an
            // empty Base root, so calling it discards all current keys.
            XmlDocument newDoc = new XmlDocument();
            XmlDeclaration dec;
            dec = newDoc.CreateXmlDeclaration("1.0", null, null);
            newDoc.AppendChild(dec);
            XmlElement baseNode = newDoc.CreateElement("Base");
            newDoc.AppendChild(baseNode);
            RegistryFunctions.Internal.hive = newDoc;
            initialised = true;
        }

        /// <summary>
        /// Imports the registy from a xml file
        /// </summary>
        public static bool ImportRegistryHive(string FilePath)
        {
            try
            {
                XmlDocument importedFile = new XmlDocument();
                // With XmlResolver set to null the loader does not fetch external resources, such
                // as a DTD referenced by the file.
                importedFile.XmlResolver = null;
                //try loading the file, if it fails, the import was unsuccessful 
                try
                {
                    // The file is loaded before the shared hive is touched, so a file that cannot
                    // be read or parsed leaves the current hive and flag as they were.
                    importedFile.Load(FilePath);

                    RegistryFunctions.Internal.hive = new XmlDocument();
                    RegistryFunctions.Internal.hive.XmlResolver = null;
                    // The markup is copied into a new document whose resolver is also null. The
                    // root element is not checked; the path queries all begin at a child named
                    // Base and find nothing otherwise.
                    RegistryFunctions.Internal.hive.InnerXml = importedFile.InnerXml;

                    initialised = true;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Exports the current registry to an xml document
        /// </summary>
        public static bool ExportRegistryHive(string FilePath)
        {
            try
            {
                // Writes the document as it stands; if no document has been initialised or
                // imported, the hive is null and the method returns false.
                RegistryFunctions.Internal.hive.Save(FilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Renames the subkey.
        /// </summary>
        public static bool RenameSubKeyByPath(string SubKeyPath, string NewName)
        {
            try
            {
                // Sets the Name attribute of the node that SubKeyPath resolves to. A missing path
                // leaves TargetNode null, and a root path yields the Base element, which has no
                // Name attribute; both throw and return false. No initialisation check is made
                // here.
                XmlNode hiveNode = RegistryFunctions.Internal.hive;
                string BuiltXPath = Internal.BuildXPath(SubKeyPath);
                XmlNode TargetNode = hiveNode.SelectSingleNode(BuiltXPath);
                TargetNode.Attributes["Name"].InnerText = NewName;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Encrypts the subkey path.
        /// </summary>
        public static bool EncryptSubKeyPath(string SubKeyPath, bool IncludeParent, string EncryptionKey)
        {
            try
            {
                // Replaces the names and contents of every Entry under the target subkey, and the
                // names of the subkeys beneath it (plus the target itself when IncludeParent is
                // set), with TDESEncryption ciphertext. Candidates are collected first, entries
                // are rewritten while subkey names are still plain so their stored paths still
                // resolve, and subkeys are renamed last, deepest first. A target path that does
                // not exist throws at the first comparison and returns false, unless the hive
                // holds no Entry or SubKey at all.
                XmlNode hiveNode = RegistryFunctions.Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(SubKeyPath);
                XmlNode TargetNode = RegistryFunctions.Internal.hive.SelectSingleNode(BuiltXPath);

                Dictionary<XmlNode, string> EntriesDict = new Dictionary<XmlNode, string>();
                Dictionary<XmlNode, string> SubKeysDict = new Dictionary<XmlNode, string>();

                foreach (XmlNode entry in RegistryFunctions.Internal.hive.GetElementsByTagName("Entry"))
                {
                    // Appending "/" to both sides makes the prefix test respect segment
                    // boundaries. "/Base/ab/" does not start with "/Base/a/", while entries
                    // directly in the target and in any descendant do match.
                    if ((Internal.FindShortSubKeyPathToKey(entry) + "/").StartsWith(Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal))
                    {
                        EntriesDict.Add(entry, Internal.FindShortSubKeyPathToKey(entry));
                    }
                }

                // With IncludeParent, the target subkey itself and all its descendants are taken;
                // without it, only strict descendants are. The root Base is not a SubKey element,
                // so it is never renamed.
                foreach (XmlNode subkey in RegistryFunctions.Internal.hive.GetElementsByTagName("SubKey"))
                {
                    if (IncludeParent && RegistryFunctions.Internal.FindShortSubKeyPath(subkey) == RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode))
                    {
                        SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                    }
                    else if (IncludeParent && (RegistryFunctions.Internal.FindShortSubKeyPath(subkey) + "/").StartsWith(RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal))
                    {
                        SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                    }
                    else if (!IncludeParent && RegistryFunctions.Internal.FindShortSubKeyPath(subkey) != RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode))
                    {
                        if ((RegistryFunctions.Internal.FindShortSubKeyPath(subkey) + "/").StartsWith(RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal) && !IncludeParent)
                        {
                            SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                        }
                    }
                }

                foreach (XmlNode item in EntriesDict.Keys)
                {
                    // Deleting and re-adding moves each entry to the end of its subkey's children.
                    // The stored path string still resolves because no subkey has been renamed
                    // yet.
                    DeleteKey(EntriesDict[item], item.Attributes["Name"].InnerText, false);
                    SetKeyValue(EntriesDict[item], TDESEncryption.Encrypt(item.Attributes["Name"].InnerText, EncryptionKey), TDESEncryption.Encrypt(item.Attributes["Content"].InnerText, EncryptionKey), false);
                }

                Dictionary<string, int> SubKeyDepths = new Dictionary<string, int>();
                Dictionary<string, int> SubKeysSorted; //To fix renaming issue when trying to recurse up tree and the target paths keep changing. Best to rename innermost then work way up the tree.

                foreach (XmlNode item in SubKeysDict.Keys)
                {
                    // Two sibling subkeys sharing a Name give the same path string, so this Add
                    // throws on the second one and the method returns false.
                    SubKeyDepths.Add(RegistryFunctions.Internal.FindShortSubKeyPath(item), -1);
                }

                // The keys are copied to an array because the loop assigns into the same
                // dictionary it would otherwise be enumerating.
                foreach (string item in SubKeyDepths.Keys.ToArray())
                {
                    XmlNode keyToFind = RegistryFunctions.Internal.hive.SelectSingleNode(RegistryFunctions.Internal.BuildXPath(item));
                    // Depth counts SubKey levels below Base: a subkey whose parent is the root
                    // gets 1, and "/Base/a/b" gets 2.
                    int count = 1;
                    while (keyToFind != null && !(RegistryFunctions.Internal.hive.DocumentElement == keyToFind.ParentNode))
                    {
                        keyToFind = keyToFind.ParentNode;
                        count++;
                    }
                    SubKeyDepths[item] = count;
                }

                SubKeysSorted = new Dictionary<string, int>();
                // Ordering deepest first means "/Base/a/b" is renamed before "/Base/a". In the
                // other order, renaming a first would make the stored path "/Base/a/b" stop
                // resolving. Equal depths keep their order from the collection loop.
                foreach (KeyValuePair<string, int> keyValuePair in SubKeyDepths.OrderByDescending(key => key.Value))
                {
                    SubKeysSorted.Add(keyValuePair.Key, keyValuePair.Value);
                }
                foreach (string item in SubKeysSorted.Keys)
                {
                    // Takes the last segment as the current name. For "/Base/a/b",
                    // LastIndexOf('/') is 7, and removing the first 8 characters leaves "b". The
                    // ciphertext uses "$" in place of "/", so a renamed segment never adds a
                    // separator.
                    string current = item.Remove(0, item.LastIndexOf('/') + 1);
                    RegistryFunctions.RenameSubKeyByPath(item, TDESEncryption.Encrypt(current, EncryptionKey));
                }

                // The booleans returned by DeleteKey, SetKeyValue and RenameSubKeyByPath are not
                // inspected, so true here means only that no exception reached this method.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decrypts the subkey path.
        /// </summary>
        public static bool DecryptSubKeyPath(string SubKeyPath, bool IncludeParent, string EncryptionKey)
        {
            // Reverses EncryptSubKeyPath using the same collection, depth and ordering rules,
            // turning encrypted entry names, contents and subkey names back into plain text.
            try
            {
                XmlNode hiveNode = RegistryFunctions.Internal.hive;
                string BuiltXPath = RegistryFunctions.Internal.BuildXPath(SubKeyPath);
                XmlNode TargetNode = RegistryFunctions.Internal.hive.SelectSingleNode(BuiltXPath);

                Dictionary<XmlNode, string> EntriesDict = new Dictionary<XmlNode, string>();
                Dictionary<XmlNode, string> SubKeysDict = new Dictionary<XmlNode, string>();

                foreach (XmlNode entry in RegistryFunctions.Internal.hive.GetElementsByTagName("Entry"))
                {
                    if ((Internal.FindShortSubKeyPathToKey(entry) + "/").StartsWith(Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal))
                    {
                        EntriesDict.Add(entry, Internal.FindShortSubKeyPathToKey(entry));
                    }
                }

                foreach (XmlNode subkey in RegistryFunctions.Internal.hive.GetElementsByTagName("SubKey"))
                {
                    if (IncludeParent && RegistryFunctions.Internal.FindShortSubKeyPath(subkey) == RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode))
                    {
                        SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                    }
                    else if (IncludeParent && (RegistryFunctions.Internal.FindShortSubKeyPath(subkey) + "/").StartsWith(RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal))
                    {
                        SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                    }
                    else if (!IncludeParent && RegistryFunctions.Internal.FindShortSubKeyPath(subkey) != RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode))
                    {
                        if ((RegistryFunctions.Internal.FindShortSubKeyPath(subkey) + "/").StartsWith(RegistryFunctions.Internal.FindShortSubKeyPath(TargetNode) + "/", StringComparison.Ordinal) && !IncludeParent)
                        {
                            SubKeysDict.Add(subkey, RegistryFunctions.Internal.FindShortSubKeyPath(subkey));
                        }
                    }
                }

                foreach (XmlNode item in EntriesDict.Keys)
                {
                    string Name = TDESEncryption.Decrypt(item.Attributes["Name"].InnerText, EncryptionKey);
                    string Content = TDESEncryption.Decrypt(item.Attributes["Content"].InnerText, EncryptionKey);
                    // Decrypt returns null for a wrong key or text that is not valid ciphertext.
                    // The method then stops at once, so entries handled before that point keep
                    // their decrypted values while the rest stay encrypted.
                    if (Name == null || Content == null)
                        return false;
                    // The entry is looked up by its stored, still encrypted name, because that is
                    // the Name it carries until SetKeyValue writes the decrypted pair.
                    DeleteKey(EntriesDict[item], item.Attributes["Name"].InnerText, false);
                    SetKeyValue(EntriesDict[item], Name, Content, false);
                }

                Dictionary<string, int> SubKeyDepths = new Dictionary<string, int>();
                Dictionary<string, int> SubKeysSorted; //To fix renaming issue when trying to recurse up tree and the target paths keep changing. Best to rename innermost then work way up the tree.

                foreach (XmlNode item in SubKeysDict.Keys)
                {
                    SubKeyDepths.Add(RegistryFunctions.Internal.FindShortSubKeyPath(item), -1);
                }

                foreach (string item in SubKeyDepths.Keys.ToArray())
                {
                    XmlNode keyToFind = RegistryFunctions.Internal.hive.SelectSingleNode(RegistryFunctions.Internal.BuildXPath(item));
                    int count = 1;
                    while (keyToFind != null && !(RegistryFunctions.Internal.hive.DocumentElement == keyToFind.ParentNode))
                    {
                        keyToFind = keyToFind.ParentNode;
                        count++;
                    }
                    SubKeyDepths[item] = count;
                }

                SubKeysSorted = new Dictionary<string, int>();
                foreach (KeyValuePair<string, int> keyValuePair in SubKeyDepths.OrderByDescending(key => key.Value))
                {
                    SubKeysSorted.Add(keyValuePair.Key, keyValuePair.Value);
                }
                foreach (string item in SubKeysSorted.Keys)
                {
                    string current = item.Remove(0, item.LastIndexOf('/') + 1);
                    // The same null rule applies to subkey names; renames already done before a
                    // failure stay in place.
                    string Name = TDESEncryption.Decrypt(current, EncryptionKey);
                    if (Name == null)
                        return false;
                    RegistryFunctions.RenameSubKeyByPath(item, Name);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Helpers shared by the public methods: the document itself, plus conversions between
        /// slash paths, XPath strings and nodes.
        /// </summary>
        public class Internal
        {
            /// <summary>
            /// The single document that every operation reads and modifies; it is null until
            /// InitialiseDocument or an import assigns it.
            /// </summary>
            public static XmlDocument hive;

            /// <summary>
            /// Converts a xpath-type string into a xmlquery string
            /// </summary>
            public static string ProcessRegistryPath(string StrIn)
            {
                // Expects the "//Base//a//b" form built by BuildXPath. The first "//Base" is
                // removed, the rest is split on "//", and each segment becomes a SubKey step
                // matched on Name: "//Base//a//b" gives "Base/SubKey[@Name = 'a']/SubKey[@Name =
                // 'b']". The result has no leading slash, so it resolves relative to the node it
                // is selected from.
                string[] tempSplitStr = ReplaceFirst(StrIn, "//Base", "").Split(new string[] { "//" }, StringSplitOptions.RemoveEmptyEntries);
                string processedStr = "Base";

                foreach (string node in tempSplitStr)
                {
                    processedStr += "/SubKey[@Name = '" + node + "']";
                }

                return processedStr;
            }
            /// <summary>
            /// Replaces the first instance of a search term in a string with a replacement string.
            /// </summary>
            public static string ReplaceFirst(string text, string search, string replace)
            {
                // Returns text unchanged when search is absent; otherwise only the first
                // occurrence is swapped. For example, ReplaceFirst("//Base//Base", "//Base", "")
                // gives "//Base".
                int pos = text.IndexOf(search);
                if (pos < 0)
                {
                    return text;
                }
                else return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
            }
            /// <summary>
            /// Finds the xpath to the subkey e.g. /Base/SubKey[@Name='*']...
            /// </summary>
            public static string FindSubKeyXPath(XmlNode node)
            {
                // Walks up the parents until it reaches an element whose tag is Base, prefixing
                // one SubKey step per level. A subkey whose Name attribute is "Base" does not stop
                // the walk, since only tag names are compared. Passing the Base element itself
                // returns "/Base". The result is absolute and has no spaces around "=".
                XmlNode imposterNode = node;
                string Order = "";
                while (!(imposterNode.Name == "Base"))
                {
                    Order = Order.Insert(0, "/SubKey[@Name='" + imposterNode.Attributes["Name"].InnerText + "']");
                    imposterNode = imposterNode.ParentNode;
                }
                Order = Order.Insert(0, "/Base");
                return Order;
            }
            /// <summary>
            /// Finds the path to the subkey. e.g. /Base/*...
            /// </summary>
            public static string FindShortSubKeyPath(XmlNode node)
            {
                // Same walk, but it emits plain Name values, so subkey b inside a gives
                // "/Base/a/b"; BuildXPath accepts this form back as input.
                XmlNode imposterNode = node;
                string Order = "";
                while (!(imposterNode.Name == "Base"))
                {
                    Order = Order.Insert(0, "/" + imposterNode.Attributes["Name"].InnerText);
                    imposterNode = imposterNode.ParentNode;
                }
                Order = Order.Insert(0, "/Base");
                return Order;
            }
            /// <summary>
            /// Finds the xpath to the key e.g. /Base/SubKey[@Name='*']...
            /// </summary>
            public static string FindKeyXPath(XmlNode node)
            {
                // Starts at the Entry's parent and ends with that Entry's own step, for example
                // "/Base/SubKey[@Name='a']/Entry[@Name='k']".
                XmlNode imposterNode = node.ParentNode;
                string Order = "/Entry[@Name='" + node.Attributes["Name"].InnerText + "']";
                while (!(imposterNode.Name == "Base"))
                {
                    Order = Order.Insert(0, "/SubKey[@Name='" + imposterNode.Attributes["Name"].InnerText + "']");
                    imposterNode = imposterNode.ParentNode;
                }
                Order = Order.Insert(0, "/Base");
                return Order;
            }
            /// <summary>
            /// Finds the xpath to the subkey e.g. /Base/SubKey[@Name='*']...
            /// </summary>
            public static string FindSubKeyXPathToKey(XmlNode node)
            {
                // Given an Entry, returns the XPath of the subkey that contains it, or "/Base"
                // when the entry sits directly under the root.
                XmlNode imposterNode = node.ParentNode;
                string Order = "";
                while (!(imposterNode.Name == "Base"))
                {
                    Order = Order.Insert(0, "/SubKey[@Name='" + imposterNode.Attributes["Name"].InnerText + "']");
                    imposterNode = imposterNode.ParentNode;
                }
                Order = Order.Insert(0, "/Base");
                return Order;
            }
            /// <summary>
            /// Finds the path to the subkey. e.g. /Base/*...
            /// </summary>
            public static string FindShortSubKeyPathToKey(XmlNode node)
            {
                // Plain-path form of an Entry's containing subkey, for example "/Base/a" for an
                // entry in a. The encryption methods store these strings and pass them back into
                // DeleteKey and SetKeyValue.
                XmlNode imposterNode = node.ParentNode;
                string Order = "";
                while (!(imposterNode.Name == "Base"))
                {
                    Order = Order.Insert(0, "/" + imposterNode.Attributes["Name"].InnerText);
                    imposterNode = imposterNode.ParentNode;
                }
                Order = Order.Insert(0, "/Base");
                return Order;
            }
            /// <summary>
            /// Converts a long subkey path into an xmlquery string
            /// </summary>
            public static string BuildXPath(string Path)
            {
                // "x", "/x", "Base/x" and "/base/x" all become "//Base//x" and then
                // "Base/SubKey[@Name = 'x']", while the root forms give plain "Base". Only the
                // Base prefix is matched without regard to case; segment names keep their case and
                // are compared exactly. A null Path throws, and the calling methods catch that.
                string BuiltXPath = null;

                if ((((Path.Length == 0)) || ((Path == "/"))) || (Path.ToUpper() == "/BASE").GetHashCode() == (true).GetHashCode())
                    BuiltXPath = Internal.ProcessRegistryPath("//Base");
                else if ((Path.ToUpper() + "/").StartsWith("/BASE/"))
                    BuiltXPath = Internal.ProcessRegistryPath(Path.Remove(0, 5).Insert(0, "/Base").Replace("/", "//"));
                else if ((Path.ToUpper() + "/").StartsWith("BASE/"))
                    BuiltXPath = Internal.ProcessRegistryPath(Path.Remove(0, 4).Insert(0, "/Base").Replace("/", "//"));
                else if (Path.StartsWith("/") & !((Path.ToUpper() + "/").StartsWith("/BASE/")))
                    BuiltXPath = Internal.ProcessRegistryPath("//Base" + Path.Replace("/", "//"));
                else if (!(Path.StartsWith("/")) & !((Path.ToUpper() + "/").StartsWith("BASE/")))
                    BuiltXPath = Internal.ProcessRegistryPath("//Base//" + Path.Replace("/", "//"));

                return BuiltXPath;
            }

            /// <summary>
            /// Indents XML doc
            /// </summary>
            public static string IndentXMLCode(XmlDocument doc)
            {
                // Serialises doc into a string with two-space indentation and CRLF line breaks,
                // leaving the document itself unchanged.
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "  ";
                settings.NewLineChars = "\r\n";
                settings.NewLineHandling = NewLineHandling.Replace;

                XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings);
                doc.Save(xmlWriter);
                // Closing the writer flushes its buffered output into the StringBuilder before the
                // text is read.
                xmlWriter.Close();

                return stringBuilder.ToString();
            }
        }
    }
}
