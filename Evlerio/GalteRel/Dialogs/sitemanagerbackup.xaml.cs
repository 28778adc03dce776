/*
 * Saves the open project as a new dated version on a chosen site-manager device, or lists the
 * versions stored there and downloads one to a local file. The device combo box is built from the
 * device manager. Choosing an online device subscribes to its events and starts a read of its
 * project index. Each device operation runs asynchronously: the UI code sets _ready false and one
 * operation flag, then starts the call, and the matching done event, raised on another thread,
 * clears that flag, reloads data and marshals UI refreshes through the Dispatcher.
 * updateUIEnableStatus works out every button, list and overlay state from these flags, so it is
 * called after each change, and Initialize must be called after construction to pick the mode and
 * fill the device list.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Collections;
using System.Xml.XPath;
using Microsoft.Win32;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
	/// <summary>
	/// Interaction logic for SiteManagerBackup.xaml
	/// </summary>
	public partial class SiteManagerBackup : Window
	{
        /// <summary>
        /// Name of the root element of the downloaded project index; reLoadProjectList selects its
        /// DIRECTORY children.
        /// </summary>
        private const string XML_PROJECT = "PROJECT_TREE";
        private const string XML_FILE = "FILE";
        /// <summary>
        /// The 370 left margin that Initialize uses in load mode equals these two values added
        /// together: 350 + 20.
        /// </summary>
        private const int PROJECT_LIST_WIDTH = 350;
        private const int SAVE_LIST_LEFT_MARGIN = 20;

        /// <summary>
        /// Parts looked up by name in the constructor; any of them can be null if the markup lacks
        /// that name or type, so many uses check before touching them.
        /// </summary>
        private Grid _pleaseWait;
        private Label _pleaseWaitLabel;
        private TextBox _heading;
        private TextBox _smNameLabel;
        private TextBox _projectListLabel;
        private TextBox _fileListLabel;
        private TextBox _noteLabel;
        private TextBox _messageLabel;
        private ProgressBar _updateProgress;
        private Label _updateProgressLabel;
        private ScrollViewer _noteScroll;
        private ComboBox _smName;
        private ListBox _projectListBox;
        private ListBox _fileListBox;
        private TextBox _noteTextBox;
        private Button _refreshSM;
        private Button _okButton;
        private Button _cancelButton;
        private Button _deleteProject;
        private Button _deleteFile;

        /// <summary>
        /// _ready is false while a device operation is outstanding; together with _smOnline it
        /// gates the lists, the buttons and the please-wait overlay.
        /// </summary>
        private bool _ready;
        private bool _smOnline;
        /// <summary>
        /// Each flag marks which device operation is in flight. The done handlers test them in a
        /// fixed order to decide what a completion event belongs to, so a flag has to be set before
        /// its operation is started.
        /// </summary>
        private bool _readingDirectory;
        private bool _readingNote;
        private bool _retrievingProject;
        private bool _writingFiles;
        private bool _deletingProject;
        private bool _deletingFiles;
        /// <summary>
        /// In save mode these hold the project name and local file passed to Initialize; load mode
        /// sets both to null.
        /// </summary>
        private string _projectName;
        private string _localProjectFileName;
        /// <summary>
        /// Project and version currently selected in the lists; both are cleared whenever the
        /// device changes or its index is reloaded.
        /// </summary>
        private EvlerioBackupProject _currentBackupProejct;
        private EvlerioBackupFile _currentBackupFile;
        /// <summary>
        /// Device whose five events this dialog is subscribed to;
        /// siteManager_SelectionChangedHandler sets it only to a device that reports itself online.
        /// </summary>
        private EvlerioDevice _currentSM;
        /// <summary>
        /// _noteEmpty is true while the note box shows the placeholder text rather than text typed
        /// by the user.
        /// </summary>
        private bool _saveMode = true;
        private bool _noteEmpty = true;
        /// <summary>
        /// EvlerioBackupProject entries parsed from the index file; filled on the network thread
        /// and read by updateProjectList on the UI thread.
        /// </summary>
        private ArrayList _projectList = new ArrayList();

        public SiteManagerBackup()
        {
            // Required to initialize variables
            InitializeComponent();

            // FindName returns null for a name missing from the markup, and each as cast gives
            // null for a part of another type, so every field here may end up null.
            _pleaseWait = this.FindName("XPART_PleaseWaitGrid") as Grid;
            _pleaseWaitLabel = this.FindName("XPART_PleaseWaitLabel") as Label;

            _heading = this.FindName("XPART_Heading") as TextBox;
            _smNameLabel = this.FindName("XPART_SMNameLabel") as TextBox;
            _projectListLabel = this.FindName("XPART_SMProjectsLabel") as TextBox;
            _fileListLabel = this.FindName("XPART_SMFilesLabel") as TextBox;
            _noteLabel = this.FindName("XPART_SMNoteLabel") as TextBox;
            _messageLabel = this.FindName("XPART_MessageLabel") as TextBox;
            _updateProgress = this.FindName("XPART_UpdateProgress") as ProgressBar;
            _updateProgressLabel = this.FindName("XPART_UpdateProgressLabel") as Label;

            _noteScroll = this.FindName("XPART_NoteScroll") as ScrollViewer;

            _smName = this.FindName("XPART_SMName") as ComboBox;
            _projectListBox = this.FindName("XPART_ProjectListBox") as ListBox;
            _fileListBox = this.FindName("XPART_FileListBox") as ListBox;
            _noteTextBox = this.FindName("XPART_Note") as TextBox;
            _refreshSM = this.FindName("XPART_Refresh") as Button;
            _okButton = this.FindName("XPART_Ok") as Button;
            _cancelButton = this.FindName("XPART_Cancel") as Button;
            _deleteProject = this.FindName("XPART_DeleteProject") as Button;
            _deleteFile = this.FindName("XPART_DeleteFile") as Button;

            // The overlay starts visible, so nothing can be used until a device is online and its
            // index has been read.
            if (_pleaseWait != null)
                _pleaseWait.Visibility = Visibility.Visible;
            if (_pleaseWaitLabel != null)
                _pleaseWaitLabel.Visibility = Visibility.Hidden;

            // Each handler is attached only if its part was found.
            if (_refreshSM != null)
                _refreshSM.Click += new RoutedEventHandler(this.refreshSiteManager_ButtonHandler);

            if (_smName != null)
                this._smName.SelectionChanged += new SelectionChangedEventHandler(this.siteManager_SelectionChangedHandler);

            if (_deleteProject != null)
                _deleteProject.Click += new RoutedEventHandler(this.deleteProject_ClickHandler);
            if (_deleteFile != null)
                _deleteFile.Click += new RoutedEventHandler(this.deleteFile_ClickHandler);

            if (_okButton != null)
                _okButton.Click += new RoutedEventHandler(this.okButton_ClickHandler);
            if (_cancelButton != null)
                _cancelButton.Click += new RoutedEventHandler(this.cancelButton_ClickHandler);

            if (_projectListBox != null)
                this._projectListBox.SelectionChanged += new SelectionChangedEventHandler(this.projectList_SelectionChangedHandler);
            if (_fileListBox != null)
                this._fileListBox.SelectionChanged += new SelectionChangedEventHandler(this.fileList_SelectionChangedHandler);

            // The focus handlers swap the placeholder note text in and out while in save mode.
            if (_noteTextBox != null)
            {
                 _noteTextBox.GotFocus += new RoutedEventHandler(this.noteTextBox_GotFocusHandler);
                _noteTextBox.LostFocus += new RoutedEventHandler(this.noteTextBox_LostFocusHandler);
            }

            // Progress parts stay hidden until the first progress event with done false.
            if (_updateProgress != null)
                _updateProgress.Visibility = Visibility.Hidden;
            if (_updateProgressLabel != null)
                _updateProgressLabel.Visibility = Visibility.Hidden;
        }

        public void Cleanup()
        {
        }

        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        /// <summary>
        /// Sets the mode and its layout, resets every operation flag, labels the parts and rebuilds
        /// the device list, which may select a device and start reading its index. The list, label,
        /// scroll and note parts are used here without null checks, so they must exist.
        /// </summary>
        public void Initialize(bool saveMode, string projectName, string fileName)
        {
            _saveMode = saveMode;

            // Resetting the flags lets a reused dialog start with no operation pending.
            _ready = false;
            _smOnline = false;
            _readingDirectory = false;
            _readingNote = false;
            _retrievingProject = false;
            _writingFiles = false;
            _deletingProject = false;
            _deletingFiles = false;

            // Save mode hides the project list and moves the version list, its label and the note
            // area to a left margin of 20. updateProjectList still fills and selects the hidden
            // project list, which is how the existing versions of this project reach the version
            // list.
            if (_saveMode)
            {
                _projectName = projectName;
                _localProjectFileName = fileName;
                _projectListBox.Visibility = Visibility.Hidden;
                _projectListLabel.Visibility = Visibility.Hidden;
                _fileListBox.Margin = new Thickness(20, _fileListBox.Margin.Top, _fileListBox.Margin.Right, _fileListBox.Margin.Bottom);
                _fileListLabel.Margin = new Thickness(20, _fileListLabel.Margin.Top, _fileListLabel.Margin.Right, _fileListLabel.Margin.Bottom);
                _noteLabel.Margin = new Thickness(20, _noteLabel.Margin.Top, _noteLabel.Margin.Right, _noteLabel.Margin.Bottom);
                _noteScroll.Margin = new Thickness(20, _noteScroll.Margin.Top, _noteScroll.Margin.Right, _noteScroll.Margin.Bottom);
                _noteTextBox.Focusable = true;
                // The box starts with placeholder text, and _noteEmpty lets the focus handlers
                // tell the placeholder apart from a real note.
                _noteTextBox.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_NOTE_DEFAULT);
                _noteEmpty = true;
            }
            else
            {
                _projectName = null;
                _localProjectFileName = null;
                _projectListBox.Visibility = Visibility.Visible;
                _projectListLabel.Visibility = Visibility.Visible;
                // Load mode moves the same parts to a left margin of 370 so they sit beside the
                // visible project list.
                _fileListBox.Margin = new Thickness(370, _fileListBox.Margin.Top, _fileListBox.Margin.Right, _fileListBox.Margin.Bottom);
                _fileListLabel.Margin = new Thickness(370, _fileListLabel.Margin.Top, _fileListLabel.Margin.Right, _fileListLabel.Margin.Bottom);
                _noteLabel.Margin = new Thickness(370, _noteLabel.Margin.Top, _noteLabel.Margin.Right, _noteLabel.Margin.Bottom);
                _noteScroll.Margin = new Thickness(370, _noteScroll.Margin.Top, _noteScroll.Margin.Right, _noteScroll.Margin.Bottom);
                // The note cannot take focus in load mode. fileList_SelectionChangedHandler fills
                // it with the selected version's note, and _noteEmpty false keeps the GotFocus
                // handler from clearing that note.
                _noteTextBox.Focusable = false;
                _noteEmpty = false;
            }

            if (_okButton != null)
                _okButton.Content = _saveMode ? EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOGS_BUTTON_SAVE) :
                                                EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_LOAD);
            if (_cancelButton != null)
                _cancelButton.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_159);

            if (_deleteProject != null)
                _deleteProject.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_DELETE_PROJ);
            if (_deleteFile != null)
                _deleteFile.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_DELETE_NOTE);

            if (_heading != null)
                this._heading.Text = _saveMode ? EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_SAVE_TITLE) :
                                                EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_LOAD_TITLE);
            if (_smNameLabel != null)
                _smNameLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_MODEL_NAME);
            if (_projectListLabel != null)
                _projectListLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_SMVERSIONS);
            if (_fileListLabel != null)
                _fileListLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_VERSION); 
            if (_noteLabel != null)
                _noteLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_NOTE);

            // Filling the device combo box may select a device, and that selection starts the
            // index read.
            reconstructSiteManagerList();
        }

        /// <summary>
        /// This rebuilds _projectList from the locally fetched index, with one EvlerioBackupProject
        /// per DIRECTORY node under PROJECT_TREE. It runs on the network thread.
        /// </summary>
        private void reLoadProjectList()
        {
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator nodeNav;
            XPathNodeIterator directoryIter;

            // The list is cleared even when no device is selected, so a null device leaves it
            // empty.
            if (_projectList != null)
                _projectList.Clear();

            if (_currentSM == null)
                return;

            try
            {
                // load in the project file list for the selected site manager
                string projectListFile = EvlerioSystemSettings._user_data_directory +
                                        ((EvlerioDeviceID)_currentSM).GetDeviceID()
                                        + "project_files.xml";
                // This is the same path that reloadProjectFileFromSiteManager asks the device to
                // copy the index to: the user data directory, the device ID and the file name
                // joined with no separator.
                doc = new XPathDocument(projectListFile);
                nav = doc.CreateNavigator();

                // Selects the DIRECTORY elements directly under the root PROJECT_TREE element;
                // each one describes one stored project.
                directoryIter = nav.Select(XML_PROJECT + "/DIRECTORY");

                while (directoryIter.MoveNext())
                {
                    // The project is added before LoadXML runs. If parsing throws, the partly
                    // loaded project stays in the list and the remaining directories are skipped.
                    EvlerioBackupProject project = new EvlerioBackupProject();
                    _projectList.Add(project);
                    // The iterator reuses Current as it advances, so LoadXML is given its own
                    // clone.
                    nodeNav = directoryIter.Current.Clone();
                    project.LoadXML(nodeNav);
                }
            }
            catch (Exception e)
            {
                // Failures, including a missing or malformed index file, are only logged; the list
                // keeps whatever was added before the error.
                string str = (e == null) ? "Null Exception e" : e.Message;
                EvlerioLogger.Log(2, "SiteManagerBackup->reLoadProjectList: Load Error " + string.Format("{0}", str));
            }          
        }

        /// <summary>
        /// Runs on the network thread after the note read completes, and attaches the text of each
        /// downloaded note file to its EvlerioBackupFile.
        /// </summary>
        private void reLoadFileNote()
        {
            string str;
            string fileName;
            byte[] fileBuffer;
            FileStream fileHandle;
            EvlerioBackupFile backupFile;
            UTF8Encoding encoder = new UTF8Encoding();

            if (_currentBackupProejct == null)
                return;

            // _fileList is walked by index and cast. Every entry is assumed to be a
            // EvlerioBackupFile.
            for (int i = 0, count = _currentBackupProejct._fileList.Count; i < count; i++)
            {
                backupFile = (EvlerioBackupFile)_currentBackupProejct._fileList[i];
                str = backupFile.GetFileName();

                // read in file note
                fileName = EvlerioSystemSettings._user_data_directory + EvlerioUtility.FromSiteManagerFileName(((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName() + "_Note");
                // Only .pjxml versions carry notes. Older local copies were deleted before the
                // read, so a file found here is the one just downloaded.
                if (str.EndsWith(".pjxml") && File.Exists(fileName))
                {
                    fileHandle = File.Open(fileName, FileMode.Open);
                    // The whole file is read in one call and decoded as UTF-8. A version with no
                    // local note file is not passed to SetVersionNote and keeps its earlier note
                    // value.
                    fileBuffer = new byte[fileHandle.Length];
                    fileHandle.Read(fileBuffer, 0, (int)fileHandle.Length);
                    fileHandle.Close();
                    backupFile.SetVersionNote(encoder.GetString(fileBuffer));
                }
            }
        }

        /// <summary>
        /// Rebuilds the device combo box from every device with one of the two site-manager model
        /// names. It drops the current device if that device is no longer among the online items,
        /// and it may select an item, which runs siteManager_SelectionChangedHandler.
        /// </summary>
        private void reconstructSiteManagerList()
        {
            ulong[] idList;
            EvlerioDevice device = null;
            bool hasOnlineSiteManager = false;
            ComboBoxItem item;
            ComboBoxItem onlineSMItem = null;
            int itemCount = 0;
            bool hasCurrentSiteManager = false;

            // Returns without touching the combo box if any of these parts is missing.
            if (_messageLabel == null || _smName == null || _projectListBox == null || _fileListBox == null)
            {
                EvlerioLogger.Log(2, "SiteManagerBackup->reconstructSiteManagerList: UI Object not available operation aborted!");
                return;
            }

            // The selection handler is detached so that clearing and refilling the items does not
            // fire it. It is reattached before the final selection, so that selection does fire
            // it.
            _smName.SelectionChanged -= new SelectionChangedEventHandler(this.siteManager_SelectionChangedHandler);
            _smName.Items.Clear();
            idList = EvlerioDeviceManager.GetDeviceIDList();
            // With no device IDs at all, the no-device message is shown and the method returns
            // before any items are added.
            if (idList == null || (idList != null && idList.Length <= 0))
            {
                _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_NO_SM_DEVICE);
                return;
            }

            for (int i = 0; i < idList.Length; i++)
            {
                device = EvlerioDeviceManager.GetDevice(idList[i]);
                // Only devices whose model name matches one of the two site-manager names become
                // items; all other devices are skipped.
                if (device != null)
                {
                    // obtain the device model (for site manager only)
                    if (((EvlerioDeviceID)device).GetDeviceModelName() == "NEUTRINO_SITE_MANAGER" ||
                        ((EvlerioDeviceID)device).GetDeviceModelName() == "BB_SITE_MANAGER")
                    {
                        item = new ComboBoxItem();
                        item.Style = EvlerioWindowsUtility.GetComboBoxItemStyle();
                        item.Foreground = _smName.Foreground;
                        item.Background = _smName.Background;
                        item.Width = _smName.Width;
                        item.Height = _smName.Height;
                        item.HorizontalAlignment = HorizontalAlignment.Stretch;
                        item.VerticalAlignment = VerticalAlignment.Stretch;
                        // Each item shows the name, then the MAC in brackets, then the online
                        // state. Offline entries are added but disabled, so they cannot be picked.
                        item.Content = ((EvlerioDeviceID)device).GetDeviceName() + "(" + EvlerioUtility.MacAddressToString(((EvlerioDeviceID)device).GetDeviceMac()) + ")" +
                                        (device.IsOnline() ? " -Online" : " -Offline");
                        item.IsEnabled = device.IsOnline();
                        // DataContext carries the device to the selection handler.
                        item.DataContext = device;

                        this._smName.Items.Add(item);

                        // Until the current device is found, onlineSMItem follows the last online
                        // item seen; after that it stays on the current device's item. Example:
                        // online A, then current B, then online C gives B. With no current device
                        // it ends on C.
                        if (device.IsOnline())
                        {
                            hasOnlineSiteManager = true;
                            if (!hasCurrentSiteManager)
                                onlineSMItem = item;
                            if (!hasCurrentSiteManager)
                            {
                                if (device == _currentSM)
                                {
                                    onlineSMItem = item;
                                    hasCurrentSiteManager = true;
                                }
                            }
                        }

                        // Counts every listed site manager, whether online or offline.
                        itemCount++;
                    }
                }
            }

            if (!hasOnlineSiteManager)
                _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_NO_SM_DEVICE);
            else
                _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SM_AVAILABLE);

            // If the current device is not among the online items, its events are detached and the
            // device is forgotten, so its later completions no longer reach this dialog.
            if (_currentSM != null)
            {
                if (!hasCurrentSiteManager)
                {
                    _currentSM.DeviceStatusUpdate -= new StatusChangedEventHandler(this.netThread_SiteManagerStatusUpdateHandler);
                    _currentSM.DeviceFileReadAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileReadDoneHandler);
                    _currentSM.DeviceFileLoadAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileLoadDoneHandler);
                    _currentSM.DeviceFileDeleteAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileDeleteDoneHandler);
                    _currentSM.UploadProgress -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerUpdateProgressHandler);
                    _currentSM = null;
                }
            }

            updateUIEnableStatus();

            _smName.SelectionChanged += new SelectionChangedEventHandler(this.siteManager_SelectionChangedHandler);

            // A lone listed site manager that is online is selected; otherwise the current
            // device's item is selected again. The items are new objects, so either selection
            // raises SelectionChanged and restarts the index read.
            if (itemCount == 1 && !hasCurrentSiteManager && onlineSMItem != null)
            {
                _smName.SelectedItem = onlineSMItem;
            }
            else if (hasCurrentSiteManager && onlineSMItem != null)
            {
                _smName.SelectedItem = onlineSMItem;
            }
        }

        /// <summary>
        /// Works out enabled and visible states from _smOnline, _ready, the mode and the current
        /// selections. It is called after every state change, and from network threads through the
        /// Dispatcher.
        /// </summary>
        private void updateUIEnableStatus()
        {
            if (_projectListBox != null)
                _projectListBox.IsEnabled = _smOnline && _ready && (!_saveMode);
            if (_fileListBox != null)
                _fileListBox.IsEnabled = _smOnline && _ready;
            // Save needs a project name; load needs a selected version.
            if (_okButton != null)
                _okButton.IsEnabled = _smOnline && _ready && ((_saveMode && (_projectName != null)) || ((!_saveMode) && _currentBackupFile != null));
            if (_deleteProject != null)
                _deleteProject.Visibility = (_smOnline && _ready && _currentBackupProejct != null && (!_saveMode)) ? Visibility.Visible : Visibility.Hidden;
            if (_deleteFile != null)
                _deleteFile.Visibility = (_smOnline && _ready && _currentBackupFile != null && (!_saveMode)) ? Visibility.Visible : Visibility.Hidden;
            // Message order: no device, then the save-mode hint, then a missing version, then a
            // missing project. When none of these applies, the message text is left as it was.
            if (_messageLabel != null)
            {
                if (_currentSM == null)
                    _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SM_AVAILABLE);
                else if (_saveMode)
                    _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SELECT_DEVICE_SAVE);
                else if (_currentBackupFile == null)
                    _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SELECT_VERSION);
                else if (_currentBackupProejct == null)
                    _messageLabel.Text = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SELECT_SMVERSION);
            }

            if (_pleaseWaitLabel != null && _pleaseWait != null)
            {
                // The overlay covers the dialog unless the device is online and ready. Its label
                // shows only while an online device has an operation outstanding, and the text
                // comes from the first flag found set.
                _pleaseWait.Visibility = (_smOnline && _ready) ? Visibility.Hidden : Visibility.Visible;
                _pleaseWaitLabel.Visibility = (_smOnline && (!_ready)) ? Visibility.Visible : Visibility.Hidden;
                if (_readingDirectory)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_READING_FILE_LIST);
                else if (_readingNote)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_READING_NOTE);
                else if (_retrievingProject)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_RETRIEVING_PROJECT);
                else if (_writingFiles)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_WRITING_FILES);
                else if (_deletingProject)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_DELETING_PROJECT);
                else if (_deletingFiles)
                    _pleaseWaitLabel.Content = EvlerioLiteral.GetString(EvlerioLiteralID.SM_DELETING_FILE);
                else
                    _pleaseWaitLabel.Content = "";
            }
        }

        /// <summary>
        /// Runs on the UI thread after the index is parsed, and refills the project list in key
        /// order of a SortedList, keeping the first project seen for each name.
        /// </summary>
        private void updateProjectList()
        {
            ListBoxItem item;
            ListBoxItem matchItem = null;

            SortedList sList = new SortedList();
            // With the handler detached, clearing and adding items does not call it.
            _projectListBox.SelectionChanged -= new SelectionChangedEventHandler(this.projectList_SelectionChangedHandler);
            if (_projectListBox != null)
                _projectListBox.Items.Clear();
            // sort the projects by name
            foreach (EvlerioBackupProject project in _projectList)
            {
                // SortedList keys must be unique, so a repeated name is skipped rather than passed
                // to Add, which would throw.
                if (project != null && (!sList.Contains(project.GetProjectName())))
                    sList.Add(project.GetProjectName(), project);
            }

            for (int i = 0; i < sList.Count; i++)
            {
                EvlerioBackupProject project = (EvlerioBackupProject)sList.GetByIndex(i);
                item = new ListBoxItem();
                item.Foreground = _projectListBox.Foreground;
                item.Background = _projectListBox.Background;
                item.Width = Double.NaN;
                item.Height = _projectListBox.Height;
                item.HorizontalAlignment = HorizontalAlignment.Stretch;
                item.VerticalAlignment = VerticalAlignment.Stretch;
                item.Content = project.GetProjectName();
                item.DataContext = project;

                this._projectListBox.Items.Add(item);
                // In save mode the item whose name equals ToSiteManagerFileName of _projectName is
                // remembered. Selecting it after the handler is reattached starts the note read,
                // which fills the version list with this project's existing versions.
                if (_saveMode && (_projectName != null))
                {
                    if (_projectName != null && EvlerioUtility.ToSiteManagerFileName(_projectName) == project.GetProjectName())
                        matchItem = item;
                }
            }

            _projectListBox.SelectionChanged += new SelectionChangedEventHandler(this.projectList_SelectionChangedHandler);

            if (matchItem != null)
                _projectListBox.SelectedItem = matchItem;
        }

        /// <summary>
        /// Runs on the UI thread after the notes are read, and lists the selected project's .pjxml
        /// versions in descending key order, each followed by its note.
        /// </summary>
        private void updateFileList()
        {
            ListBoxItem item;
            EvlerioBackupFile backupFile;
            string str;
            string note;
            SortedList sortList = new SortedList();

            if (_currentBackupProejct == null)
                return;

            _fileListBox.SelectionChanged -= new SelectionChangedEventHandler(this.fileList_SelectionChangedHandler);
            if (_fileListBox != null)
                _fileListBox.Items.Clear();

            foreach (EvlerioBackupFile file in _currentBackupProejct._fileList)
            {
                // Entries not ending in .pjxml, such as the _Note files, are left out, and
                // repeated names are dropped.
                if (file != null && file.GetFileName().EndsWith(".pjxml"))
                    if (!sortList.Contains(file.GetFileName()))
                        sortList.Add(file.GetFileName(), file);
            }

            for (int i = 0; i < sortList.Count; i++)
            {
                // Reading from the end reverses the ascending SortedList order. Example: keys a,
                // b, c are shown as c, b, a.
                backupFile = (EvlerioBackupFile)sortList.GetByIndex(sortList.Count - i - 1);
                str = backupFile.GetFileName();
                note = backupFile.GetVersionNote();

                item = new ListBoxItem();
                item.Foreground = _fileListBox.Foreground;
                item.Background = _fileListBox.Background;
                item.Width = Double.NaN;
                item.Height = _fileListBox.Height;
                item.HorizontalAlignment = HorizontalAlignment.Stretch;
                item.VerticalAlignment = VerticalAlignment.Stretch;
                str = backupFile.GetFileName();
                // Passes the note to TrimString with 80 in save mode, where the version list is
                // wider, and 60 in load mode, then runs it through FilterNewLine. Example: version
                // v.pjxml with note first shows as v.pjxml followed by three spaces and first.
                if (note != null && note != "")
                    str = str + "   " + EvlerioUtility.FilterNewLine(EvlerioUtility.TrimString(note, _saveMode ? 80 : 60));
                item.Content = str;
                item.DataContext = backupFile;

                this._fileListBox.Items.Add(item);
            }

            _fileListBox.SelectionChanged += new SelectionChangedEventHandler(this.fileList_SelectionChangedHandler);
        }

        /// <summary>
        /// Raised by the device on its own thread; it records the online state, then refreshes the
        /// UI through Dispatcher.Invoke, which blocks this thread until the UI work finishes.
        /// </summary>
        private void netThread_SiteManagerStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if (_currentSM != null)
                _smOnline = _currentSM.IsOnline();

            this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
        }

        /// <summary>
        /// One completion event serves three reads: the index, the version notes and a downloaded
        /// version. The flags, tested in that order, decide which read finished. Each branch clears
        /// its flag and sets _ready before doing its follow-up work.
        /// </summary>
        private void netThread_SiteManagerFileReadDoneHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            if (_currentSM == null)
                return;

            if (_readingDirectory)
            {
                _ready = true;
                _readingDirectory = false;
                // Parsing runs here on the network thread; only the list box refill is marshalled
                // to the UI thread.
                reLoadProjectList();
                this.Dispatcher.Invoke(new UpdateUIObject(updateProjectList));
            }
            else if (_readingNote)
            {
                _ready = true;
                _readingNote = false;
                reLoadFileNote();
                this.Dispatcher.Invoke(new UpdateUIObject(updateFileList));
            }
            else if (_retrievingProject)
            {
                _ready = true;
                _retrievingProject = false;
                // A finished download only shows a message; the file is already at the path picked
                // in the save dialog.
                EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.SM_RETRIEVING_SUCCESSFUL));
            }

            this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
        }

        /// <summary>
        /// Completion of the save upload; any other load completion only refreshes the UI.
        /// </summary>
        private void netThread_SiteManagerFileLoadDoneHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            if (_currentSM == null)
                return;

            if (_writingFiles)
            {
                _ready = true;
                _writingFiles = false;
                // The index is reloaded at once so the new version appears.
                // reloadProjectFileFromSiteManager sets _ready false and _readingDirectory true
                // again, so the overlay stays up with the file-list text until that read
                // completes.
                this.Dispatcher.Invoke(new UpdateUIObject(reloadProjectFileFromSiteManager));
                this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
                EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.SM_SAVING_SUCCESSFUL));
            }
            else
                this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
        }

        /// <summary>
        /// Completion of a delete. Both branches read the index again so the removed version or
        /// project disappears from the lists. If neither flag is set, nothing is refreshed.
        /// </summary>
        private void netThread_SiteManagerFileDeleteDoneHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            if (_currentSM == null)
                return;

            if (_deletingFiles)
            {
                _ready = true;
                _deletingFiles = false;
                this.Dispatcher.Invoke(new UpdateUIObject(reloadProjectFileFromSiteManager));
                this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
            }
            else if (_deletingProject)
            {
                _ready = true;
                _deletingProject = false;
                this.Dispatcher.Invoke(new UpdateUIObject(reloadProjectFileFromSiteManager));
                this.Dispatcher.Invoke(new UpdateUIObject(updateUIEnableStatus));
            }
        }

        // delegate handlers
        private void siteManager_SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // Switching devices discards all project and version state and detaches from the old
            // device. If the new device is online, the dialog subscribes to its five events and
            // starts reading its index.
            if (sender == null || (!(sender is ComboBox)))
                return;

            ComboBoxItem item = ((ComboBoxItem)((ComboBox)sender).SelectedItem);
            if (item == null)
                return;

            // State is cleared before the old device is detached, so nothing from the previous
            // device stays selected.
            _projectListBox.Items.Clear();
            _fileListBox.Items.Clear();
            this._currentBackupProejct = null;
            this._currentBackupFile = null;
            _projectList.Clear();

            // Removal uses new delegate instances; delegates compare equal by target and method,
            // so these calls detach the handlers added below.
            if (_currentSM != null)
            {
                _currentSM.DeviceStatusUpdate -= new StatusChangedEventHandler(this.netThread_SiteManagerStatusUpdateHandler);
                _currentSM.DeviceFileReadAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileReadDoneHandler);
                _currentSM.DeviceFileLoadAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileLoadDoneHandler);
                _currentSM.DeviceFileDeleteAllDone -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileDeleteDoneHandler);
                _currentSM.UploadProgress -= new DeviceUploadProgressEventHandler(this.netThread_SiteManagerUpdateProgressHandler);
                _currentSM = null;
            }

            EvlerioDevice device = (EvlerioDevice)item.DataContext;
            // An offline choice rebuilds the device list instead, which refreshes the online
            // states shown.
            if (device != null && device.IsOnline())
            {
                _currentSM = (EvlerioDevice)item.DataContext;
                _currentSM.DeviceStatusUpdate += new StatusChangedEventHandler(this.netThread_SiteManagerStatusUpdateHandler);
                _currentSM.DeviceFileReadAllDone += new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileReadDoneHandler);
                _currentSM.DeviceFileLoadAllDone += new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileLoadDoneHandler);
                _currentSM.DeviceFileDeleteAllDone += new DeviceUploadProgressEventHandler(this.netThread_SiteManagerFileDeleteDoneHandler);
                _currentSM.UploadProgress += new DeviceUploadProgressEventHandler(this.netThread_SiteManagerUpdateProgressHandler);

                // The events are attached before the read starts, so its done event reaches this
                // dialog.
                _smOnline = _currentSM.IsOnline();
                reloadProjectFileFromSiteManager();
                updateUIEnableStatus();
            }
            else
                reconstructSiteManagerList();
        }

        /// <summary>
        /// Clears the lists and selections, then asks the current device to copy its
        /// project_files.xml index to a per-device local file; the read-done handler parses that
        /// file. _currentSM must be non-null.
        /// </summary>
        private void reloadProjectFileFromSiteManager()
        {
            _projectListBox.Items.Clear();
            _fileListBox.Items.Clear();
            this._currentBackupProejct = null;
            this._currentBackupFile = null;
            _projectList.Clear();

            // _readingDirectory is what routes the coming read-done event to reLoadProjectList.
            _ready = false;
            _readingDirectory = true;
            // start to read the project list of the target site manager
            // obtain the current site manager installed project list
            string fileName = EvlerioSystemSettings._user_data_directory +
                                ((EvlerioDeviceID)_currentSM).GetDeviceID() + "project_files.xml";
            string siteFileName = "project_files.xml";

            _currentSM.StartDeviceProjectListRead(fileName, siteFileName);
        }

        /// <summary>
        /// Selecting a project downloads the note of each of its .pjxml versions to local files;
        /// the version list is filled only when that read completes.
        /// </summary>
        private void projectList_SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (_projectListBox == null)
                return;

            ListBoxItem item = (ListBoxItem)_projectListBox.SelectedItem;
            if (item == null || item.DataContext == null || ( !(item.DataContext is EvlerioBackupProject)))
                return;

            _fileListBox.Items.Clear();
            _currentBackupFile = null;
            _currentBackupProejct = (EvlerioBackupProject)item.DataContext;
            int count = 0;
            // The first pass counts .pjxml entries to size the name arrays, and the second fills
            // them at matching indexes. Example: a.pjxml, a.pjxml_Note and b.pjxml give a count of
            // 2.
            for (int i = 0; i < _currentBackupProejct._fileList.Count; i++)
            {
                if (((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName() != null &&
                        ((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName().EndsWith(".pjxml"))
                    count++;
            }

            string[] remoteFileNames = new string[count];
            string[] localFileNames = new string[count];

            count = 0;
            for (int i = 0; i < _currentBackupProejct._fileList.Count; i++)
            {
                if (((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName() != null &&
                        ((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName().EndsWith(".pjxml"))
                {
                    // Remote note path is project_files/<project>/<version>_Note; the local path
                    // is the same one reLoadFileNote opens.
                    remoteFileNames[count] = "project_files/" +
                                            _currentBackupProejct.GetProjectName() + "/" +
                                            ((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName() + "_Note";
                    localFileNames[count] = EvlerioSystemSettings._user_data_directory +
                                            EvlerioUtility.FromSiteManagerFileName(((EvlerioBackupFile)_currentBackupProejct._fileList[i]).GetFileName() + "_Note");
                    // Stale local copies are removed first, so reLoadFileNote reads only the notes
                    // fetched by this request.
                    if (File.Exists(localFileNames[count]))
                        File.Delete(localFileNames[count]);

                    count++;
                }
            }

            // With no versions, nothing is read, _ready keeps its value and the version list stays
            // empty.
            if (count > 0)
            {
                // These flags are set before the read is started.
                _ready = false;
                _readingNote = true;
                _currentSM.StartDeviceFileListRead(localFileNames, remoteFileNames);
            }

            updateUIEnableStatus();
        }

        /// <summary>
        /// Records the selected version and, in load mode, shows its note; in save mode the note
        /// box keeps the user's text.
        /// </summary>
        private void fileList_SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (_fileListBox == null)
                return;

            ListBoxItem item = (ListBoxItem)_fileListBox.SelectedItem;
            if (item == null || item.DataContext == null || (!(item.DataContext is EvlerioBackupFile)))
                return;

            _currentBackupFile = (EvlerioBackupFile)item.DataContext;
            if (_noteTextBox != null && (!_saveMode))
                _noteTextBox.Text = _currentBackupFile.GetVersionNote();

            updateUIEnableStatus();
        }

        private void refreshSiteManager_ButtonHandler(object sender, RoutedEventArgs e)
        {
            reconstructSiteManagerList();
        }

        /// <summary>
        /// Save mode writes the note to a local file and uploads the project and its note as a new
        /// dated version. Load mode downloads the selected version to a file the user picks. Both
        /// paths end with an asynchronous device call and a UI refresh.
        /// </summary>
        private void okButton_ClickHandler(object sender, RoutedEventArgs e)
        {
            string remoteProjectFileName;
            string remoteNoteFileName;
            string fileName;
            string[] localFileNames;
            string[] remoteFileNames;
            string dateTime;
            string note;
            FileStream fileHandle;
            string str;

            if (_saveMode)
            {
                // Saving needs the name and file from Initialize and a selected device.
                if (_projectName == null || _projectName == "" ||
                    _localProjectFileName == null || _localProjectFileName == "" || 
                    _currentSM == null)
                {
                    EvlerioLogger.Log(2,
                            "SiteManagerBackup->okButton_ClickHandler: Project data not setup for backup!");
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_NOT_READY));
                    return;
                }

                dateTime = EvlerioUtility.GetCurrentDateTime();
                note = _noteTextBox.Text;
                // The placeholder text counts as no note. After confirmation an empty string is
                // kept as it is; only null is replaced with the no-note text.
                if (note == EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_NOTE_DEFAULT))
                    note = null;
                if (note == null || note == "")
                    if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_EMPTY_NOTE)))
                        return;

                if (note == null)
                    note = EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_NO_NOTE);
                // The note is staged in a local file named <project>_Note in the user data
                // directory, replacing any earlier one.
                fileName = EvlerioSystemSettings._user_data_directory + _projectName + "_Note";
                str = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_SAVING_COMFIRM), 
                                        _projectName, note);

                if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(str))
                    return;
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);

                    fileHandle = File.Open(fileName, FileMode.Create);
                    EvlerioUtility.FileAddText(fileHandle, note);
                    fileHandle.Close();
                }
                catch(Exception ex)
                {
                    EvlerioLogger.Log(2, "SiteManagerBackup->okButton_ClickHandler: Error on saving note file " +
                                        string.Format("{0}", ex.Message));
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_NOT_SAVED));
                    return;
                } 

                // The remote version name embeds the current date-time. With project P and time T
                // the path before mapping is project_files/P/P_T.pjxml, and the note goes beside
                // it with _Note appended.
                remoteProjectFileName =      EvlerioUtility.ToSiteManagerFileName("project_files/" +
                                            _projectName + "/" + _projectName + "_" + dateTime + 
                                            ".pjxml");
                remoteNoteFileName = EvlerioUtility.ToSiteManagerFileName(remoteProjectFileName + "_Note");

                localFileNames = new string[2];
                remoteFileNames = new string[2];

                // Index 0 of both arrays pairs the project file with its remote name, and index 1
                // pairs the note.
                localFileNames[0] = _localProjectFileName;
                localFileNames[1] = fileName;
                remoteFileNames[0] = remoteProjectFileName;
                remoteFileNames[1] = remoteNoteFileName;

                // The flags are set before the upload starts so the load-done handler recognises
                // the save.
                _writingFiles = true;
                _ready = false;
                _currentSM.StartDeviceFileListLoad(localFileNames, remoteFileNames);

                // The note box goes back to the placeholder for the next save.
                _noteTextBox.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_NOTE_DEFAULT);
            }
            else
            {
                if (_currentBackupFile == null)
                    return;

                // The target file is chosen in a save dialog; cancelling gives false, and the
                // method returns without a device call.
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.InitialDirectory = (EvlerioSystemSettings._user_data_directory);
                dialog.Filter = "Project XML File (.pjxml)|*.pjxml";

                if (dialog.ShowDialog().Value)
                    fileName = dialog.FileName;
                else
                    fileName = null;

                if (fileName == null || fileName == "")
                    return;

                // Any existing file at the chosen path is removed before the device writes there.
                if (File.Exists(fileName))
                    File.Delete(fileName);

                localFileNames = new string[1];
                remoteFileNames = new string[1];

                localFileNames[0] = fileName;
                // The remote path is project_files/<project>/<version>, mapped to device naming.
                remoteFileNames[0] = EvlerioUtility.ToSiteManagerFileName("project_files/" +
                                            _currentBackupProejct.GetProjectName() + "/" +
                                            _currentBackupFile.GetFileName());
                _ready = false;
                _retrievingProject = true;
                _currentSM.StartDeviceFileListRead(localFileNames, remoteFileNames);
            }

            updateUIEnableStatus();
        }

        private void cancelButton_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// After confirmation, deletes the whole remote project_files/&lt;project&gt; directory as
        /// a single entry; the delete-done handler then reloads the index.
        /// </summary>
        private void deleteProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            string msg;
            string[] remoteFileNames = new string[1];

            if (_currentSM == null || _currentBackupProejct == null)
                return;

            msg = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_DELETE_SET), _currentBackupProejct.GetProjectName());
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(msg))
                return;

            remoteFileNames[0] = EvlerioUtility.ToSiteManagerFileName("project_files/" +
                                        _currentBackupProejct.GetProjectName());
            _ready = false;
            _deletingProject = true;
            _currentSM.StartDeviceFileListDelete(remoteFileNames);
            updateUIEnableStatus();
        }

        /// <summary>
        /// After confirmation, deletes one version and its note from the device.
        /// </summary>
        private void deleteFile_ClickHandler(object sender, RoutedEventArgs e)
        {
            string msg;
            string[] remoteFileNames = new string[2];

            if (_currentSM == null || _currentBackupFile == null || _currentBackupProejct == null)
                return;

            msg = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.SM_BACKUP_DELETE_NOTE_VERSION), _currentBackupFile.GetFileName());
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(msg))
                return;

            // When GetNumberOfFile reports one or fewer, the whole project is deleted instead, and
            // that handler asks for confirmation again.
            if (_currentBackupProejct.GetNumberOfFile() <= 1)
            {
                deleteProject_ClickHandler(sender, e);
                return;
            }

            remoteFileNames[0] = EvlerioUtility.ToSiteManagerFileName("project_files/" +
                                        _currentBackupProejct.GetProjectName() + "/" + _currentBackupFile.GetFileName());
            // The note name is the mapped version name with _Note appended.
            remoteFileNames[1] = remoteFileNames[0] + "_Note";

            _ready = false;
            _deletingFiles = true;
            _currentSM.StartDeviceFileListDelete(remoteFileNames);
            updateUIEnableStatus();
        }

        /// <summary>
        /// In save mode a blank note is replaced with the placeholder and marked empty; any other
        /// text is kept as the user's note.
        /// </summary>
        private void noteTextBox_LostFocusHandler(object sender, RoutedEventArgs e)
        {
            if (_saveMode)
            {
                if (_noteTextBox.Text == null || (_noteTextBox.Text.Trim() == ""))
                {
                    _noteEmpty = true;
                    _noteTextBox.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SM_BACKUP_NOTE_DEFAULT);
                }
                else
                    _noteEmpty = false;
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so typing starts in an empty box; text the user typed
        /// stays.
        /// </summary>
        private void noteTextBox_GotFocusHandler(object sender, RoutedEventArgs e)
        {
            if (_saveMode && _noteEmpty)
                _noteTextBox.Text = "";
        }

        /// <summary>
        /// Passes the percentage, command name and done flag to the UI thread; the array order
        /// matches the parameters of uiThread_UpdateProgressHandler.
        /// </summary>
        private void netThread_SiteManagerUpdateProgressHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            this.Dispatcher.Invoke(
                new UploadProgressHandler(uiThread_UpdateProgressHandler), new object[] {e._percentage, e._commandName, e._done});
        }

        /// <summary>
        /// While an upload runs, shows the bar and the command label with the current percentage;
        /// on done, hides both.
        /// </summary>
        private void uiThread_UpdateProgressHandler(int percent, string command, bool done)
        {
            if (_updateProgress != null)
            {
                if (!done)
                {
                    _updateProgress.Visibility = Visibility.Visible;
                    _updateProgressLabel.Visibility = Visibility.Visible;
                    _updateProgressLabel.Content = command;
                    _updateProgress.Value = percent;
                }
                else
                {
                    _updateProgress.Visibility = Visibility.Hidden;
                    _updateProgressLabel.Visibility = Visibility.Hidden;
                }
            }
        }
	}
}
