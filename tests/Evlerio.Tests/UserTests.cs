using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Evlerio.User;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The users job: EvlerioUserManager keeps the users in SystemUser.xml under the user data
    /// folder (CreateNewUser saves at once, Initialize loads at start, a user marked
    /// PENDING_DELETE leaves the file on the next UpdateSystemUserXML). No part of the program
    /// calls the manager yet, so the tests call it in the order its own methods document.
    /// </summary>
    public class UserTests : IDisposable
    {
        private readonly string _root;
        private readonly string _dataDir;
        private readonly string _installDir;
        private readonly string _savedDataDir;
        private readonly string _savedInstallDir;

        public UserTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-users-" + Guid.NewGuid().ToString("N"));
            _dataDir = Path.Combine(_root, "data") + Path.DirectorySeparatorChar;
            _installDir = Path.Combine(_root, "install") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dataDir);
            Directory.CreateDirectory(_installDir);
            _savedDataDir = EvlerioSystemSettings._user_data_directory;
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            EvlerioSystemSettings._user_data_directory = _dataDir;
            EvlerioSystemSettings._application_install_directory = _installDir;
            ForgetLoadedUsers();
        }

        public void Dispose()
        {
            ForgetLoadedUsers();
            EvlerioSystemSettings._user_data_directory = _savedDataDir;
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        // The file name as EvlerioUserManager builds it (on Linux the backslash is part of the name).
        private string UserFile { get { return _dataDir + "\\" + "SystemUser.xml"; } }

        /// <summary>
        /// Stands for a new start of the program: the manager keeps its users in private statics
        /// and has no API that clears them, so they are reset by reflection.
        /// </summary>
        private static void ForgetLoadedUsers()
        {
            typeof(EvlerioUserManager).GetField("m_userListing", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Hashtable());
            typeof(EvlerioUserManager).GetField("m_uniqueUserName", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new EvlerioUniqueObjectName());
        }

        [Fact]
        public void UserCreatedIsSavedLoadedBackOnNextStartAndDeleted()
        {
            Assert.NotNull(EvlerioUserManager.CreateNewUser("operator"));
            Assert.True(File.Exists(UserFile));

            // Next start. The users file used to leave its root element open, so it did not load.
            ForgetLoadedUsers();
            EvlerioUserManager.Initialize();
            Assert.Equal(new[] { "operator" }, EvlerioUserManager.GetUserNameList());
            EvlerioUser loaded = EvlerioUserManager.GetUser("operator");
            Assert.Equal(EvlerioUserStatus.XML_UPDATED, loaded.GetUserXMLStatus());

            object deleted = null;
            DeleteUserEventHandler onDelete = (sender, e) => deleted = sender;
            EvlerioUserManager.DeleteUserUpdate += onDelete;
            try
            {
                loaded.SetUserXMLStatus(EvlerioUserStatus.PENDING_DELETE);
                EvlerioUserManager.UpdateSystemUserXML();
            }
            finally
            {
                EvlerioUserManager.DeleteUserUpdate -= onDelete;
            }
            Assert.Same(loaded, deleted);
            Assert.Null(EvlerioUserManager.GetUser("operator"));

            ForgetLoadedUsers();
            EvlerioUserManager.Initialize();
            Assert.Null(EvlerioUserManager.GetUserNameList());
            // The name is free again.
            Assert.NotNull(EvlerioUserManager.CreateNewUser("operator"));
        }

        /// <summary>
        /// An edited user (status MODIFIED) is written with the next save, with its password
        /// only as a hash; users marked for deletion together all leave the file.
        /// </summary>
        [Fact]
        public void EditedUsersAreSavedAndUsersDeletedTogetherAllLeave()
        {
            EvlerioUserManager.CreateNewUser("operator");
            EvlerioUserManager.CreateNewUser("guest");
            EvlerioUserManager.CreateNewUser("tech");
            EvlerioPropertyData fullName = new EvlerioPropertyData(EvlerioPropertyType.USER_FULL_NAME);
            fullName.AddProperty("Front of House", false, null, null);
            EvlerioPropertyData password = new EvlerioPropertyData(EvlerioPropertyType.USER_PASSWORD);
            password.AddProperty("stage-left", false, null, null);
            EvlerioUser edited = EvlerioUserManager.GetUser("operator");
            Assert.True(edited.UpdatePropertyAtributes(fullName));
            Assert.True(edited.UpdatePropertyAtributes(password));
            EvlerioUserManager.GetUser("guest").SetUserXMLStatus(EvlerioUserStatus.PENDING_DELETE);
            EvlerioUserManager.GetUser("tech").SetUserXMLStatus(EvlerioUserStatus.PENDING_DELETE);

            EvlerioUserManager.UpdateSystemUserXML();
            Assert.DoesNotContain("stage-left", File.ReadAllText(UserFile));
            Assert.Equal(new[] { "operator" }, EvlerioUserManager.GetUserNameList());

            ForgetLoadedUsers();
            EvlerioUserManager.Initialize();
            Assert.Equal(new[] { "operator" }, EvlerioUserManager.GetUserNameList());
            Assert.Equal("Front of House", EvlerioUserManager.GetUser("operator").GetUserFullName());
            Assert.Equal(EvlerioUtility.GeneratePasswordHashCode("stage-left"), EvlerioUserManager.GetUser("operator").GetUserPassword());
        }

        [Fact]
        public void CreateNewUserRefusesNullAndTakenNames()
        {
            EvlerioUser first = EvlerioUserManager.CreateNewUser("operator");

            Assert.Null(EvlerioUserManager.CreateNewUser(null));
            Assert.Null(EvlerioUserManager.CreateNewUser("operator"));
            Assert.Same(first, EvlerioUserManager.GetUser("operator"));
            Assert.Single(EvlerioUserManager.GetUserNameList());
        }

        [Fact]
        public void FirstStartCopiesThePlaceholderUserFileFromTheInstallFolder()
        {
            string placeholder = _installDir + EvlerioSystemSettings._init_user_xml_file_path;
            Directory.CreateDirectory(Path.GetDirectoryName(placeholder));
            File.WriteAllText(placeholder,
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<EVLERIO>\n<EVLERIO_HEADER XML_TYPE=\"4\" />\n" +
                "<USER><NAME>admin</NAME><FULL_NAME>Site Admin</FULL_NAME><PASSWORD></PASSWORD><ADMIN>TRUE</ADMIN></USER></EVLERIO>");

            EvlerioUserManager.Initialize();

            Assert.True(File.Exists(UserFile));
            EvlerioUser admin = EvlerioUserManager.GetUser("admin");
            Assert.NotNull(admin);
            Assert.Equal("Site Admin", admin.GetUserFullName());
            Assert.True(admin.IsAdministrator());
        }

        [Fact]
        public void InitializeLoadsNoUsersWhenTheFileIsMissingOrUnreadable()
        {
            // No users file and no placeholder in the install folder.
            EvlerioUserManager.Initialize();
            Assert.Null(EvlerioUserManager.GetUserNameList());
            Assert.False(File.Exists(UserFile));

            // A file whose root is never closed.
            File.WriteAllText(UserFile,
                "<EVLERIO><USER><NAME>operator</NAME><FULL_NAME></FULL_NAME><PASSWORD></PASSWORD><ADMIN>FALSE</ADMIN></USER>");
            EvlerioUserManager.Initialize();
            Assert.Null(EvlerioUserManager.GetUserNameList());
        }
    }
}
