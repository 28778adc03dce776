/*
 * A WPF dialog that shows a prompt and a list of strings in a combo box, then hands back the
 * string the user picked. The constructor finds the named XAML parts, sets the OK button caption
 * and wires its click, builds the combo box and subscribes to its PropertyUpdated event. Each
 * update copies the chosen value into _selection. OK only hides the window, and the caller then
 * reads the result through GetSelection.
 */
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;
using System.Windows.Media;
using Evlerio.Windows.Utilities;
using Evlerio.Event;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for UserSelection.xaml
    /// </summary>
    public partial class UserSelection : Window
    {
        /// <summary>
        /// The strings offered in the combo box, kept exactly as the caller passed them.
        /// </summary>
        private string[] _selections;
        /// <summary>
        /// Holds the last value reported by the combo box; it stays null until the user makes a
        /// pick.
        /// </summary>
        private string _selection;

        private StackPanel _mainStack;
        private StringComboBox _inputSelection;
        private Button _okButton;
        private Label _labelText;

        public UserSelection(string[] selections, string prompt)
        {
            InitializeComponent();

            _selections = selections;

            _mainStack = FindName("XPART_Main_Stack") as StackPanel;
            _okButton = FindName("XPART_OK") as Button;
            _labelText = FindName("XPART_Label") as Label;

            // If the stack or the OK button is missing, the constructor logs and returns before
            // the combo box or prompt is set up, so GetSelection returns null.
            if ((_mainStack == null) ||
                (_okButton == null))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "UserSelection->UserSelection: Null Grid or button");
                return;
            }

            if (_okButton != null)
            {
                _okButton.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XIL_DIALOG_BUTTON_OK);
                _okButton.Click += new RoutedEventHandler(OKButtonHandler);
            }

            // Find the selection
            if (_inputSelection == null)
            {
                _inputSelection = new StringComboBox();
                // The combo box is built in code and handed the main stack and the part name
                // XPART_Selection, instead of being looked up with FindName like the other parts.
                _inputSelection.Initialize(EvlerioPropertyType.COMPONENT_LIST_SELECTION, _mainStack, "XPART_Selection", null);

                _inputSelection.PropertyUpdated += new PropertyUpdatedEventHandler(_selection_PropertyUpdated);
                // With a null selections array the combo box is left without values.
                if (_selections != null)
                {
                    _inputSelection.SetSelectionValues(_selections);
                }
            }

            
            if (_labelText != null)
            {
                _labelText.Content = prompt;
            }
        }

        /// <summary>
        /// Done with this dialog
        /// </summary>
        public void Cleanup()
        {
        }

        public void LoadIcon(ImageSource iconImage)
        {
            Icon = iconImage;
        }

        /// <summary>
        /// Handle selection which the user choose
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _selection_PropertyUpdated(object sender, EvlerioPropertyUpdatedEventArgs e)
        {
            EvlerioPropertyData PropertyData = e._propertyData;
            if (PropertyData != null)
            {
                // GetPropertyData writes straight into _selection by reference, so the field
                // always holds the latest pick.
                PropertyData.GetPropertyData(ref _selection);
            }
        }

        /// <summary>
        /// Handle OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OKButtonHandler(object sender, RoutedEventArgs e)
        {
            // The window is hidden, not closed, and _selection stays readable through GetSelection
            // afterwards.
            Hide();
        }

        /// <summary>
        /// Get the user selection
        /// </summary>
        /// <returns></returns>
        public string GetSelection()
        {
            // Returns null if OK was pressed before any selection was made.
            return _selection;
        }
    }
}
