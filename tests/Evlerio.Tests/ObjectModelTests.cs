using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using Evlerio.GalteRel;
using Evlerio.GalteRel.DSPs;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The WPF-free code that 007's object model rests on. Every component derives from a WPF
    /// Control (EvlerioBaseObject), so ProjectContainer, the editors and the library trees cannot
    /// run here. The tests therefore call, in the same order, what their save and open handlers
    /// call: EvlerioXMLFile for the project file, EvlerioUtility for the backups, the unique ID and
    /// name checkers the way EvlerioComponent.Initialize and EvlerioLink use them, EvlerioBackupProject
    /// for the site manager's index, and EvlerioDSPDataValue for preset values.
    /// </summary>
    public class ObjectModelTests : IDisposable
    {
        private readonly string _root;
        private readonly string _savedOem;
        private readonly string _savedVersion;
        private readonly bool _savedSuperUser;

        public ObjectModelTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-model-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_root);
            _savedOem = EvlerioSystemSettings._oem_name;
            _savedVersion = EvlerioSystemSettings._system_version;
            _savedSuperUser = EvlerioSystemSettings._superUser;
            // BlueBridge starts with this OEM (001 App.xaml.cs).
            EvlerioSystemSettings._oem_name = "Atlas";
            EvlerioSystemSettings._superUser = false;
        }

        public void Dispose()
        {
            EvlerioSystemSettings._oem_name = _savedOem;
            EvlerioSystemSettings._system_version = _savedVersion;
            EvlerioSystemSettings._superUser = _savedSuperUser;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        /// <summary>
        /// ProjectContainer.SaveProjectXML: a temp file with header, body (what UpdateXML writes)
        /// and footer, the old file moved to its numbered backups, then the temp file moved in.
        /// </summary>
        private static bool SaveProject(string filename, Action<FileStream> updateXML)
        {
            string temp = filename + "_temp";
            FileStream xmlFile = File.Open(temp, FileMode.Create);
            EvlerioXMLFile.WriteXMLHeader(xmlFile, EvlerioXMLType.PROJECT_XML);
            updateXML(xmlFile);
            EvlerioXMLFile.WriteXMLFooter(xmlFile);
            xmlFile.Close();

            if (!EvlerioUtility.BackupFile(filename) || !File.Exists(temp))
                return false;
            File.Move(temp, filename);
            return true;
        }

        /// <summary>
        /// ProjectContainer.LoadProjectXML up to LoadXML: the console-app check, the OEM check, the
        /// copy of a file from another version, then the first EVLERIO/PROJECT node (null when a
        /// check refuses the file or no node is found).
        /// </summary>
        private static XPathNavigator OpenProject(string filename)
        {
            if (!EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(filename))
                return null;
            if (!EvlerioSystemSettings._superUser)
            {
                string oemname = EvlerioXMLFile.RetrieveEvlerioXMLOEMName(filename);
                if (oemname != "" && oemname != "Evlerio" && oemname != EvlerioSystemSettings._oem_name)
                    return null;
            }
            string xml_ver = EvlerioXMLFile.RetrieveEvlerioXMLApplicationVersion(filename);
            if (xml_ver != null && xml_ver != "" && xml_ver != EvlerioSystemSettings._system_version)
                EvlerioUtility.BackupFileVersion(filename, xml_ver);

            XPathNodeIterator xpni = new XPathDocument(filename).CreateNavigator().Select("EVLERIO/PROJECT");
            return xpni.MoveNext() ? xpni.Current.Clone() : null;
        }

        private const string ProjectBody =
            "<PROJECT DESC=\"Main hall\" NOTE=\"Stage left\">\n<NEUTRINO_DEVICE NAME=\"Rack 1\"></NEUTRINO_DEVICE>\n</PROJECT>\n";

        private static bool SaveProject(string filename, string body)
        {
            return SaveProject(filename, fs => EvlerioUtility.FileAddText(fs, body));
        }

        [Fact]
        public void ProjectSavedBySaveProjectXMLIsFoundByLoadProjectXML()
        {
            string file = _root + "Hall.pjxml";

            Assert.True(SaveProject(file, ProjectBody));

            // The header the writer puts around the project (its root used to be the header itself,
            // so EVLERIO/PROJECT found nothing).
            Assert.Equal(EvlerioXMLType.PROJECT_XML, EvlerioXMLFile.RetrieveEvlerioXMLType(file));
            XPathNavigator project = OpenProject(file);
            Assert.NotNull(project);
            Assert.Equal("Main hall", project.GetAttribute("DESC", string.Empty));
            Assert.Equal("Rack 1", project.SelectSingleNode("./NEUTRINO_DEVICE").GetAttribute("NAME", string.Empty));
            // Saved by this version: no version copy is made on open.
            Assert.Equal(new[] { file }, Directory.GetFiles(_root));
        }

        [Fact]
        public void ProjectFromAnotherVersionIsCopiedUnderItsVersionAndSavesKeepNumberedBackups()
        {
            string file = _root + "Hall.pjxml";
            EvlerioSystemSettings._system_version = "5.3.0";
            Assert.True(SaveProject(file, ProjectBody));
            string older = File.ReadAllText(file);
            EvlerioSystemSettings._system_version = "5.4.1";

            Assert.NotNull(OpenProject(file));
            Assert.Equal(older, File.ReadAllText(file + ".5.3.0"));

            // Saved over twice by this version: numbered backups, newest first; the version copy stays.
            Assert.True(SaveProject(file, ProjectBody.Replace("Main hall", "Second")));
            Assert.True(SaveProject(file, ProjectBody.Replace("Main hall", "Third")));
            Assert.Equal("Third", OpenProject(file).GetAttribute("DESC", string.Empty));
            Assert.Equal("Second", OpenProject(file + ".1").GetAttribute("DESC", string.Empty));
            Assert.Equal(older, File.ReadAllText(file + ".2"));
            Assert.Equal(older, File.ReadAllText(file + ".5.3.0"));
        }

        [Fact]
        public void OpenRefusesFilesOfAnotherConsoleAppOrOemAndFilesWithoutHeader()
        {
            string file = _root + "Other.pjxml";
            string header = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<EVLERIO>\n<EVLERIO_HEADER XML_TYPE=\"12\" {0} />\n" + ProjectBody + "</EVLERIO>";

            File.WriteAllText(file, string.Format(header, "XML_CONSOLE_APP=\"NeuPanel\""));
            Assert.Null(OpenProject(file));

            File.WriteAllText(file, string.Format(header, "XML_OEM=\"Soldedex\""));
            Assert.Null(OpenProject(file));

            // A file with no console-app attribute nor OEM still opens.
            File.WriteAllText(file, string.Format(header, ""));
            Assert.NotNull(OpenProject(file));

            // No header, not XML, no file: refused, and the type reads as ERROR.
            File.WriteAllText(file, "<EVLERIO>" + ProjectBody + "</EVLERIO>");
            Assert.False(EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(file));
            Assert.Equal(EvlerioXMLType.ERROR, EvlerioXMLFile.RetrieveEvlerioXMLType(file));
            File.WriteAllText(file, "<EVLERIO><EVLERIO_HEADER XML_TYPE=\"12\" >");
            Assert.False(EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(file));
            Assert.Equal(EvlerioXMLType.ERROR, EvlerioXMLFile.RetrieveEvlerioXMLType(file));
            Assert.False(EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(_root + "none.pjxml"));
        }

        /// <summary>EvlerioComponent.Initialize: keep a free ID, else take the next one.</summary>
        private static ushort InitializeComponentID(EvlerioUniqueObjectID16bits idChecker, ushort componentID, object component)
        {
            if (componentID == 0 || idChecker.IsObjectIDUsed(componentID, component))
                return idChecker.NextObjectID(component);
            idChecker.AddObjectID(componentID, component);
            return componentID;
        }

        /// <summary>EvlerioLink: the same rule for the 32-bit link IDs.</summary>
        private static uint InitializeLinkID(EvlerioUniqueObjectID32bits linkChecker, uint linkID, object link)
        {
            if (linkID <= 0 || linkChecker.IsObjectIDUsed(linkID, link))
                return linkChecker.NextObjectID(link);
            linkChecker.AddObjectID(linkID, link);
            return linkID;
        }

        [Fact]
        public void ComponentAndLinkIDs_LoadedKept_NewAboveAll_CopyRenumbered_FreedNotReissued()
        {
            EvlerioUniqueObjectID16bits ids = new EvlerioUniqueObjectID16bits();
            object cpu = new object(), hardware = new object(), system = new object();
            object loaded = new object(), added = new object(), copy = new object(), later = new object();

            // SchematicContainer reserves 1 to 3 for its fixed modules; a loaded module keeps its ID.
            ids.AddObjectID(1, cpu);
            ids.AddObjectID(2, hardware);
            ids.AddObjectID(3, system);
            Assert.Equal(7, InitializeComponentID(ids, 7, loaded));
            // Initialised again (e.g. moved into another editor): the same object keeps its ID.
            Assert.Equal(7, InitializeComponentID(ids, 7, loaded));
            // A new module gets an ID above every loaded one, a pasted copy (carrying 7) a new one.
            Assert.Equal(8, InitializeComponentID(ids, 0, added));
            Assert.Equal(9, InitializeComponentID(ids, 7, copy));

            // Cleaned up (EvlerioComponent.Cleanup releases the ID): a later module does not get the
            // freed ID, while a component that comes with it (loaded again) keeps it.
            ids.ReleaseObjectID(7);
            Assert.Equal(10, InitializeComponentID(ids, 0, later));
            Assert.Equal(7, InitializeComponentID(ids, 7, loaded));

            EvlerioUniqueObjectID32bits links = new EvlerioUniqueObjectID32bits();
            object link = new object(), newLink = new object(), linkCopy = new object();
            Assert.Equal(40u, InitializeLinkID(links, 40, link));
            Assert.Equal(41u, InitializeLinkID(links, 0, newLink));
            Assert.Equal(42u, InitializeLinkID(links, 40, linkCopy));
            links.ReleaseObjectID(40);
            Assert.Equal(43u, InitializeLinkID(links, 0, new object()));
            Assert.Equal(40u, InitializeLinkID(links, 40, link));
        }

        /// <summary>EvlerioComponent.Initialize: the name checker's free name is taken and recorded.</summary>
        private static string InitializeName(EvlerioUniqueObjectName names, string name)
        {
            name = names.GenerateName(name);
            if (name != null && name != "")
                names.AddObjectName(name);
            return name;
        }

        [Fact]
        public void ComponentNames_LoadedKept_CopiesNumbered_CaseIgnored_DeletedNameFree()
        {
            EvlerioUniqueObjectName names = new EvlerioUniqueObjectName();

            Assert.Equal("Mixer", InitializeName(names, "Mixer"));
            Assert.Equal("Mixer_Copy_1", InitializeName(names, "Mixer"));
            Assert.Equal("Mixer_Copy_2", InitializeName(names, "Mixer"));
            // A copy of a copy counts on from the number it carries.
            Assert.Equal("Mixer_Copy_3", InitializeName(names, "Mixer_Copy_1"));
            // A name ending in a number after a separator counts on, not "_Copy_".
            Assert.Equal("Input 1", InitializeName(names, "Input 1"));
            Assert.Equal("Input 2", InitializeName(names, "Input 1"));
            // Names differing only in case are the same name.
            Assert.True(names.IsObjectNameUsed("MIXER"));
            Assert.Equal("MIXER_Copy_4", InitializeName(names, "MIXER"));

            // Deleted (FreeName): the name is free for the next component.
            names.RemoveObjectName("mixer");
            Assert.Equal("Mixer", InitializeName(names, "Mixer"));
        }

        /// <summary>The remote name SiteManagerBackup.okButton_ClickHandler stores a version under.</summary>
        private static string RemoteVersionName(string projectName, string dateTime)
        {
            return EvlerioUtility.ToSiteManagerFileName("project_files/" + projectName + "/" + projectName + "_" + dateTime + ".pjxml");
        }

        [Fact]
        public void SiteManagerIndex_RetrieveAsksForTheNameBackupStoredAndOnlyVersionsCount()
        {
            string first = RemoteVersionName("Main Hall", "2026-12-01T09:00:00");
            string second = RemoteVersionName("Main Hall", EvlerioUtility.GetCurrentDateTime());
            string single = RemoteVersionName("Foyer", "2026-12-02T10:30:00");

            // The index the site manager returns: one DIRECTORY per folder under project_files/,
            // one FILE per version and per note in it.
            Func<string, string> listed = remote =>
            {
                string name = remote.Substring(remote.LastIndexOf('/') + 1);
                return "<FILE>" + name + "</FILE><FILE>" + name + "_Note</FILE>";
            };
            string index = _root + "2199023255554project_files.xml";
            File.WriteAllText(index, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PROJECT_TREE>\n" +
                "<DIRECTORY><NAME>Foyer</NAME>" + listed(single) + "</DIRECTORY>\n" +
                "<DIRECTORY><NAME>Main_Hall</NAME>" + listed(first) + listed(second) + "</DIRECTORY>\n</PROJECT_TREE>\n");

            // SiteManagerBackup.reLoadProjectList.
            List<EvlerioBackupProject> projects = new List<EvlerioBackupProject>();
            XPathNodeIterator directoryIter = new XPathDocument(index).CreateNavigator().Select("PROJECT_TREE/DIRECTORY");
            while (directoryIter.MoveNext())
            {
                EvlerioBackupProject project = new EvlerioBackupProject();
                projects.Add(project);
                project.LoadXML(directoryIter.Current.Clone());
            }

            Assert.Equal(2, projects.Count);
            EvlerioBackupProject hall = projects.Find(p => p.GetProjectName() == "Main_Hall");
            EvlerioBackupProject foyer = projects.Find(p => p.GetProjectName() == "Foyer");
            // Notes are not versions: deleting Foyer's only version deletes the whole project.
            Assert.Equal(2, hall.GetNumberOfFile());
            Assert.Equal(1, foyer.GetNumberOfFile());

            // Retrieve (okButton, retrieve mode) asks for each version under the name it was stored.
            List<string> retrieved = new List<string>();
            foreach (EvlerioBackupFile file in hall._fileList)
            {
                if (!file.GetFileName().EndsWith(".pjxml"))
                    continue;
                retrieved.Add(EvlerioUtility.ToSiteManagerFileName("project_files/" + hall.GetProjectName() + "/" + file.GetFileName()));
                // Its note is fetched to a local name without the ':' of the time stamp.
                Assert.DoesNotContain(":", EvlerioUtility.FromSiteManagerFileName(file.GetFileName() + "_Note"));
            }
            Assert.Equal(new[] { first, second }, retrieved.ToArray());
        }

        [Fact]
        public void PresetValueSavedInProjectIsFoundUnderTheSameKeyOnOpen()
        {
            // DSPPreset.LocateDataItem builds a value for an EQ gain of module 12, channel 2.
            EvlerioDSPDataValue value = new EvlerioDSPDataValue();
            value.SetModuleDefinitionName("EQ");
            value.SetModulePermID(12);
            value.SetModuleType(3);
            value.SetChannelID(2);
            value.SetAuxID(0);
            value.SetParameterID(5);
            value.GeneratePresetObjectKey();
            value.SetDataValue(-1200);

            // DSPPreset.UpdateXML writes it inside the project file.
            string file = _root + "Preset.pjxml";
            Assert.True(SaveProject(file, fs =>
            {
                EvlerioUtility.FileAddText(fs, "<PROJECT>\n<PRESET>\n");
                value.UpdateXML(fs);
                EvlerioUtility.FileAddText(fs, "</PRESET>\n</PROJECT>\n");
            }));

            // DSPPreset.LoadXML reads each DSP_V and files it under its key; SearchDataItem looks
            // it up by "type-def-perm-channel-aux-param".
            XPathNodeIterator iter = OpenProject(file).Select("./PRESET/DSP_V");
            Assert.True(iter.MoveNext());
            EvlerioDSPDataValue loaded = new EvlerioDSPDataValue();
            loaded.LoadXML(iter.Current.Clone());
            Assert.Equal("3-EQ-12-2-0-5", loaded.GeneratePresetObjectKey());
            Assert.Equal(-1200, loaded.GetDataValue());
            Assert.True(loaded.IsTheSame(value));
        }
    }
}
