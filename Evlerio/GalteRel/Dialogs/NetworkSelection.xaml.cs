/*
 * Dialog for entering or picking an IP address. The constructor finds the main stack panel and the
 * OK button, then builds a StringComboBox filled with the given addresses. Each update from that
 * combo box is stored in _address. OK only hides the window, and the caller then reads the value
 * with GetAddress. If either named element is missing, construction stops early, no combo box is
 * built, and GetAddress returns null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.Event;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for NetworkSelection.xaml
    /// </summary>
	public partial class NetworkSelection : Window
    {
        #region Data Member
        private string[] _ipDescription = null;
        private string[] _ipAddress = null;
        /// <summary>
        /// Stays null until the combo box reports a value.
        /// </summary>
        private string _address = null;

        // UI Elements
        private StackPanel _mainStack = null;
        private StringComboBox _inputAddress = null;
        private Button _okButton = null;

        #endregion

        #region Constructor
        public NetworkSelection(string[] desc, string[] addr)
        {
            InitializeComponent();
            _ipDescription = desc;
            _ipAddress = addr;

            _mainStack = this.FindName("XPART_Main_Stack") as StackPanel;
            _okButton = this.FindName("XPART_Network_OK") as Button;

            // Construction stops here, before the combo box is built, when either element is
            // missing.
            if (_mainStack == null || _okButton == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkSelection->NetworkSelection: Null Grid or button");
                return;
            }

            if (_okButton != null) {
                _okButton.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XIL_DIALOG_BUTTON_OK);
                _okButton.Click += new RoutedEventHandler(OKButtonHandler);
            }

            // Always null at this point in the constructor, so the combo box is built exactly
            // once.
            if(_inputAddress == null) {
                _inputAddress = new StringComboBox();
                _inputAddress.Initialize(EvlerioPropertyType.SYSTEM_IP_ADDRESS, _mainStack, "XPART_IPAddress", null);
                _inputAddress.PropertyUpdated += new PropertyUpdatedEventHandler(_inputAddress_PropertyUpdated);

                if (_ipAddress != null) {
                    // Without an address list, the combo box starts with no choices.
                    _inputAddress.SetSelectionValues(_ipAddress);
                }
            }
        }

        //-------------------------
        public void Cleanup() {

        }

        //-------------------------
        public void LoadIcon(ImageSource iconImage) {
            this.Icon = iconImage;
        }
        
        #endregion

        #region Property Misc Methods
        //-------------------------
        //IP Address
        private void _inputAddress_PropertyUpdated(object sender, EvlerioPropertyUpdatedEventArgs e) {
            EvlerioPropertyData data = e._propertyData;
            if (data != null) {
                // Writes the reported value straight into _address through the ref parameter.
                data.GetPropertyData(ref _address);
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, string.Format("IP Address obtained is {0}", _address));
            }
        }
        #endregion

        #region Event Handler
        //-------------------------------------
        //OK Button Clicked
        private void OKButtonHandler(object sender, RoutedEventArgs e)
        {
            // Hide keeps the window alive so the caller can still call GetAddress.
            this.Hide();
        }

        #endregion

        #region Accessors
        //-------------------------
        public string GetAddress() {
            // Returns the last reported value, or null if none was reported.
            return _address;
        }

        #endregion
    }
}
