/*
 * Dialog that offers the other available templates of a control as clickable image buttons. The
 * caller fills it with LoadTemplateSelection and shows it. A template click stores that entry's
 * object ID and hides the window, and Cancel stores 0 and hides it. The caller then reads the
 * result with GetSelectedObjectID. The window is hidden rather than closed, so the same instance
 * can be loaded and shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.Event;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for ControlTemplateSelection.xaml
    /// </summary>
	public partial class ControlTemplateSelection : Window
    {
        #region Constants
        /// <summary>
        /// Names of XAML elements looked up with FindName in the constructor.
        /// </summary>
        private const string TEMPLATE_HEADING = "XPART_HeadingLabel";
        private const string TEMPLATE_BOADER = "XPART_TemplateSelection";
        private const string TEMPLATE_STACK = "XPART_TemplateStack";
        private const string TEMPLATE_CANCEL = "XPART_Cancel";

        private const int BUTTON_WIDTH = 120;
        private const int BUTTON_HEIGHT = 120;

        #endregion

        #region Data Members
        //----------------------------
        private Label _headingLabel;
        private GroupBox _templateGroup;
        private StackPanel _templateStack;
        private Button _templateCancel;
        /// <summary>
        /// ID chosen by the last click, or 0 after Cancel. LoadTemplateSelection does not reset it.
        /// </summary>
        private UInt32 _selectedObjectID;

        #endregion

        #region Constructor
        //----------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public ControlTemplateSelection()
        {
           // InitializeComponent must run first, or FindName finds none of the named elements.
           InitializeComponent();

           _headingLabel = this.FindName(TEMPLATE_HEADING) as Label;
            _templateGroup = this.FindName(TEMPLATE_BOADER) as GroupBox;
            _templateStack = this.FindName(TEMPLATE_STACK) as StackPanel;
            _templateCancel = this.FindName (TEMPLATE_CANCEL) as Button;

            // Each element is null-checked, so a missing element only skips its setup.
            if (_templateGroup != null)
            {
                _templateGroup.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.WINDOW_CTRL_TEMPLATE_SELECTION);
            }

            if (_templateCancel != null)
            {
                _templateCancel.Click += new System.Windows.RoutedEventHandler(cancelClickHandler);
            }
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Cleanup()
        {
        }

        /// <summary>
        /// LoadIcon
        /// </summary>
        /// <param name="iconImage"></param>
        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        /// <summary>
        /// LoadTemplateSelection
        /// </summary>
        /// <param name="objectList">Object ID</param>
        /// <param name="currentTemplate">The current template</param>
        public void LoadTemplateSelection(UInt32[] objectList, string currentTemplate)
        {
            // Without the stack there is nowhere to place buttons, so the method logs and returns.
            if (_templateStack == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ControlTemplateSelection->LoadTemplateSelection: Cannot find stack panel, about!");
                return;
            }

            // Clears earlier entries so that repeated loads do not add up.
            _templateStack.Children.Clear();
            // A null or empty list shows the "no template" heading and adds no buttons.
            if (objectList == null || objectList.Length <= 0)
            {
                if (_headingLabel != null)
                    _headingLabel.Content =  EvlerioLabelText.GetLabel(EvlerioLabelTextID.WINDOW_CTRL_NO_TEMPLATE_AVAILABLE);
                return;
            }
            else
            {
                if (_headingLabel != null)
                    _headingLabel.Content =  EvlerioLabelText.GetLabel(EvlerioLabelTextID.WINDOW_CTRL_AVAIL_TEMPLATE);
            }

            for (int i = 0; i < objectList.Length; i++)
            {
                // IDs whose definition cannot be found are skipped. So is the definition whose
                // template matches currentTemplate, so the template already in use is never
                // offered.
                ControlDefinition def =
                    (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTROL_COMPONENT,
                                                                                  objectList[i]);
                if(def == null) continue;
                if (def.GetTemplate() != currentTemplate)
                {
                    Button tempButton = new Button();
                    Image tempImage;
                    Label tempLabel = new Label();

                    tempImage = new Image();
                    // NaN makes WPF size the button to its content.
                    tempButton.Width = Double.NaN;
                    tempButton.Height = Double.NaN;
                    tempButton.VerticalAlignment = VerticalAlignment.Top;
                    tempButton.HorizontalAlignment = HorizontalAlignment.Left;
                    tempButton.Margin = new Thickness(50, 10, 0, 0);
                    // The click handler reads the object ID back from DataContext.
                    tempButton.DataContext = objectList[i];
                    tempButton.Cursor = Cursors.Hand;
                    tempButton.Click += new System.Windows.RoutedEventHandler(buttonClickHandler);

                    tempLabel.VerticalAlignment = VerticalAlignment.Top;
                    tempLabel.HorizontalAlignment = HorizontalAlignment.Left;
                    tempLabel.Foreground = Brushes.Lime;
                    tempLabel.Content = def.GetDescription();
                    // The negative top margin moves the label 40 units up, towards the button
                    // added just before it.
                    tempLabel.Margin = new Thickness(230, -40, 0, 0);
                    tempLabel.FontSize = 20;

                    tempImage.Stretch = Stretch.Uniform;
                    tempImage.StretchDirection = StretchDirection.Both;
                    // When no image can be loaded, the button shows the description text instead.
                    PngBitmapDecoder tempDecoder = EvlerioWindowsUtility.LoadSystemImage(def.GetImageFile());
                    if (tempDecoder != null)
                    {
                        // Only the first frame of the PNG is used, at its own size.
                        tempImage.Source = tempDecoder.Frames[0];
                        tempImage.Width = tempDecoder.Frames[0].Width;
                        tempImage.Height = tempDecoder.Frames[0].Height;
                        // To force the whole picture to show
                        tempImage.VerticalAlignment = VerticalAlignment.Stretch;
                        tempImage.HorizontalAlignment = HorizontalAlignment.Stretch;
                        tempButton.Content = tempImage;
                    }
                    else
                        tempButton.Content = def.GetDescription();

                    // Button and label are added as a pair for each offered template.
                    _templateStack.Children.Add(tempButton);
                    _templateStack.Children.Add(tempLabel);
                }
            }

        }

        /// <summary>
        /// GetSelectedObjectID
        /// </summary>
        /// <returns></returns>
        public UInt32 GetSelectedObjectID()
        {
            return _selectedObjectID;
        }

        #endregion

        #region Event Handler
        //----------------------------
        /// <summary>
        /// buttonClickHandler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void buttonClickHandler(Object sender, RoutedEventArgs e)
        {
            // Ignores anything that is not a Button.
            if (sender == null || !(sender is Button))
            {
                return;
            }

            Button tempObject = (Button)sender;
            // Unboxes the UInt32 stored in DataContext by LoadTemplateSelection.
            _selectedObjectID = (UInt32)tempObject.DataContext;
            // Hiding instead of closing keeps the window object, and the selected ID, for the
            // caller.
            this.Hide();

        }

        private void cancelClickHandler(Object sender, RoutedEventArgs e)
        {
            // 0 tells the caller that nothing was selected.
            _selectedObjectID = 0;
            this.Hide();
        }

        #endregion

    }
}
