using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Drawing.Printing;
using System.Drawing;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.Containers;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Windows.Utilities;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;
using Brushes = System.Windows.Media.Brushes;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for DeviceDiagnostic.xaml
    /// </summary>
    public partial class DeviceDiagnostic : Window
    {
        /// <summary>
        /// Number of test rows and of per-test arrays. Row i in the XAML is named with the suffix i
        /// + 1, and each performTestN writes its results to index N - 1 through _testID, so
        /// performTest11 uses index 10.
        /// </summary>
        private const int MAX_TEST = 11;

        /// <summary>
        /// Values for the wait argument of SendQCControlCommand. Most calls pass
        /// X_COMMAND_SHORTWAIT. The delay equalize switches sent from startHandler, the mic/line
        /// hardware switches in performTest4 and the logic pushbuttons in performTest9 pass
        /// X_COMMAND_WAIT.
        /// </summary>
        private const bool X_COMMAND_WAIT = true;
        private const bool X_COMMAND_SHORTWAIT = false;

        // Parts name defined in the style
        private const string XPART_DEVICE_STATUS = "XPART_DeviceStatus";                              // Rectangle
        private const string XPART_DEVICE_STATUS_TEXT = "XPART_DeviceStatusText";                     // Label      
        private const string XPART_DEVICE_COLOR = "XPART_DeviceColor";                                // Rectangle

        private const string XPART_DEVICE_NAME = "XPART_DeviceName";                                  // Label

        private const string XPART_DEVICE_MUTE = "XPART_DeviceMute";                                  // Image
        private const string XPART_DEVICE_OVERHEAT = "XPART_DeviceOverheat";                          // Image
        private const string XPART_DEVICE_FLASH = "XPART_DeviceFlash";                                // Image

        private const string XPART_DEVICE_MAC = "XPART_DeviceMac";                                    // Label
        private const string XPART_DEVICE_MODEL = "XPART_DeviceModel";                                // Label
        private const string XPART_DEVICE_VERSION = "XPART_DeviceFWVersion";                          // Label
        private const string XPART_DEVICE_VERSION_OK = "XPART_DeviceFWVersionOK";                     // Label
        private const string XPART_DEVICE_VERSION_ERROR = "XPART_DeviceFWVersionError";               // Label

        private const string XPART_DIAGNOSTIC_LABEL = "XPART_DiagnosticLabel";                        // Label 

        /// <summary>
        /// These six names are prefixes, not full names: the constructor appends the 1-based row
        /// number, so the first row's grid is XPART_DiagnosticGrid_1 and the last is
        /// XPART_DiagnosticGrid_11.
        /// </summary>
        private const string XPART_DIAGNOSTIC_GRID = "XPART_DiagnosticGrid_";                         // Grid for overall test  
        private const string XPART_DIAGNOSTIC_TEST_LABEL = "XPART_TestLabel_";                        // Label for overall test
        private const string XPART_DIAGNOSTIC_TEST_RESULT_LABEL = "XPART_TestResultLabel_";           // Label for test result
        private const string XPART_DIAGNOSTIC_TEST_OK = "XPART_TestOK_";                              // Label for overall test OK
        private const string XPART_DIAGNOSTIC_TEST_ERROR = "XPART_TestError_";                        // Label for overall test Error
        private const string XPART_DIAGNOSTIC_TEST_WORKING = "XPART_TestWorking_";                    // Label for overall test In Progress

        private const string XPART_DEVICE_UPLOAD_PROGRESS = "XPART_DeviceUploadProgress";             // Progress Bar
        private const string XPART_DEVICE_UPLOAD_PROGRESS_LABEL = "XPART_DeviceUploadProgressLabel";  // Label

        private const string XPART_DEVICE_PLEASE_WAIT = "XPART_PleaseWait";                           // Please Wait 
      
        /// <summary>
        /// The enabled state of these buttons marks the dialog phase. Start is enabled when the
        /// version checks pass and no run is active, Stop while tests run, and Done when the dialog
        /// is idle.
        /// </summary>
        private const string XPART_DONE = "XPART_Done";                                               // Done Button
        private const string XPART_START = "XPART_StartDiagnostic";                                   // Start Button
        private const string XPART_STOP = "XPART_StopDiagnostic";                                     // Stop Button
        /// <summary>
        /// Overall result icons. RefreshObject shows at most one of them: OK or Error once a run
        /// has ended cleanly, chosen by _overallTestOk, or In Progress while any run-state flag is
        /// set.
        /// </summary>
        private const string XPART_DIAGNOSTIC_OK = "XPART_DiagnosticOk";                              // QC OK                                                      
        private const string XPART_DIAGNOSTIC_ERROR = "XPART_DiagnosticError";                        // QC Error
        private const string XPART_DIAGNOSTIC_INPROGRESS = "XPART_DiagnosticInProgress";              // QC In Progress



        // Definition
        private const double FIELD_DISABLED = 0.5;
        private const double FIELD_ENABLED = 1.0;

        // Real time icon
        private Image _deviceMute;
        private Image _deviceFlash;
        private Image _deviceOverheat;

        /// <summary>
        /// Status lamp and its label. RefreshObject colors the lamp green when the device is online
        /// and ready, yellow when it is online but has a DSP error, an upgrade error code or is not
        /// ready, and red when it is offline.
        /// </summary>
        private Rectangle _onlineIndicator;
        private System.Windows.Controls.Label _onlineText;

        private TextBlock _deviceName;
        private Rectangle _deviceColor;

        private TextBlock _deviceMac;
        private TextBlock _deviceModel;
        private TextBlock _deviceVersion;
        private Image _deviceVersionOk;
        private Image _deviceVersionError;

        private ProgressBar _deviceUploadProgress;
        private Label _deviceUploadProgressLabel;

        private Label _diagnosticLabel;

        /// <summary>
        /// Per-row controls indexed by zero-based test number, filled by FindName in the
        /// constructor. An entry is null when its named element is not found or has a different
        /// type.
        /// </summary>
        private Label[] _testLabel = new Label[MAX_TEST];
        private Label[] _testResult = new Label[MAX_TEST];
        private Image[] _testOk = new Image[MAX_TEST];
        private Image[] _testError = new Image[MAX_TEST];
        private Image[] _testWorking = new Image[MAX_TEST];

        private Grid[] _testGrid = new Grid[MAX_TEST];


        private Button _done;
        private Button _start;
        private Button _stop;

        private Image _diagnosticOk;
        private Image _diagnosticError;
        private Image _diagnosticInProgress;

        /// <summary>
        /// Stays true from LoadDeviceDetail until qcTestStart runs. While it is true, RefreshObject
        /// hides all three overall result icons.
        /// </summary>
        private bool _testNotStarted = true;

        // Object properties
        protected EvlerioPhysicalDevice _device;
        /// <summary>
        /// Last known online state. RefreshObject reads it again from the device, and
        /// netThread_DeviceStatusUpdateHandler stores the event's value before it asks for a
        /// redraw.
        /// </summary>
        private bool _online = new bool();
        /// <summary>
        /// Set only by ExitDialog. diagnostic_ClosingHandler cancels every close while this is
        /// false, so the window is hidden and the same instance can be shown again.
        /// </summary>
        private bool _exit = false;

        private TextBlock _pleaseWait;
        /// <summary>
        /// Container built from the per-model QC schematic XML in startHandler. Every DSP module
        /// reference used by the tests is looked up in it, and a new one replaces it on each start.
        /// </summary>
        private SchematicContainer _qcSchematic = null;

        /// <summary>
        /// _testResultOk[test, slot] stays true until a check for that test and slot fails. A slot
        /// is a zero-based channel index; the verify helpers use the larger of the input and output
        /// index. xThread_qcPerformTest sets all 11 x 32 entries back to true at the start of each
        /// run.
        /// </summary>
        private bool[,] _testResultOk = new bool[MAX_TEST,32];
        private string[] _testName = new string[MAX_TEST];
        /// <summary>
        /// Run-state flags shared between the UI thread and the worker threads. _startingTest lasts
        /// from qcTestStart until uiThread_EnableDeviceHandler launches the test thread.
        /// _inProgress covers the test loop. _finishingTest lasts from the end of the loop until
        /// the finishing branch reports the outcome. _abortTest is set by Stop and cleared just
        /// before the next test thread starts.
        /// </summary>
        private bool _startingTest = new bool();
        private bool _inProgress = new bool();
        private bool _finishingTest = new bool();
        private bool _abortTest = new bool();
        // Test instructions variables
        private bool _needAESEBUTest = false;                  // need to test AES/EBU
        /// <summary>
        /// These flags decide which tests run and which optional rows RefreshObject shows. The
        /// AES/EBU flag and _needDanteTest come from the model name in LoadDeviceDetail; the other
        /// three depend on which modules startHandler finds in the QC schematic.
        /// </summary>
        private bool _needDanteTest = false;                   // need to test Dante
        private bool _needLogicTest = false;                    // need to test logic input/output  
        private bool _needNoiseTest = false;                    // need to test worse premixer
        private bool _needDistortionTest = false;               // need to test worse postmixers
        /// <summary>
        /// Selects the row and the _testResultOk row that the verify helpers, logTestResult and the
        /// uiThread_UpdateTest methods work on. Each performTestN sets it before its abort check,
        /// so logTestResult still names the right test when that test returns early.
        /// </summary>
        private int _testID = new int();
        /// <summary>
        /// Channel window for the current pass, set by xThread_qcPerformTest. Inputs _testInStart
        /// through _testInStart + _testNumberOfChannel - 1 are paired in order with outputs
        /// starting at _testOutStart.
        /// </summary>
        private int _testInStart;
        private int _testOutStart;
        private int _testNumberOfChannel;
        /// <summary>
        /// _maxChannel is the larger of the input and output counts and caps the channel loops.
        /// _numInChannel and _numOutChannel are read from the device in LoadDeviceDetail.
        /// </summary>
        private int _maxChannel;
        private int _numInChannel;
        private int _numOutChannel;
        /// <summary>
        /// Set to true at the start of each run and cleared by any failed check, refused prompt or
        /// failed restore. Its value selects the success or failure message and decides whether a
        /// label may be printed.
        /// </summary>
        private bool _overallTestOk = new bool();

        // keep track of all DSP modules need to use for test
        private DSPComponent _inputModule = null;
        /// <summary>
        /// Module references looked up by name in the QC schematic; _hwModule comes from
        /// GetHardWareModule instead. A missing input, output, hardware, sine, delay or network
        /// input module aborts the start. Missing distortion, noise or logic modules only switch
        /// off the tests that use them, and DelayF and DelayA are optional.
        /// </summary>
        private DSPComponent _outputModule = null;
        private DSPComponent _danteInputModule = null;
        private DSPComponent _hwModule = null;
        /// <summary>
        /// These 32-element arrays are indexed by zero-based channel number. They are filled for
        /// channels 0 through _maxChannel - 1.
        /// </summary>
        private DSPComponent[] _noiseSpectrum = new DSPComponent[32];
        private DSPComponent _sineMute = null;
        private DSPComponent _distortionFMute = null;
        private DSPComponent _distortionAMute = null;
        private DSPComponent _sineGain = null;
        private DSPComponent _sineTone = null;
        private DSPComponent[] _distortionF = new DSPComponent[32];
        private DSPComponent[] _distortionA = new DSPComponent[32];
        private DSPComponent _logicMeter = null;
        private DSPComponent _logicButton = null;
        private DSPComponent _delayModule = null;
        private DSPComponent _delayF = null;
        private DSPComponent _delayA = null;

        // test result need to keep track
        private EvlerioDSPDataValue[] _inLogicState = new EvlerioDSPDataValue[4];
        /// <summary>
        /// Parameter data objects obtained once per start with GetQCParameterDataObject. The tests
        /// sleep after changing the signal and then read the current value with QCGetRawDataValue.
        /// </summary>
        private EvlerioDSPDataValue[] _inMeters = new EvlerioDSPDataValue[32];
        private EvlerioDSPDataValue[] _danteInMeters = new EvlerioDSPDataValue[32];
        private EvlerioDSPDataValue[] _noiseRound = new EvlerioDSPDataValue[32];
        private EvlerioDSPDataValue[] _noiseStatus = new EvlerioDSPDataValue[32];
        private EvlerioDSPDataValue[] _distortionFStatus = new EvlerioDSPDataValue[32];
        private EvlerioDSPDataValue[] _distortionAStatus = new EvlerioDSPDataValue[32];

        // QC log file
        private StreamWriter _logStream;

        /// <summary>
        /// Static, so calls to netThread_DeviceNetworkModifiedHandler are serialized across every
        /// instance of this dialog, not only within one window.
        /// </summary>
        private static object _updateLock = new object();

        // Local variables
        private int TORENCE = 900;
        /// <summary>
        /// MIC_TORENCE (4000) is the tolerance for the mic/line check in performTest4, and TORENCE
        /// (900) is used for every other meter check. verifyMeter passes values within target ±
        /// tolerance, both ends included, so a target of -10000 with 900 accepts -10900 through
        /// -9100.
        /// </summary>
        private int MIC_TORENCE = 4000;
        /// <summary>
        /// Wait times in milliseconds passed to Thread.Sleep. DISTORTION_COMMAND_WAIT_INTERVAL
        /// makes each half of performTest3 wait a full 60 seconds for its inspection result, and
        /// MIC_COMMAND_WAIT_INTERVAL and AES_SWITCH_WAIT_INTERVAL give 10 seconds after hardware
        /// switching.
        /// </summary>
        private int DEVICE_SCHEMATIC_WAIT_INTERVAL = 1000;
        private int DEFAULT_COMMAND_WAIT_INTERVAL = 500;
        private int MIC_COMMAND_WAIT_INTERVAL = 10000;
        private int NOISE_RESULT_CHECK_INTERVAL = 500;
        private int DISTORTION_COMMAND_WAIT_INTERVAL = 60000;
        private int DELAY_COMMAND_WAIT_INTERVAL = 15000;
        private int METER_FEEDBACK_WAIT_INTERVAL = 5000;
        private int STATUS_FEEDBACK_WAIT_INTERVAL = 5000;
        private int AES_SWITCH_WAIT_INTERVAL = 10000;
        private int DANTE_WAIT_INTERVAL = 5000;

        /// <summary>
        /// Height given to a visible optional row. Hidden rows get height 0 so they take no space
        /// in the layout.
        /// </summary>
        private int TEST_GRID_HEIGHT = 50;
        /// <summary>
        /// NUM_LOGIC_IN sets how many logic-state parameters startHandler requires. MAX_AES_EBU
        /// caps the channels checked in performTest10.
        /// </summary>
        private int NUM_LOGIC_IN = 4;
        private int NUM_LOGIC_BUTTON = 2;
        private int MAX_AES_EBU = 8;

        /// <summary>
        /// Looks up every named part once, hides the progress, version and please-wait elements,
        /// fills the row labels with localized test names, and wires the three buttons and the
        /// Closing handler. The device itself is attached later by LoadDeviceDetail.
        /// </summary>
        public DeviceDiagnostic()
        {
            InitializeComponent();

            // FindName returns null for a missing name and the as cast gives null for a wrong
            // type, so each of these fields may be null; the setup below checks before using them.
            _onlineIndicator = this.FindName(XPART_DEVICE_STATUS) as Rectangle;       
            _onlineText = this.FindName(XPART_DEVICE_STATUS_TEXT) as System.Windows.Controls.Label;       
            _deviceName = this.FindName(XPART_DEVICE_NAME) as TextBlock;       
            _deviceColor = this.FindName(XPART_DEVICE_COLOR) as Rectangle;
            _deviceMac = this.FindName(XPART_DEVICE_MAC) as TextBlock; 
            _deviceModel = this.FindName(XPART_DEVICE_MODEL) as TextBlock; 
            _deviceVersion = this.FindName(XPART_DEVICE_VERSION) as TextBlock; 
            _deviceVersionOk = this.FindName(XPART_DEVICE_VERSION_OK) as Image; 
            _deviceVersionError = this.FindName(XPART_DEVICE_VERSION_ERROR) as Image;


            _deviceUploadProgress = this.FindName(XPART_DEVICE_UPLOAD_PROGRESS) as ProgressBar;
            _deviceUploadProgressLabel = this.FindName(XPART_DEVICE_UPLOAD_PROGRESS_LABEL) as Label;
            // real time icons
            _deviceMute = this.FindName(XPART_DEVICE_MUTE) as Image;
            _deviceFlash = this.FindName(XPART_DEVICE_FLASH) as Image; 
            _deviceOverheat = this.FindName(XPART_DEVICE_OVERHEAT) as Image; 

            _diagnosticLabel = this.FindName(XPART_DIAGNOSTIC_LABEL) as Label;

            // Get all controls :
            //
            // Each test has a grid consists of a lable for test name, image of OK, Error, InProgress and test result
            // Controls in test grid set visible when test is done according the test result
            //
            for (int i = 0; i < MAX_TEST; i++)
            {
                // Row names in the XAML are 1-based while the arrays are 0-based, so array index i
                // uses suffix i + 1.
                _testGrid[i] = this.FindName(XPART_DIAGNOSTIC_GRID + (i + 1)) as Grid;
                _testLabel[i] = this.FindName(XPART_DIAGNOSTIC_TEST_LABEL + (i + 1)) as System.Windows.Controls.Label;
                _testResult[i] = this.FindName(XPART_DIAGNOSTIC_TEST_RESULT_LABEL + (i + 1)) as System.Windows.Controls.Label;
                _testOk[i] = this.FindName(XPART_DIAGNOSTIC_TEST_OK + (i + 1)) as Image;
                _testError[i] = this.FindName(XPART_DIAGNOSTIC_TEST_ERROR + (i + 1)) as Image;
                _testWorking[i] = this.FindName(XPART_DIAGNOSTIC_TEST_WORKING + (i + 1)) as Image;
            }

            _done = this.FindName(XPART_DONE) as Button;
            _start = this.FindName(XPART_START) as Button;
            _stop = this.FindName(XPART_STOP) as Button;
            _diagnosticOk = this.FindName(XPART_DIAGNOSTIC_OK) as Image;
            _diagnosticError = this.FindName(XPART_DIAGNOSTIC_ERROR) as Image;
            _diagnosticInProgress = this.FindName(XPART_DIAGNOSTIC_INPROGRESS) as Image;             

            _pleaseWait = this.FindName(XPART_DEVICE_PLEASE_WAIT) as TextBlock;


            // The upload progress bar and its label stay hidden until an upload-progress event
            // reports work that is not done.
            if ((_deviceUploadProgress != null) && (_deviceUploadProgressLabel != null))
            {
                _deviceUploadProgress.Visibility = System.Windows.Visibility.Hidden;
                _deviceUploadProgressLabel.Visibility = System.Windows.Visibility.Hidden;
            }

            // Both version icons start hidden. LoadDeviceDetail shows one of them after it
            // compares the versions.
            if (_deviceVersionOk != null)
                _deviceVersionOk.Visibility = System.Windows.Visibility.Hidden;
            if (_deviceVersionError != null)
                _deviceVersionError.Visibility = System.Windows.Visibility.Hidden;

            if (_pleaseWait != null)
                _pleaseWait.Visibility = System.Windows.Visibility.Hidden;



            // _testName labels the rows and also names each test in every log line written through
            // print_Log. The index order here must therefore match the _testID that each
            // performTestN sets.
            _testName[0] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST1);
            _testName[1] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST2);
            _testName[2] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST3);
            _testName[3] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST4);
            _testName[4] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST5);
            _testName[5] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST6);
            _testName[6] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST7);
            _testName[7] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST8);
            _testName[8] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST9);
            _testName[9] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST10);
            _testName[10] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_QC_TEST11);

            for (int i = 0; i < MAX_TEST; i++)
            {
                if (_testLabel[i] != null)
                    _testLabel[i].Content = _testName[i];
            }

            // Button captions come from the localized label table, not from the XAML.
            if (_done != null)
                _done.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_DONE);
            if (_start != null)
                _start.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_START);
            if (_stop != null)
                _stop.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_STOP);
            if (_diagnosticLabel != null)
                _diagnosticLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_DIAGNOSTIC);

            // Handlers are attached once here, so showing the same window again with another
            // LoadDeviceDetail does not add button handlers twice.
            if (_done != null)
                _done.Click += new RoutedEventHandler(doneHandler);
            if (_start != null)
                _start.Click += new RoutedEventHandler(startHandler);
            if (_stop != null)
                _stop.Click += new RoutedEventHandler(stopHandler);

            // Closing is intercepted so that the window can be hidden instead of destroyed; see
            // diagnostic_ClosingHandler.
            this.Closing += new System.ComponentModel.CancelEventHandler(diagnostic_ClosingHandler);

            _online = false;
            if (_device != null)
            {
                _online = _device.IsOnline();
                RefreshObject();
            }
        }

        ///////////////////////
        //
        //  Class methodology
        //
        //
        public void Cleanup()
        {
        }
        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }
        /// <summary>
        /// Sets _exit before Close, so diagnostic_ClosingHandler lets this close complete instead
        /// of cancelling it.
        /// </summary>
        public void ExitDialog()
        {
            _exit = true;
            this.Close();
        }
        ///////////////////////
        //
        //  Public Methodology
        //
        //
        public void LoadDeviceDetail(EvlerioPhysicalDevice device)
        {
            // A null device is logged and ignored. Any previously loaded device and its
            // subscriptions stay in place.
            if (device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceDiagnostic->LoadDeviceDetail: Device is NULL cannot proceed.");

                return;
            }

            _device = device;
            // These subscriptions are removed in doneHandler. Delegate removal compares the target
            // and the method, so the new delegate instances created there still detach these
            // handlers.
            _device.DevicePropertyChanged += new PropertyChangedEventHandler(devicePropertyChangedHandler);
            _device.DeviceStatusUpdate += new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
            _device.NetworkModified += new NetworkDeviceModifiedEventHandler(netThread_DeviceNetworkModifiedHandler);
            _device.UploadProgress += new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
            _device.DeviceReady += new StatusChangedEventHandler(netThread_DeviceReady);

            // The model definition, found by the device's boot ID, supplies the expected firmware
            // versions. Without it the method returns before it resets the rows or reads the
            // channel counts.
            DeviceModelDefinition dm = ComponentLibraryManager.GetDeviceModelDefinition(_device.GetDeviceBootID());
            if (dm == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceDiagnostic->LoadDeviceDetail: Cannot obtain device model definition");
                EvlerioWindowsUtility.ShowErrorMessageBox("Cannot obtain device model definition");
                return;
            }

            // Three version checks run in order: CPU firmware, analog board and front panel. Only
            // the first mismatch is reported. The analog and front-panel versions are compared as
            // their two info values joined by a colon, so info values 1 and 4 must match the
            // definition string "1:4".
            if (!EvlerioUtility.CheckDeviceVersion(dm.GetCPUFirmwareVersion(), _device.GetDeviceVersion()))
            {
                // Each mismatch shows the error icon and disables Start and Stop. This only
                // happens when all four controls were found.
                if ((_deviceVersionOk != null) && (_deviceVersionError != null) && (_start != null) && (_stop != null))
                {
                    _deviceVersionOk.Visibility = Visibility.Hidden;
                    _deviceVersionError.Visibility = Visibility.Visible;
                    _start.IsEnabled = false;
                    _stop.IsEnabled = false;
                }
                EvlerioWindowsUtility.ShowErrorMessageBox("Wrong Firmware Version!");
            }
            else if (String.Format("{0}:{1}", _device.GetDeviceAnalogInfo()[0], _device.GetDeviceAnalogInfo()[1]) != dm.GetAnalogFirmwareVersion())
            {
                if ((_deviceVersionOk != null) && (_deviceVersionError != null) && (_start != null) && (_stop != null))
                {
                    _deviceVersionOk.Visibility = Visibility.Hidden;
                    _deviceVersionError.Visibility = Visibility.Visible;
                    _start.IsEnabled = false;
                    _stop.IsEnabled = false;
                }
                EvlerioWindowsUtility.ShowErrorMessageBox("Wrong Analog Board Firmware Version!");
            }
            else if (String.Format("{0}:{1}", _device.GetDeviceFrontPanelInfo()[0], _device.GetDeviceFrontPanelInfo()[1]) != dm.GetFPFirmwareVersion())
            {
                if ((_deviceVersionOk != null) && (_deviceVersionError != null) && (_start != null) && (_stop != null))
                {
                    _deviceVersionOk.Visibility = Visibility.Hidden;
                    _deviceVersionError.Visibility = Visibility.Visible;
                    _start.IsEnabled = false;
                    _stop.IsEnabled = false;
                }
                EvlerioWindowsUtility.ShowErrorMessageBox("Wrong Front Panel Firmware Version!");
            }
            else
            {
                if ((_deviceVersionOk != null) && (_deviceVersionError != null) && (_start != null) && (_stop != null))
                {
                    _deviceVersionOk.Visibility = Visibility.Visible;
                    _deviceVersionError.Visibility = Visibility.Hidden;
                    _start.IsEnabled = true;
                    _stop.IsEnabled = false;
                }
            }

            // Clears the results of any earlier run so every row starts blank for this device.
            for (int i = 0; i < MAX_TEST; i++)
            {
                if (_testResult[i] != null)
                    _testResult[i].Content = null;
                if (_testOk[i] != null)
                    _testOk[i].Visibility = System.Windows.Visibility.Hidden;
                if (_testError[i] != null)
                    _testError[i].Visibility = System.Windows.Visibility.Hidden;
                if (_testWorking[i] != null)
                    _testWorking[i].Visibility = System.Windows.Visibility.Hidden;
            }

            // Start follows the version error icon: it is enabled unless that icon exists and is
            // visible. Stop stays off until a run begins, and Done is available.
            if (_start != null)
                _start.IsEnabled = (_deviceVersionError == null || _deviceVersionError.Visibility != Visibility.Visible);
            if (_stop != null)
                _stop.IsEnabled = false;
            if (_done != null)
                _done.IsEnabled = true;

            // Channel counts are taken from the device loaded here. startHandler and
            // xThread_qcPerformTest derive every channel window from them.
            _numInChannel = _device.GetDeviceNumIn();
            _numOutChannel = _device.GetDeviceNumOut();

            string deviceModelName = _device.GetDeviceModelName();
            // The model-name suffix selects the optional interface tests. A name ending in "D"
            // enables the AES/EBU test, a name ending in "N" enables _needDanteTest, and a name
            // ending in "ND" enables both.
            _needAESEBUTest = (deviceModelName.EndsWith("D") || deviceModelName.EndsWith("ND"));
            _needDanteTest = (deviceModelName.EndsWith("N") || deviceModelName.EndsWith("ND"));                                    
 
            // Resetting _testNotStarted hides the overall result icons until the next start.
            _testNotStarted = true;      
            RefreshObject();
        }

        public void RefreshObject()
        {
            // Redraws all fields that come from the device, the status lamp, the overall result
            // icons and the visibility of the optional rows, using the current device state and
            // run flags. It does nothing until a device has been loaded.
            if (_device != null)
            {
                // The longer version text, which shows firmware, analog board and front panel, is
                // used only for devices that support firmware upgrade with the type string
                // "Neutrino_img".
                bool XHN_FWVER = (_device.IsSupportFWUpgrade() && _device.GetSupportFWType() == "Neutrino_img");

                if (_deviceName != null)
                {
                    _deviceName.Text = _device.GetDeviceName();
                    _deviceName.Foreground = _online ? Brushes.White : Brushes.Pink;
                }

                // The online state is read again from the device here, and the status lamp below
                // uses the new value.
                _online = _device.IsOnline();

                if ((_onlineIndicator != null) && (_onlineText != null))
                {
                    if (_online)
                    {
                        // Online states are checked in priority order: DSP status first, then the
                        // upgrade error code (any value other than 0xFF takes the error branch),
                        // then readiness. Only a device that passes all three shows a green lamp
                        // with "ON".
                        if (_device.GetDeviceDSPStatus() != EvlerioDeviceID.DSP_OK)
                        {
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _device.GetDeviceDSPStatus());
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (_device.GetDeviceUpgradeErrorCode() != 0xFF)
                        {
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _device.GetDeviceUpgradeErrorCode());
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (!_device.IsReady())
                        {
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_NOT_READY));
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else
                        {
                            this.ToolTip = null;
                            _onlineIndicator.Fill = Brushes.Green;
                            _onlineText.ToolTip = "Online";
                            _onlineText.Content = "ON";
                        }
                    }
                    else
                    {
                        this.ToolTip = null;
                        _onlineIndicator.Fill = Brushes.Red;
                        _onlineText.ToolTip = "Offline";
                        _onlineText.Content = "OFF";
                    }
                }

                if (_deviceColor != null)
                    _deviceColor.Fill = _online ? Brushes.Black : Brushes.Black;

                // The MAC line is formatted by EvlerioUtility.MacAddressToString from the raw
                // device MAC.
                if (_deviceMac != null)
                    _deviceMac.Text = "MAC : " + EvlerioUtility.MacAddressToString(_device.GetDeviceMac());

                if (_deviceModel != null)
                    _deviceModel.Text = "Model : " + _device.GetDeviceModelDescription() + " (" + _device.GetDeviceModelName() + ")";

                if (_deviceVersion != null)
                {
                    if (XHN_FWVER)
                    {
                        _deviceVersion.Text = "Version :   Firmware (" + _device.GetDeviceVersion()
                            + ")   Analog Board (" + _device.GetDeviceAnalogInfo()[0] + ":" + _device.GetDeviceAnalogInfo()[1]
                            + ")   FrontPanel (" + _device.GetDeviceFrontPanelInfo()[0] + ":" + _device.GetDeviceFrontPanelInfo()[1] + ")";
                    }
                    else
                    {
                        _deviceVersion.Text = "Version : " + _device.GetDeviceVersion();
                    }
                }

                // Each real-time icon mirrors one device flag: mute, flashing or overheat.
                if (_deviceMute != null)
                    _deviceMute.Visibility = _device.IsMute() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (_deviceFlash != null)
                    _deviceFlash.Visibility = _device.IsFlashing() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (_deviceOverheat != null)
                    _deviceOverheat.Visibility = _device.IsOverheat() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;


                // OK or Error appears only after a run has started and every run-state flag is
                // clear, with _overallTestOk choosing between them. In Progress appears while
                // starting, finishing, running or abort is set.
                if (_diagnosticOk != null)
                    _diagnosticOk.Visibility = (!_inProgress && !_abortTest && !_testNotStarted && !_startingTest && !_finishingTest && _overallTestOk ) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (_diagnosticError != null)
                    _diagnosticError.Visibility = (!_inProgress && !_abortTest && !_testNotStarted && !_startingTest && !_finishingTest && !_overallTestOk) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                if (_diagnosticInProgress != null)
                    _diagnosticInProgress.Visibility = (!_testNotStarted && (_startingTest || _finishingTest || _abortTest || _inProgress)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                
                // Optional rows by index: 1 noise, 2 distortion, 5 needs both distortion and
                // logic, 8 logic, 9 AES/EBU, 10 _needDanteTest; rows 0, 3, 4, 6 and 7 always show.
                // The noise, distortion and logic flags are set only by startHandler, so those
                // rows stay collapsed until a run has been prepared.
                if (_testGrid[1] != null)
                {
                    _testGrid[1].Visibility = (_needNoiseTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[1].Height = (_needNoiseTest) ? TEST_GRID_HEIGHT : 0;
                }
                if (_testGrid[2] != null)
                {
                    _testGrid[2].Visibility = (_needDistortionTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[2].Height = (_needDistortionTest) ? TEST_GRID_HEIGHT : 0;
                }
                if (_testGrid[5] != null)
                {
                    _testGrid[5].Visibility = (_needDistortionTest && _needLogicTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[5].Height = (_needDistortionTest && _needLogicTest) ? TEST_GRID_HEIGHT : 0;
                }
                if (_testGrid[8] != null)
                {
                    _testGrid[8].Visibility = (_needLogicTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[8].Height = (_needLogicTest) ? TEST_GRID_HEIGHT : 0;
                }
                if (_testGrid[9] != null)
                {
                    _testGrid[9].Visibility = (_needAESEBUTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[9].Height = (_needAESEBUTest) ? TEST_GRID_HEIGHT : 0;
                }
                if (_testGrid[10] != null)
                {
                    _testGrid[10].Visibility = (_needDanteTest) ? Visibility.Visible : Visibility.Hidden;
                    _testGrid[10].Height = (_needDanteTest) ? TEST_GRID_HEIGHT : 0;
                }
            }
        }

        /// <summary>
        /// Any device property change redraws the whole view through RefreshObject.
        /// </summary>
        private void devicePropertyChangedHandler(Object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            RefreshObject();
        }

        /// <summary>
        /// Prepares a run on the UI thread. It asks for confirmation, opens the log, loads the
        /// per-model QC schematic, resolves every module and parameter the tests need, and decides
        /// which optional tests run. It then hands off to qcTestStart on a background thread. A
        /// missing required piece shows an error and calls uiThread_EndRun, which closes the log
        /// and restores the buttons.
        /// </summary>
        private void startHandler(Object sender, RoutedEventArgs e)
        {
            int i;

            String label = null;
            Thread bgThread = null;
            
            // Declining the confirmation returns before any control, flag or file is touched.
            label = EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CONFIRMATION);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(label))
                return;

            // Start and Done stay disabled until uiThread_EndRun or the finishing branch of
            // uiThread_EnableDeviceHandler enables them again.
            if (_start != null)
                _start.IsEnabled = false;
            if (_done != null)
                _done.IsEnabled = false;

            // The log is opened before any lookup, so the error paths below, which all go through
            // uiThread_EndRun, close it again.
            print_LogStart();

            // The schematic path is the install directory followed by QCSchematics\ and the model
            // name with "Schematic.xml" appended; a model named M1 loads
            // QCSchematics\M1Schematic.xml.
            string filepath = EvlerioSystemSettings._application_install_directory + "QCSchematics\\" + _device.GetDeviceModelName() + "Schematic.xml";
            // A new container is created with no parent and initialized with a new 16-bit unique
            // ID on every start, replacing the one from any earlier run.
            _qcSchematic = ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC) as SchematicContainer;
            _qcSchematic.LoadSchematicXML(filepath);
            _qcSchematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);

            // _maxChannel is the larger count: 8 inputs and 4 outputs give 8, and it bounds the
            // meter, noise and distortion lookups that follow.
            _maxChannel = (_numInChannel > _numOutChannel) ? _numInChannel : _numOutChannel;

            //
            // Get all the modules need in test
            //
            _inputModule = _qcSchematic.LocateModule("Input");
            _outputModule = _qcSchematic.LocateModule("Output");
            _hwModule = _qcSchematic.GetHardWareModule();
            _sineMute = _qcSchematic.LocateModule("MuteSine");             
            _distortionFMute = _qcSchematic.LocateModule("MuteDistortionF");
            _distortionAMute = _qcSchematic.LocateModule("MuteDistortionA");
            _sineGain = _qcSchematic.LocateModule("GainSine");
            _sineTone = _qcSchematic.LocateModule("SineTone");
           
            // These six modules are used directly by the tests, so the start stops if any of them
            // is missing.
            if (_inputModule == null || _outputModule == null || _hwModule == null ||
                _sineMute == null || _sineGain == null || _sineTone == null)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find I/O modules module to perform test. Abort!");
                uiThread_EndRun();
                return ;
            }

            // Delay1 is the module whose input delay performTest7 changes, so it is required as
            // well.
            _delayModule = _qcSchematic.LocateModule("Delay1");
            if (_delayModule == null)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find delay module module to perform test. Abort!");
                uiThread_EndRun();
                return;
            }

            //
            // Check all required in/out dsp meter status control here and get all the related modules
            //
            for (i = 0; i < _maxChannel; i++)
            {
                // One meter per channel, up to _maxChannel, is read from the input module with the
                // channel index as its channel argument. Tests 1, 4, 7, 8 and 10 read these
                // meters.
                _inMeters[i] = _inputModule.GetQCParameterDataObject(_device, (ushort)i, EvlerioObjectID._DSPCOMPONENT_PREMIXER_PARAMETER_METER, ref label);        
                if (_inMeters[i] == null)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Meter parameter to perform test. Abort!");
                    uiThread_EndRun();
                    return;                 
                }
            }

            // The noise test is assumed possible and is switched off by the first missing piece.
            // The loop condition then ends the scan at the next step.
            _needNoiseTest = true;

            for (i = 0; i < _maxChannel && _needNoiseTest; i++)
            {
                _noiseSpectrum[i] = _qcSchematic.LocateModule("NoiseS" + (i + 1)); ;
                
                if (_noiseSpectrum[i] == null)
                {
                    _needNoiseTest = false;               
                    continue;
                }

                // The per-module noise parameters are requested with 0xFF as the channel argument,
                // while the meters above pass the channel index.
                _noiseStatus[i] =  _noiseSpectrum[i].GetQCParameterDataObject(_device,
                                                                              0xFF,
                                                                              EvlerioObjectID._DSPCOMPONENT_WORSTPREMIXER_PARAMETER_DEVICECONTROL, 
                                                                              ref label);
                _noiseRound[i] = _noiseSpectrum[i].GetQCParameterDataObject(_device,
                                                                            0xFF,
                                                                            EvlerioObjectID._DSPCOMPONENT_WORSTPREMIXER_PARAMETER_REMAINROUND,
                                                                            ref label);
                
                if ((_noiseStatus[i] == null) || (_noiseRound[i] == null))
                {
                    // Unlike a missing meter, a missing noise parameter only skips the noise test,
                    // and the run continues.
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Noise Status to perform test. Skip Noise Test!");
                    _needNoiseTest = false;                 
                }
            }

            // The distortion test needs both mute modules and, for every channel up to
            // _maxChannel, both DistortionF_n and DistortionA_n with a 1-based n; channel index 0
            // looks for DistortionF_1.
            if ((_distortionFMute != null) && (_distortionAMute != null))
            {
                _needDistortionTest = true;
            }
            else
            {
                _needDistortionTest = false;               
            }


            for (i = 0; i < _maxChannel && _needDistortionTest; i++)
            {
                _distortionF[i] = _qcSchematic.LocateModule("DistortionF_" + (i + 1));                          
                _distortionA[i] = _qcSchematic.LocateModule("DistortionA_" + (i + 1));

                if ((_distortionF[i] == null) || (_distortionA[i] == null))
                {
                    _needDistortionTest = false;                   
                }
            }

            if (_needDistortionTest)
            {
                //
                // Remove the delay from ampliflayer chain and filter chain to avoid too long delay and configuration fail
                //
                _delayF = _qcSchematic.LocateModule("DelayF");            
                
                // Sent with X_COMMAND_WAIT. The value 0x01 is also what performTest3 and
                // performTest4 restore both delay switches to when they finish.
                if (_delayF != null)
                    _delayF.SendQCControlCommand(_device,
                                               0xFF,
                                               EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF,
                                               0x01,
                                               X_COMMAND_WAIT,
                                               ref label);


                
                _delayA = _qcSchematic.LocateModule("DelayA");   
                
                if (_delayA != null)
                     _delayA.SendQCControlCommand(_device,
                                                0xFF,
                                                EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF,
                                                0x01,
                                                X_COMMAND_WAIT,
                                                ref label);


              
                // Status parameters use the channel index as their channel argument. If either
                // filter's status is missing on any channel, the whole start is aborted, not just
                // the distortion test.
                for (i = 0; i < _maxChannel; i++)
                {
                    _distortionFStatus[i] = _distortionF[i].GetQCParameterDataObject(_device, 
                                                                         (ushort)i,
                                                                         EvlerioObjectID._DSPCOMPONENT_DISTORTIONFILTER_PARAMETER_REMAINROUND,
                                                                         ref label);
                    _distortionAStatus[i] = _distortionA[i].GetQCParameterDataObject(_device,
                                                                         (ushort)i,
                                                                         EvlerioObjectID._DSPCOMPONENT_DISTORTIONFILTER_PARAMETER_REMAINROUND,
                                                                         ref label);
                    if ((_distortionFStatus[i] == null) || (_distortionAStatus[i] == null))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Distortion Status to perform test. Abort!");
                        uiThread_EndRun();
                        return ;
                    }                   
                }
            }

            // The logic test runs only when both logic modules exist. Then all NUM_LOGIC_IN (4)
            // state parameters must resolve, or the start is aborted.
            _logicButton = _qcSchematic.LocateModule("LogicButton");
            _logicMeter = _qcSchematic.LocateModule("LogicMeter");            

            if ((_logicMeter != null) && (_logicButton != null))
            {
                _needLogicTest = true;

                for (i = 0; i < NUM_LOGIC_IN; i++)
                {
                    _inLogicState[i] = _logicMeter.GetQCParameterDataObject(_device,
                                                                          (ushort)i,
                                                                          EvlerioObjectID._DSPCOMPONENT_LOGICMETER_PARAMETER_STATE,
                                                                          ref label);
                    if (_inLogicState[i] == null)
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Logic Meter parameter to perform test. Abort!");
                        uiThread_EndRun();
                        return ;       
                    }
                }
            }
            else
            {
                _needLogicTest = false;
            }

            // When _needDanteTest is set, the operator names the tester device; the prompt is
            // prefilled from settings. A null or empty answer aborts the start.
            if (_needDanteTest)
            {
                String danteTest = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.CONFIGURATION_QC_DANTETEST), 
                                                                  "Dante Test Device",
                                                                  EvlerioSystemSettings._danteTester);

                if ( danteTest == null || danteTest == "")
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.CONFIGURATION_QC_DANTETEST));
                    uiThread_EndRun();
                    return ;
                }
               
                // A changed tester name is saved to the settings XML, so the next prompt offers
                // it. qcTestStart then passes it to the device from settings.
                if (danteTest != EvlerioSystemSettings._danteTester)
                {
                    EvlerioSystemSettings._danteTester = danteTest;
                    EvlerioSystemSettings.UpdateXML();
                }

                // All 32 meters of the "Network Input" module are required, whatever the device's
                // own channel counts are; performTest11 reads indexes 0 through 15.
                _danteInputModule = _qcSchematic.LocateModule("Network Input");

                if (_danteInputModule == null)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Dante Input module to perform test. Abort!");
                    uiThread_EndRun();
                    return ; 
                }

                for (i = 0; i < 32; i++)
                {
                    _danteInMeters[i] = _danteInputModule.GetQCParameterDataObject(_device,
                                                                     (ushort)i,
                                                                     EvlerioObjectID._DSPCOMPONENT_PREMIXER_PARAMETER_METER, ref label);
                    if (_danteInMeters[i] == null)
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox("Cannot find Dante Input Meter to perform test. Abort!");
                        uiThread_EndRun();
                        return ;                       
                    }
                }
            }

            // start new thread                                              
            if (_device != null)
            {
                // qcTestStart takes an object parameter, so this is a parameterized thread start
                // and Start() passes null. That thread only asks the device to load its QC setup;
                // the tests themselves begin later from uiThread_EnableDeviceHandler.
                bgThread = new Thread(qcTestStart);
               
                if (bgThread != null)
                {
                    // The please-wait text stays visible until uiThread_EnableDeviceHandler or
                    // uiThread_EndRun hides it.
                    if (_pleaseWait != null)
                        _pleaseWait.Visibility = System.Windows.Visibility.Visible;

                    bgThread.Start();
                }
            }

        }

        private void stopHandler(Object sender, RoutedEventArgs e)
        {
                     
            if (_device != null)
            {
                // Stop only raises _abortTest. Tests see it in their channel-loop conditions and
                // early returns, but a Thread.Sleep or message box that is already in progress
                // still runs to its end.
                _abortTest = true;
                          
            }

       }

        /// <summary>
        /// Detaches every device event subscription and hides the window. _device becomes null, so
        /// LoadDeviceDetail must run again before the next start.
        /// </summary>
        private void doneHandler(Object sender, RoutedEventArgs e)
        {
            
            if (_device != null)
            {
                _device.DevicePropertyChanged -= new PropertyChangedEventHandler(devicePropertyChangedHandler);
                _device.DeviceStatusUpdate -= new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
                _device.NetworkModified -= new NetworkDeviceModifiedEventHandler(netThread_DeviceNetworkModifiedHandler);
                _device.UploadProgress -= new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
                _device.DeviceReady -= new StatusChangedEventHandler(netThread_DeviceReady);
                _device = null;
            }
            this.Hide();
        }

        /// <summary>
        /// Every close becomes a hide unless ExitDialog has set _exit, which keeps this instance
        /// and its looked-up controls usable for the next device.
        /// </summary>
        private void diagnostic_ClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set Visibility to Hidden to prevent from disposed
            Hide();
            if ((e != null) && !_exit)
                e.Cancel = true;
        }

        /// <summary>
        /// Runs on the thread that raises the device event. It stores the new online state and then
        /// blocks until RefreshObject has run on the UI thread, because Dispatcher.Invoke is
        /// synchronous.
        /// </summary>
        private void netThread_DeviceStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // Process the event and update the UI parts (status)
            //
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceDiagnostic->NetThread_DeviceStatusUpdateHandler: Event argument is null. not processed");
                return;
            }

            _online = e._online;

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_SetDeviceOnlineStatusHandler));
        }



        private void netThread_DeviceNetworkModifiedHandler(Object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // The static lock is held during the synchronous Invoke, so a second network-modified
            // event from any thread waits until the first redraw has finished.
            lock (_updateLock)
            {
                this.Dispatcher.Invoke(new UpdateUIDeviceModified(uiThread_DeviceNetworkModifiedHandler));
            }
        }

        /// <summary>
        /// Ready notifications drive the two-step parts of a run. When online, it waits
        /// DEVICE_SCHEMATIC_WAIT_INTERVAL (1000 ms) on the event thread and then runs
        /// uiThread_EnableDeviceHandler, which starts or finishes a run depending on the flags.
        /// When offline, it shows the please-wait text.
        /// </summary>
        private void netThread_DeviceReady(Object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceDiagnostic->netThread_DeviceReady: Event argument is null. not processed");
                return;
            }

            if (e._online)
            {
                Thread.Sleep(DEVICE_SCHEMATIC_WAIT_INTERVAL);
                this.Dispatcher.Invoke(new UpdateUIObject(uiThread_EnableDeviceHandler));
            }
            else
            {
                this.Dispatcher.Invoke(new UpdateUIObject(uiThread_DisableDeviceHandler));
            }

        }
        private void netThread_DeviceUploadProgressHandler(Object sender, EvlerioDeviceUploadProgressEventArgs e)
        {

            // The percentage, command name and done flag are copied out of the event argument and
            // passed to the UI handler through Invoke.
            this.Dispatcher.Invoke(new UploadProgressHandler(uiThread_DeviceUploadProgressHandler), e._percentage, e._commandName, e._done);

        }
        /// <summary>
        /// Both of these marshalled handlers only redraw; the event data has already been stored or
        /// is read fresh from the device.
        /// </summary>
        private void uiThread_SetDeviceOnlineStatusHandler()
        {
            RefreshObject();
        }

        private void uiThread_DeviceNetworkModifiedHandler()
        {
            RefreshObject();
        }
        /// <summary>
        /// Runs while the device is not ready, including while it reloads its default setup at the
        /// end of a run, and shows the please-wait text.
        /// </summary>
        private void uiThread_DisableDeviceHandler()
        {
            if (_pleaseWait != null)
                _pleaseWait.Visibility = System.Windows.Visibility.Visible;
            RefreshObject();
        }

        /// <summary>
        /// Continues a run once the device reports it is ready. With _startingTest set, it clears
        /// the rows and launches xThread_qcPerformTest. With _finishingTest set, it reports the
        /// outcome, closes the log and restores the buttons. With neither flag set, it only
        /// redraws.
        /// </summary>
        private void uiThread_EnableDeviceHandler()
        {
            int i;
            Thread bgThread = null;

            if (_pleaseWait != null)
                _pleaseWait.Visibility = System.Windows.Visibility.Hidden;

            RefreshObject();


            if (_startingTest)
            {
                // _startingTest is cleared before the test thread is created, so a later ready
                // notification takes the other branch instead of starting a second test thread.
                _startingTest = false;
                for (i = 0; i < MAX_TEST; i++)
                {
                    // Every row shows "..." until its test marks itself in progress.
                    _testResult[i].Content = "...";
                    _testOk[i].Visibility = System.Windows.Visibility.Hidden;
                    _testError[i].Visibility = System.Windows.Visibility.Hidden;
                    _testWorking[i].Visibility = System.Windows.Visibility.Hidden;
                }
                if (_stop != null)
                    _stop.IsEnabled = true;
                // Any _abortTest left over from an earlier stopped run is cleared here, just
                // before the new test thread starts.
                _abortTest = false;
                bgThread = new Thread(xThread_qcPerformTest);
                if (bgThread != null)
                {
                    bgThread.Start();
                }
            }
            else
            {
                if (_finishingTest)
                {
                    // The outcome is reported once: the flag is cleared first, abort takes
                    // precedence over pass or fail, and only a passing run offers to print the
                    // label.
                    _finishingTest = false;                  
                    if (_abortTest)
                    {       
                        EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_ABORT));                      
                    }
                    else
                    {
                        if (_overallTestOk)
                        {
                            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_SUCCESS)))
                            {
                                print_PrintLabel();
                            }
                        }
                        else
                        {
                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_FAIL));                            
                        }
                    }
                    // Closing the log here ends the file session that print_LogStart opened in
                    // startHandler.
                    print_LogEnd();

                    if (_start != null)
                        _start.IsEnabled = true;               
                    if (_stop != null)
                        _stop.IsEnabled = false;                
                    if (_done != null)
                        _done.IsEnabled = true;

                    RefreshObject();
                }
            }
        }

        /// <summary>
        /// Runs the test sequence on its own thread. When the input and output counts differ, the
        /// shared count is the smaller one and two passes are made. For 8 inputs and 4 outputs,
        /// pass 0 pairs inputs 1-4 with outputs 1-4 and pass 1 pairs inputs 5-8 with outputs 1-4;
        /// with 4 inputs and 8 outputs the output window moves instead. Results build up in
        /// _testResultOk across both passes and are logged only on the last pass.
        /// </summary>
        private void xThread_qcPerformTest()
        {
            String result = null;
            // Both windows start at channel index 0 for the first pass.
            _testInStart = 0;
            _testOutStart = 0;
            // This nested conditional gives the smaller of the two counts: 8 and 4 give 4, and
            // equal counts give that count.
            _testNumberOfChannel = ((_numInChannel == _numOutChannel) ? _numInChannel : ((_numInChannel < _numOutChannel) ? _numInChannel : _numOutChannel));
            // One pass when the counts are equal, otherwise two; the second pass covers channel
            // indexes from _testNumberOfChannel upward on the larger side.
            int loopCount = ((_numInChannel == _numOutChannel) ? 1 : 2);

            // These are set from this thread before any test runs, and RefreshObject reads them on
            // the UI thread.
            _overallTestOk = true;
            _inProgress = true;
            bool finalDisplay;
            
            // All 11 x 32 result slots start as passed; tests only write failures.
            for (int i = 0; i < MAX_TEST; i++)
            {
                for (int j = 0; j < 32; j ++)
                {
                    _testResultOk[i,j] = true;
                }
            }

            for (int i = 0; i < loopCount; i++)
            {

                // Each pass starts with an info box that names the 1-based output and input
                // ranges. The first pass also lists the logic, AES/EBU and _needDanteTest extras
                // when they apply.
                result = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START),
                                      _testOutStart + 1,
                                      _testOutStart + _testNumberOfChannel,
                                      _testInStart + 1,
                                      _testInStart + _testNumberOfChannel);

                if (i == 0 && _needLogicTest)
                {
                    result += EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_LOGIC);
                }

                if (i == 0 && _needAESEBUTest)
                {
                    result += EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_AESEBU);
                }

                if (i == 0 && _needDanteTest)
                {
                    result += EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_DANTE);
                }

                EvlerioWindowsUtility.ShowInfoMessageBox(result);

                // True only on the last pass, so each test is logged once with its combined result
                // from every pass.
                finalDisplay = (i == loopCount - 1);

                // Tests 5 and 6, and test 4 below, run on pass 0 and run again on pass 1 only when
                // inputs outnumber outputs, which is the case where the second pass moves the
                // input window. Test 6 also needs both the distortion and the logic modules.
                if (i == 0 || _numInChannel > _numOutChannel)
                {
                    performTest5();
                    if (finalDisplay)
                        logTestResult();

                    if (_needDistortionTest && _needLogicTest)
                    {
                        performTest6();
                        if (finalDisplay)
                            logTestResult();
                    }
                }

                // Tests 1, 2 (when the noise modules exist) and 3 (when the distortion modules
                // exist) run on every pass with that pass's windows.
                performTest1();
                if (finalDisplay)
                    logTestResult();

                if (_needNoiseTest)
                {
                    performTest2();
                    if (finalDisplay)
                        logTestResult();
                }

                if (_needDistortionTest)
                {
                    performTest3();
                    if (finalDisplay)
                        logTestResult();
                }


                if (i == 0 || _numInChannel > _numOutChannel)
                {
                    performTest4();
                    if (finalDisplay)
                        logTestResult();
                }


                // Tests 7 to 10 use fixed channels instead of the pass window, so they run on the
                // first pass only; tests 9 and 10 also need their feature flags.
                if (i == 0)
                {
                    performTest7();
                    if (finalDisplay)
                        logTestResult();

                    performTest8();
                    if (finalDisplay)
                        logTestResult();

                    if (_needLogicTest)
                    {
                        performTest9();
                        if (finalDisplay)
                            logTestResult();
                    }

                    if (_needAESEBUTest)
                    {
                        performTest10();
                        if (finalDisplay)
                            logTestResult();
                    }
                }

                if (i == 0 && _needDanteTest)
                {
                    performTest11();
                    if (finalDisplay)
                        logTestResult();
                }

                // Moves the window for the second pass: the side with more channels moves to index
                // _testNumberOfChannel, and the other side stays at 0.
                if (loopCount > 1)
                {
                    if (_numInChannel > _numOutChannel)
                        _testInStart = _testNumberOfChannel;
                    else
                        _testOutStart = _testNumberOfChannel;
                }

            }

            // In the summary box, an abort takes precedence over the pass/fail result; each row
            // was already updated by its own test.
            if (_abortTest)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_TEST_ABORT));
            }
            else
            {
                if (_overallTestOk)
                {
                    EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_TEST_SUCCESS));              
                }
                else
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_TEST_FAIL));                 
                }
            }

            // _finishingTest tells the next ready notification to report the outcome. Please-wait
            // is shown while the device reloads its default setup.
            _inProgress = false;
            _finishingTest = true;

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_DisableDeviceHandler));

            // Restores the device's default setup under its own name. If this fails,
            // _finishingTest is cleared so a later ready event does not report the run, and this
            // thread restores the UI and ends the run itself. On success, the finishing branch of
            // uiThread_EnableDeviceHandler does that work once the device is ready.
            if (!_device.SynchronizedDeviceDefaultSchematicInitialize(_device.GetDeviceName(), ref result))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(result);
                _overallTestOk = false;
                _finishingTest = false;
                this.Dispatcher.Invoke(new UpdateUIObject(uiThread_EnableDeviceHandler));
                this.Dispatcher.Invoke(new UpdateUIObject(uiThread_EndRun));
            }
        }

        /// <summary>
        /// Common end of a run or of a failed start: it hides please-wait, closes the log, enables
        /// Start and Done, disables Stop and redraws.
        /// </summary>
        private void uiThread_EndRun()
        {
            if (_pleaseWait != null)
                _pleaseWait.Visibility = System.Windows.Visibility.Hidden;
            print_LogEnd();
            if (_start != null)
                _start.IsEnabled = true;
            if (_stop != null)
                _stop.IsEnabled = false;
            if (_done != null)
                _done.IsEnabled = true;
            RefreshObject();
        }
        /// <summary>
        /// The progress bar and its label are shown with the latest percentage and command name
        /// while the upload is not done, and hidden once it reports done.
        /// </summary>
        private void uiThread_DeviceUploadProgressHandler(int percent, string command, bool done)
        {
            if ((_deviceUploadProgress != null) && (_deviceUploadProgressLabel != null))
            {
                if (!done)
                {
                    _deviceUploadProgress.Visibility = System.Windows.Visibility.Visible;
                    _deviceUploadProgressLabel.Visibility = System.Windows.Visibility.Visible;
                    _deviceUploadProgress.Value = percent;
                    _deviceUploadProgressLabel.Content = command;
                }
                else
                {
                    _deviceUploadProgress.Visibility = System.Windows.Visibility.Hidden;
                    _deviceUploadProgressLabel.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Marks the row for the current _testID as running and hides its result icons. It runs on
        /// the UI thread through Dispatcher.Invoke from the test thread.
        /// </summary>
        private void uiThread_UpdateTestStart()
        {
            _testWorking[_testID].Visibility = System.Windows.Visibility.Visible;
            _testResult[_testID].Content = "In Progress ...";
            _testError[_testID].Visibility = System.Windows.Visibility.Hidden;
            _testOk[_testID].Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Reduces the 32 slots of the current test to one pass/fail, stopping at the first
        /// failure, then sets the row's icons and text. When the run is aborted, the error icon is
        /// shown with "Test Aborted". A failure lists 1-based slot numbers, so failed indexes 2 and
        /// 5 give "Channels :  3, 6, Error".
        /// </summary>
        private void uiThread_UpdateTestResult()
        {                     
            bool testResult = true;

            for (int i = 0; i < 32 && testResult != false; i ++)
            {
                if (!_testResultOk[_testID, i])
                {
                    testResult = false;
                }
            }
 
            _testWorking[_testID].Visibility = System.Windows.Visibility.Hidden;
            _testOk[_testID].Visibility = (!_abortTest && testResult != false) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            _testError[_testID].Visibility = (!_abortTest && testResult != false) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;

            if (_abortTest)
            {
                _testResult[_testID].Content = "Test Aborted";
                return;
            }

            if (testResult)
            {
                _testResult[_testID].Content = "Test Successful";                
            }
            else
            {
                String finalErrorNumber = "Channels : ";
                
                for (int j = 0; j < 32 ; j++)
                {
                    if (!_testResultOk[_testID, j])
                    {
                        finalErrorNumber += String.Format(" {0},", j + 1);                        
                    }
                }

                finalErrorNumber += " Error";
                _testResult[_testID].Content = finalErrorNumber;
            }                  
        }

        /// <summary>
        /// Builds the same result text as uiThread_UpdateTestResult for the current _testID and
        /// writes it to the log under that test's name. It reads the shared result array directly
        /// and runs on the test thread without Invoke.
        /// </summary>
        private void logTestResult()
        {
            bool testResult = true;

            for (int i = 0; i < 32 && testResult != false; i++)
            {
                if (!_testResultOk[_testID, i])
                {
                    testResult = false;
                }
            }

            String result;

            if (_abortTest)
            {
                result = "Test Aborted";
            }
            else
            {
                if (testResult)
                {
                    result = "Test Successful";
                }
                else
                {
                    result = "Channels : ";

                    for (int j = 0; j < 32; j++)
                    {
                        if (!_testResultOk[_testID, j])
                        {
                            result += String.Format(" {0},", j + 1);
                        }
                    }

                    result += " Error";                    
                }
            }

            print_Log(_testName[_testID], result);
        }

        /// <summary>
        /// Background start step. It marks the run as starting and asks the device to load its QC
        /// setup, passing whether _needDanteTest is set and the tester name from settings. On
        /// failure it clears _startingTest and ends the run on the UI thread. On success it simply
        /// returns; the run continues when a ready notification reaches
        /// uiThread_EnableDeviceHandler.
        /// </summary>
        private void qcTestStart(Object data)
        {
            String label = null;

            _startingTest = true; ;

            // Clearing _testNotStarted here lets RefreshObject show the overall status icons from
            // this run on.
            _testNotStarted = false;


            if (!_device.SynchronizedDeviceQCTestInitialize(_device.GetDeviceName(), _needDanteTest, EvlerioSystemSettings._danteTester, ref label))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(label);
                _startingTest = false;
                this.Dispatcher.Invoke(new UpdateUIObject(uiThread_EndRun));
            }
        }

        /// <summary>
        /// Fails a check when the raw meter value lies outside targetValue ± torence; values at
        /// either end still pass. The failed slot is the larger of the two channel indexes, so
        /// input 5 paired with output 1 records slot 5. Each failure is logged and clears the
        /// overall result, and a row redraw is requested only on a slot's first failure.
        /// </summary>
        private void verifyMeter(EvlerioDSPDataValue meter, int inChannel, int outChannel, int targetValue, int torence)
        {
            int input = meter.QCGetRawDataValue();

            if ((input > targetValue + torence) || (input < targetValue - torence))
            {
                int dataChannel = (inChannel > outChannel) ? inChannel : outChannel;

                String message = String.Format("Channels In {0} Out {1} value {2} (Target {3})",
                                                inChannel, outChannel, input, targetValue);
                print_Log(_testName[_testID], message);

                // The redraw is requested only while the slot is still marked as passed. Later
                // failures on the same slot are logged but do not redraw again.
                if (_testResultOk[_testID, dataChannel])
                    this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
                _testResultOk[_testID, dataChannel] = false;
                _overallTestOk = false;
            }
        }

        /// <summary>
        /// Lower-bound variant: it fails only when the value is below minTarget and records the
        /// failure under inChannel as the slot.
        /// </summary>
        private void verifySignal(EvlerioDSPDataValue meter, int inChannel, int minTarget)
        {
            int input = meter.QCGetRawDataValue();

            if (input < minTarget)
            {

                String message = String.Format("Channels {0} value {1} (Min Target {2}))",
                                                inChannel, input, minTarget);
                print_Log(_testName[_testID], message);

                if (_testResultOk[_testID, inChannel])
                    this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
                _testResultOk[_testID, inChannel] = false;
                _overallTestOk = false;
            }
        }

        /// <summary>
        /// Exact-match variant for status parameters: any value other than targetStatus fails. The
        /// slot is chosen and recorded as in verifyMeter.
        /// </summary>
        private void verifyStatus(EvlerioDSPDataValue status, int inChannel, int outChannel, int targetStatus)
        {
            int input = status.QCGetRawDataValue();

            if (input != targetStatus)
            {
                int dataChannel = (inChannel > outChannel) ? inChannel : outChannel;

                String message = String.Format("Channels In {0} Out {1} state {2} (Target {3})",
                                                inChannel, outChannel, input, targetStatus);
                print_Log(_testName[_testID], message);

                if (_testResultOk[_testID, dataChannel])
                    this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
                _testResultOk[_testID, dataChannel] = false;
                _overallTestOk = false;
            }
        }

        /// <summary>
        /// Records a result that the caller has already computed. True does nothing; false logs
        /// "Failed" and marks the slot as verifyMeter does.
        /// </summary>
        private void printStatus(bool status, int inChannel, int outChannel)
        {
            if (!status)
            {
                int dataChannel = (inChannel > outChannel) ? inChannel : outChannel;

                String message = String.Format("Channels In {0} Out {1} Failed",
                                                inChannel, outChannel);

                 print_Log(_testName[_testID], message);
               
                if (_testResultOk[_testID, dataChannel])
                    this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
                _testResultOk[_testID, dataChannel] = false;               
                _overallTestOk = false;
            }
           
        }

        /// <summary>
        /// Test row 0, input levels across the pass window. With the tone generator on, the input
        /// meters must read 0; with the sine muted, -80000; with the sine gain at -10000, -10000.
        /// Each level is checked within TORENCE after a METER_FEEDBACK_WAIT_INTERVAL (5000 ms)
        /// wait. The distortion mutes are set before and after, and the sine is left muted at gain
        /// 0.
        /// </summary>
        private void performTest1()
        {
            short channel;
            String label = null;

            // _testID is set before the abort check so that logTestResult still names this row
            // when the test is skipped.
            _testID = 0;

            if (_device == null || _abortTest)
                return;

            // clear up all the result first
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            // Setup order: the sine is unmuted (0x00) with gain 0 and tone 0, and then a single
            // wait comes before all meters are read.
            _sineMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            _sineGain.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            _sineTone.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 0x00,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);


            // One wait covers every channel, so all meters are read after the same settling time.
            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            // check all the input channels if any channel is not in range
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                // Each input in the window is paired with the output at the same offset from
                // _testOutStart. In the second pass of an 8-input, 4-output device, input index 5
                // pairs with output 1, so the failure slot is 5.
                verifyMeter(_inMeters[channel], channel, _testOutStart + (channel - _testInStart), 0, TORENCE);
            }


            // mute sine generator and wait ...
            _sineMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);


            // sleep for a few second...
            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL); 


            // Second level: with the sine muted, -80000 ± 900 passes, that is -80900 through
            // -79100.
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                verifyMeter(_inMeters[channel], channel, _testOutStart + (channel -_testInStart), -80000, TORENCE);
            }

            // The sine is unmuted again and its gain lowered to -10000 for the third level.
            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -10000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            // check all the inputs channel
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                verifyMeter(_inMeters[channel], channel, _testOutStart + (channel - _testInStart), -10000, TORENCE);
            }

            // The row is updated once all three levels have been checked; a failure at any level
            // stays marked.
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));            

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            // Leaves the sine muted at gain 0. Later tests set the sine state they need
            // themselves.
            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

       
        /// <summary>
        /// Test row 1, noise, run on the NoiseS modules in two rounds per input channel. The first
        /// round uses transition speed 5000, limit 200000, step 30 and target -95000; the second
        /// uses speed 200000, limit 20000000, step 10 and target -110000. A channel passes a round
        /// when its status is still 0 once polling stops, and each round's outcome goes through
        /// printStatus, so failing either round marks the channel.
        /// </summary>
        private void performTest2()
        {
            short channel;
            String label = null;
            bool[] result = new bool[32];
            bool[] finish = new bool[32];
            int[] targetDB = new int[32];
            int[] noiseControlSteps = new int[32];

            _testID = 1;

            if (_device == null || _abortTest)
                return;

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            // The sine and both distortion paths are muted before the rounds begin.
            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);


            int speed;
            int round;
            int step;
            // Round 0 and round 1 differ only in the four values set in this branch. Each round
            // sets its own target level, so targets are set again at the start of each round.
            for (int i = 0; i < 2; i++)
            {            
                if (i == 0)
                {          
                    speed = 5000;
                    round = 200000;
                    step = 30;

                    for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
                    {
                        targetDB[channel] = -95000;
                    }
                }
                else
                {
                    speed = 200000;
                    round = 20000000;
                    step = 10;

                    for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
                    {
                        targetDB[channel] = -110000;
                    }
                }

                // Start the transition for the input
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
                {
                    result[channel] = false;
                    noiseControlSteps[channel] = 0;

                    // Speed, limit and target level are sent to every channel first; no channel is
                    // started until the startup loop after the next wait.
                    _noiseSpectrum[channel].SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_WORST_PARAMETER_TRANSITIONSPEED, speed,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

                    _noiseSpectrum[channel].SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_WORST_PARAMETER_LIMIT, round,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

                    _noiseSpectrum[channel].SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_WORST_PARAMETER_PREMIXER_TARGETLEVEL, targetDB[channel],
                                 X_COMMAND_SHORTWAIT,
                                 ref label);
                }

                Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);   // use to sync up more closely 

                // Startup 0x01 goes to every channel in a separate loop, after all of them have
                // been configured.
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
                {
                    _noiseSpectrum[channel].SendQCControlCommand(_device,
                                        0xFF, EvlerioObjectID._QC_WORST_PARAMETER_STARTUP, 0x01,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);
                }

                Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);  // use to sync up more closely 

                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
                {
                    // Polling stops when the remaining-round counter reaches the step value, the
                    // status becomes nonzero or the run is aborted. The value of status at that
                    // point decides the outcome.
                    while ((_noiseRound[channel].QCGetRawDataValue() < step) &&
                           (_noiseStatus[channel].QCGetRawDataValue() == 0) && !_abortTest)
                    {
                        Thread.Sleep(NOISE_RESULT_CHECK_INTERVAL);
                    }

                    // The status is read once more after polling: 0 counts as finished, and any
                    // other value is passed as a failure to printStatus below.
                    finish[channel] = (_noiseStatus[channel].QCGetRawDataValue() == 0);

                    if (!finish[channel])
                    {
                        targetDB[channel] += 1000;
                    }
                    else
                    {
                        targetDB[channel] -= 1000;
                    }
                }
           
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel; channel++)
                {
                    printStatus(finish[channel], channel, _testOutStart + (channel - _testInStart));
                }
            }

            // One row update covers both rounds; failures from either round stay in _testResultOk.
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));            

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            _sineMute.SendQCControlCommand(_device,
                                 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                 X_COMMAND_SHORTWAIT,
                                 ref label);

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 2, distortion, in two halves. The F path runs with F unmuted, A muted, DelayA
        /// switched to 0x01 and DelayF to 0x00; the A path runs with A unmuted and F muted. In each
        /// half every output channel is configured, started, triggered, and read after a 60-second
        /// wait, and each status must equal 0. At the end both paths are muted and both delay
        /// switches return to 0x01.
        /// </summary>
        private void performTest3()
        {
            short channel;
            String label = null;

            _testID = 2;

            if ((_device == null) || _abortTest)
                return;
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            /* Set F filter */
            _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayA != null)
                _delayA.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayF != null)
                _delayF.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            for (channel = (short)_testOutStart; channel < _testOutStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                // F path per output channel: speed 0x64 and then startup 0x01. Triggering happens
                // in a separate loop after the wait.
                _distortionF[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_SPEED,
                                        0x64,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);


                _distortionF[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_STARTUP,
                                        0x01,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);
            }

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
            // Inspection is triggered on every channel after one shared wait, so the 60-second
            // wait below covers all of them.
            for (channel = (short)_testOutStart; channel < _testOutStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                _distortionF[channel].SendQCControlCommand(_device,
                                    (ushort)channel,
                                    EvlerioObjectID._QC_DISTORTION_TRIGGERINSPECTION,
                                    0x01,
                                    X_COMMAND_SHORTWAIT,
                                    ref label);
            }


            Thread.Sleep(DISTORTION_COMMAND_WAIT_INTERVAL);  // wait until the result coming out
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                // Status check arguments: with both windows at 0, channel 3 passes inChannel -3
                // and outChannel 3, so the recorded slot is 3.
                verifyStatus(_distortionFStatus[channel], _testInStart - (channel - _testOutStart), channel, 0x00);               
            }

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            // Switches to the A path: F is muted and A unmuted, while the delay switches keep
            // their F-path state.
            _distortionFMute.SendQCControlCommand(_device,
                            0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                            X_COMMAND_SHORTWAIT,
                            ref label);

            _distortionAMute.SendQCControlCommand(_device,
                            0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                            X_COMMAND_SHORTWAIT,
                            ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            for (channel = (short)_testOutStart; channel < _testOutStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                // A path per output channel: envelope -80000, maximum level 18000, speed 1000 and
                // then startup 0x05.
                _distortionA[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_ENVELOPE,
                                        -80000,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);

                _distortionA[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_MAXLEVEL,
                                        18000,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);

                _distortionA[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_SPEED,
                                        1000,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);

                _distortionA[channel].SendQCControlCommand(_device,
                                        (ushort)channel,
                                        EvlerioObjectID._QC_DISTORTION_STARTUP,
                                        0x05,
                                        X_COMMAND_SHORTWAIT,
                                        ref label);
            }

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
            // As in the F half, inspection is triggered in its own loop after one shared wait.
            for (channel = (short)_testOutStart; channel < _testOutStart + _testNumberOfChannel && channel < _maxChannel&& !_abortTest; channel++)
            {
                _distortionA[channel].SendQCControlCommand(_device,
                                    (ushort)channel,
                                    EvlerioObjectID._QC_DISTORTION_TRIGGERINSPECTION,
                                    0x01,
                                    X_COMMAND_SHORTWAIT,
                                    ref label);
            }


            Thread.Sleep(DISTORTION_COMMAND_WAIT_INTERVAL);  // wait until the result coming out
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                verifyStatus(_distortionAStatus[channel], _testInStart - (channel - _testOutStart), channel, 0x00);
            }

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            // Restore: both paths muted, both delay switches back to 0x01 (the state startHandler
            // set up), and the sine muted.
            _distortionFMute.SendQCControlCommand(_device,
                            0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                            X_COMMAND_SHORTWAIT,
                            ref label);

            _distortionAMute.SendQCControlCommand(_device,
                            0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                            X_COMMAND_SHORTWAIT,
                            ref label);

            if (_delayA != null)
                _delayA.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayF != null)
            _delayF.SendQCControlCommand(_device,
                            0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                            X_COMMAND_SHORTWAIT,
                            ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 3, mic/line. The sine plays at gain -60000 while each input in the window is
        /// switched with _QC_HARDWARE_SWITCH_MIC_LINE set to 0x01, and each switch waits
        /// (X_COMMAND_WAIT). After 10 seconds the input meters must read -20000 within MIC_TORENCE,
        /// that is -24000 through -16000. Afterwards the inputs go back to 0x00 and the sine, mutes
        /// and delays are restored.
        /// </summary>
        private void performTest4()
        {
            short channel;
            String label = null;

            _testID = 3;

            if (_device == null || _abortTest)
                return;

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            // During this test DelayA is switched to 0x00 and DelayF to 0x01; both go back to 0x01
            // at the end.
            if (_delayA != null)
                _delayA.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayF != null)
                _delayF.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -60000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            // Every input in the window is switched one at a time, each call waiting, before the
            // single long wait below.
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                _hwModule.SendQCControlCommand(_device,
                                (ushort)channel,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_MIC_LINE,
                                0x01,
                                X_COMMAND_WAIT,
                                ref label);
            }

            // The wait is MIC_COMMAND_WAIT_INTERVAL (10000 ms) instead of the 5000 ms meter wait
            // used elsewhere.
            Thread.Sleep(MIC_COMMAND_WAIT_INTERVAL);

            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                // Same pairing and slot rule as performTest1, with the wider MIC_TORENCE.
                verifyMeter(_inMeters[channel], channel, _testOutStart + (channel - _testInStart), -20000, MIC_TORENCE);
            }

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            //
            // Reset state to normal
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayA != null)
                _delayA.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            if (_delayF != null)
                _delayF.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_DELAY_EQUALIZE_SWITCHONOFF, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            // Each input switched above is set back to 0x00 with its own waiting call.
            for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel && channel < _maxChannel && !_abortTest; channel++)
            {
                _hwModule.SendQCControlCommand(_device,
                                (ushort)channel,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_MIC_LINE,
                                0x00,
                                X_COMMAND_WAIT,
                                ref label);
            }

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 4, judged by the operator. With the sine playing, three OK/Cancel prompts built
        /// from localized literals are shown: first at gain 15000 (the value of
        /// DELAY_COMMAND_WAIT_INTERVAL) with tone 20000, then at gain -20000, then with tone 0 and
        /// gain -80000. The prompts name the 1-based input range of the pass.
        /// </summary>
        private void performTest5()
        {
            short channel;
            String label = null;
            String text;

            _testID = 4;

            if (_device == null || _abortTest)
                return;

            // first, clear the result
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, DELAY_COMMAND_WAIT_INTERVAL,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 20000,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON5_ON),
                                    _testInStart + 1, _testInStart + _testNumberOfChannel);
            // Cancel fails every input slot in the pass window and clears the overall result. A
            // second or third cancel marks the same slots again, which leaves the outcome the
            // same.
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel ; channel ++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -20000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON5_HALF), _testInStart + 1 ,  _testInStart + _testNumberOfChannel);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))          
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel; channel++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            // The tone goes to 0 and the gain to -80000 before the last prompt.
            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -80000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON5_OFF), _testInStart + 1, _testInStart + _testNumberOfChannel);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel; channel++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));


            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 5, the same three-step operator check as performTest5, but the prompts name
        /// outputs 1 through _numOutChannel. A cancel still fails the input-window slots. It runs
        /// only when both the distortion and the logic modules were found.
        /// </summary>
        private void performTest6()
        {
            short channel;
            String label = null;
            String text;

            _testID = 5;

            if (_device == null || _abortTest)
                return;

            // first, clear the result
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, DELAY_COMMAND_WAIT_INTERVAL,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 20000,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            // The output range in the prompt is always 1 through _numOutChannel, whatever the pass
            // window is.
            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON6_ON), 1, _numOutChannel);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel; channel++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -20000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON6_HALF), 1, _numOutChannel);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel; channel++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -80000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            text = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_START_CON6_OFF), 1, _numOutChannel);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(text))
            {
                _overallTestOk = false;
                for (channel = (short)_testInStart; channel < _testInStart + _testNumberOfChannel; channel++)
                {
                    _testResultOk[_testID, channel] = false;
                }
            }
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));


            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineTone.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_TONE_TONEGENERATE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 6, delay path. With input delay 1000000 on the Delay1 module, the sine is set
        /// first to gain 10000 and then to gain 0. After each DELAY_COMMAND_WAIT_INTERVAL (15000
        /// ms) wait, input meter 0 must read that gain within TORENCE, so 9100 through 10900 for
        /// the first check. Only channel 0 is checked.
        /// </summary>
        private void performTest7()
        {
            String label = null;

            _testID = 6;

            if (_device == null || _abortTest)
                return;

            // first, clear the result
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            //
            // Mute distortion
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01, X_COMMAND_SHORTWAIT, ref label);

            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01, X_COMMAND_SHORTWAIT, ref label);

            _sineMute.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00, X_COMMAND_SHORTWAIT, ref label);
            // The delay is applied before the gain change, so the first read comes after both have
            // been set and 15 seconds have passed.
            _delayModule.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_DELAY_INPUTDELAY, 1000000, X_COMMAND_SHORTWAIT, ref label);
            _sineGain.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_GAIN_GAIN, 10000, X_COMMAND_SHORTWAIT, ref label);
            Thread.Sleep(DELAY_COMMAND_WAIT_INTERVAL);

            // Check delay module output if signal is passed thought
            verifyMeter(_inMeters[0], 0, 0, 10000, TORENCE);

            // Second level: gain 0 must give 0 ± 900 on input meter 0.
            _sineGain.SendQCControlCommand(_device, 0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0, X_COMMAND_SHORTWAIT, ref label);
            Thread.Sleep(DELAY_COMMAND_WAIT_INTERVAL);

            // Check delay module output if signal is passed through
            verifyMeter(_inMeters[0], 0, 0, 0, TORENCE);       

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            //
            // Reset state to normal
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                               0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                               X_COMMAND_SHORTWAIT,
                               ref label);

            // The input delay is reset to 0 so that later tests run without it.
            _delayModule.SendQCControlCommand(_device,
                               0xFF, EvlerioObjectID._QC_DELAY_INPUTDELAY, 0x00,
                               X_COMMAND_SHORTWAIT,
                               ref label);
   

            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 7, device mute. With the sine playing, StartDeviceSetMuteStatus(0x01) mutes the
        /// whole device, and after 5000 ms input meter 0 must read -80000 within TORENCE. The
        /// device is unmuted with 0x00 at the end.
        /// </summary>
        private void performTest8()
        {
            String label = null;

            _testID = 7;

            if (_device == null || _abortTest)
                return;

            // first, clear the result
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            //
            // Mute distortion
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,       
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
           
            _device.StartDeviceSetMuteStatus(0x01, ref label);

            Thread.Sleep(5000);

            // Only channel 0 is checked, and any failure is recorded in slot 0.
            verifyMeter(_inMeters[0], 0, 0, -80000, TORENCE);

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
            
            //
            // Reset state to normal
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _device.StartDeviceSetMuteStatus(0x00, ref label);


            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 8, logic inputs and outputs. Pushbuttons 0 and 1 are set to 1, and logic inputs
        /// 0 to 3 must then read 1, 1, 0, 0; with both buttons set to 0 they must read 0, 0, 1, 1.
        /// Each logic input is its own slot, and the buttons are left at 0.
        /// </summary>
        private void performTest9()
        {
            String label = null;

            _testID = 8;

            if (_device == null || _abortTest)
                return;

            // first, clear the result
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestStart));

            // The pushbutton index is passed as the channel argument (0x00 and 0x01), and both
            // calls wait (X_COMMAND_WAIT) before the status wait.
            _logicButton.SendQCControlCommand(_device,
                                0x00,
                                EvlerioObjectID._QC_PUSHBUTTON_CHANGE,
                                0x01,
                                X_COMMAND_WAIT,
                                ref label);
            _logicButton.SendQCControlCommand(_device,
                                0x01,
                                EvlerioObjectID._QC_PUSHBUTTON_CHANGE,
                                0x01,
                                X_COMMAND_WAIT,
                                ref label);

            Thread.Sleep(STATUS_FEEDBACK_WAIT_INTERVAL);


            // Inputs 0 and 1 must follow the buttons, while inputs 2 and 3 must show the opposite
            // value.
            verifyStatus(_inLogicState[0], 0, 0, 0x01);
            verifyStatus(_inLogicState[1], 1, 1, 0x01);
            verifyStatus(_inLogicState[2], 2, 2, 0x00);
            verifyStatus(_inLogicState[3], 3, 3, 0x00);


            _logicButton.SendQCControlCommand(_device,
                                0x00,
                                EvlerioObjectID._QC_PUSHBUTTON_CHANGE,
                                0x00,
                                X_COMMAND_WAIT,
                                ref label);
            _logicButton.SendQCControlCommand(_device,
                                0x01,
                                EvlerioObjectID._QC_PUSHBUTTON_CHANGE,
                                0x00,
                                X_COMMAND_WAIT,
                                ref label);

            Thread.Sleep(STATUS_FEEDBACK_WAIT_INTERVAL);


            // With the buttons released, the expected values swap.
            verifyStatus(_inLogicState[0], 0, 0, 0x00);
            verifyStatus(_inLogicState[1], 1, 1, 0x00);
            verifyStatus(_inLogicState[2], 2, 2, 0x01);
            verifyStatus(_inLogicState[3], 3, 3, 0x01);

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));
        }

        /// <summary>
        /// Test row 9, AES/EBU. Hardware channels 0, 2, 4 and 6 are switched to AES/EBU. After
        /// AES_SWITCH_WAIT_INTERVAL (10000 ms), the first MAX_AES_EBU (8) input meters, capped by
        /// _maxChannel, are checked at the same three levels as performTest1: 0, muted -80000 and
        /// gain -10000. The switches return to 0x00 at the end.
        /// </summary>
        private void performTest10()
        {
            int channel;
            String label = null;

            _testID = 9;

            if (_device == null || _abortTest)
                return;

            //
            // Mute distortion
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            // Only the even hardware indexes 0, 2, 4 and 6 are switched, while all eight meters
            // are checked below.
            _hwModule.SendQCControlCommand(_device,
                                (ushort)0,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)2,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)4,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)6,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);


            //
            // Wait at least 5s to do AES/EBU check
            //
            Thread.Sleep(AES_SWITCH_WAIT_INTERVAL);

            // Check all 8 channel
            for (channel = 0; channel < MAX_AES_EBU && channel < _maxChannel && !_abortTest; channel ++)
            {
                // Input and output index are the same here, so the slot is the channel index.
                verifyMeter(_inMeters[channel], channel, channel, 0, TORENCE);
            }




            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            // Check all 8 channel
            for (channel = 0; channel < MAX_AES_EBU && channel < _maxChannel && !_abortTest; channel++)
            {
                // Second level: sine muted, so -80000 ± 900 passes.
                verifyMeter(_inMeters[channel], channel, channel, -80000, TORENCE);
            }


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -10000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            // Check all 8 channel
            for (channel = 0; channel < MAX_AES_EBU && channel < _maxChannel && !_abortTest; channel++)
            {
                // Third level: gain -10000, so -10900 through -9100 passes.
                verifyMeter(_inMeters[channel], channel, channel, -10000, TORENCE);
            }

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            //
            // Reset state to normal
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            // Each of the four switched hardware indexes is set back to 0x00.
            _hwModule.SendQCControlCommand(_device,
                                (ushort)0,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)2,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)4,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _hwModule.SendQCControlCommand(_device,
                                (ushort)6,
                                EvlerioObjectID._QC_HARDWARE_SWITCH_AESEBU,
                                0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);



            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }

        /// <summary>
        /// Test row 10, the "Network Input" module. With the sine playing, meters 1 to 15 are
        /// checked at 0, muted at -80000, and at gain -10000. Meter 0 is then checked at 0 before
        /// and after an info prompt and a DANTE_WAIT_INTERVAL (5000 ms) wait. Each meter index is
        /// its own slot.
        /// </summary>
        private void performTest11()
        {
            int channel;
            String label = null;

            _testID = 10;

            if (_device == null || _abortTest)
                return;
            

            //
            // Mute distortion
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0,
                                X_COMMAND_SHORTWAIT,
                                ref label);



            //
            // Wait at least 3s to do Dante Network Check
            //
            Thread.Sleep(DANTE_WAIT_INTERVAL);

            // Index 0 is left out of these three loops and is checked separately at the end.
            for (channel = 1; channel < 16 && !_abortTest; channel++)
            {
                verifyMeter(_danteInMeters[channel], channel, channel, 0, TORENCE);
            }



            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            for (channel = 1; channel < 16 && !_abortTest; channel++)
            {
                verifyMeter(_danteInMeters[channel], channel, channel, -80000, TORENCE);
            }


            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, -10000,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            Thread.Sleep(METER_FEEDBACK_WAIT_INTERVAL);

            for (channel = 1; channel < 16 && !_abortTest; channel++)
            {
                verifyMeter(_danteInMeters[channel], channel, channel, -10000, TORENCE);
            }

            // Meter 0 is checked at 0 while the sine gain is still -10000.
            verifyMeter(_danteInMeters[0], 0, 0, 0, TORENCE);

            //
            // We are going to stop test to check the ID purpose 
            //
            EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_PROPERTY_QC_DANTENODE));
            
            // After the operator closes the info box, there is one more wait before meter 0 is
            // read again.
            Thread.Sleep(DANTE_WAIT_INTERVAL);

            verifyMeter(_danteInMeters[0], 0, 0, 0, TORENCE);

            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateTestResult));

            //
            // Reset state to normal
            //
            if (_distortionFMute != null)
                _distortionFMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);
            if (_distortionAMute != null)
                _distortionAMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineMute.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_MUTE_TOGGLEMUTE, 0x01,
                                X_COMMAND_SHORTWAIT,
                                ref label);

            _sineGain.SendQCControlCommand(_device,
                                0xFF, EvlerioObjectID._QC_GAIN_GAIN, 0x00,
                                X_COMMAND_SHORTWAIT,
                                ref label);

 
            Thread.Sleep(DEFAULT_COMMAND_WAIT_INTERVAL);
        }
       
        /// <summary>
        /// Prints one label page through PrintDocument using its default printer settings;
        /// print_DocumentPrintPage draws the page.
        /// </summary>
        private void print_PrintLabel()
        {
            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(print_DocumentPrintPage);
            // Print raises PrintPage for the page; no handler here sets HasMorePages, so one page
            // is printed.
            pd.Print();
        }

        /// <summary>
        /// Draws the pass label in page units: a 130 x 30 frame at (1,1), an optional 20 x 20 logo
        /// at (3,6), a divider at x = 26, and two text lines at y = 4 and y = 16. The second line
        /// shows "MAC:" followed by the name derived from the device ID.
        /// </summary>
        private void print_DocumentPrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;

            String imagePath;
            String OEM;
            System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0f);
            Font printFont = new Font("Arial", 6);
            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
            p.Width = 2;

            g.DrawRectangle(p, new System.Drawing.Rectangle(1, 1, 130, 30));

            // The OEM string selects one of six logo files; any other value prints the label
            // without a logo.
            OEM = _device.GetDeviceOEM();
            if (OEM == "Evlerio")
                imagePath = "QCxilica.png";
            else if (OEM == "Atlas")
                imagePath = "QCatlas.png";
            else if (OEM == "Valviza")
                imagePath = "QCsabine.png";
            else if (OEM == "Lax")
                imagePath = "QClax.png";
            else if (OEM == "Lansalor")
                imagePath = "QClansalor.png";
            else if (OEM == "JallaTec")
                imagePath = "QCjallatec.png";
            else
                imagePath = null;

            

            if (imagePath != null)
            {
                imagePath = EvlerioSystemSettings._application_install_directory + "QCLabels\\" + imagePath;
                // The logo is loaded from the QCLabels folder under the install directory, which
                // holds the selected file name.
                System.Drawing.Image image = new Bitmap(imagePath);                
                g.DrawImage(image, new System.Drawing.Rectangle(3, 6, 20, 20));
            }

            g.DrawLine(p, new System.Drawing.Point(26, 1), new System.Drawing.Point(26, 30));
            System.Drawing.PointF pf = new System.Drawing.PointF(31.0F, 4.0F);                      
            g.DrawString("Software QC PASSED  ", printFont, brush, pf);
            printFont = new Font("Arial", 6.5f);
            // The second line uses a slightly larger font, 6.5 instead of 6, and the name from
            // EvlerioUtility.DanteDeviceName for the device ID.
            g.DrawString("MAC:" + EvlerioUtility.DanteDeviceName(_device.GetDeviceID()), printFont, brush, new System.Drawing.PointF(28.0F, 16.0F));
        }


        /// <summary>
        /// Opens the per-device QC log for a run. A stream that is already open is kept as it is.
        /// </summary>
        public void print_LogStart()
        {
            if (_logStream == null)
            {
                 // The folder is the current year followed by a two-digit month under QCLog in the
                 // user system directory, so month 3 ends in "03".
                 String folderPath = EvlerioSystemSettings._user_system_directory + "QCLog\\" + String.Format("{0}{1:d2}", DateTime.Now.Year, DateTime.Now.Month); 

                 if (!Directory.Exists(folderPath))
                     Directory.CreateDirectory(folderPath);

                 // The file name is the device-ID-derived name with no extension, so every run on
                 // the same device goes into the same file.
                 String filePath = folderPath + "\\" + EvlerioUtility.DanteDeviceName(_device.GetDeviceID());

                 if (!File.Exists(filePath))
                     File.Create(filePath).Close();

                 // Opened in Append mode, so earlier runs stay in the file and new lines are added
                 // after them.
                 FileStream file = new FileStream(filePath, FileMode.Append);
                 _logStream = new StreamWriter(file);
            }
        }

        /// <summary>
        /// Closes the stream and forgets it. With no log open, it does nothing, so calling it twice
        /// is harmless.
        /// </summary>
        public void print_LogEnd()
        {
            if (_logStream != null)
            {
                _logStream.Close();
                _logStream = null;
            }
        }

        /// <summary>
        /// Writes one line of the form "timestamp | model name | test name | message". Nothing is
        /// written when no log is open, for example before print_LogStart or after print_LogEnd.
        /// </summary>
        public void print_Log(String testItem, String msg)
        {
            if (_logStream != null)
            {
                String line = DateTime.Now.ToString();
                line += " | " + _device.GetDeviceModelName();
                line += " | " + testItem;
                line += " | " + msg;
                // Each line is flushed as soon as it is written, so the file already holds it
                // while the run continues.
                _logStream.WriteLine(line);
                _logStream.Flush();
            }
        }
    }
}
