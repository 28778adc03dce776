using System;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;

using Evlerio.Windows.Utilities;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Containers;
using Evlerio.Utilities;

namespace Evlerio.NeuConsolePanels
{
    /// <summary>
    /// Keeps a touch device's panel list in step with three optional views: a stack of buttons, a
    /// checkable menu and a logout menu. All panel switches, whether from a button, a menu entry or
    /// a page request, go through the same sequence: password check, detach the old panel, attach
    /// the new one, refresh highlights.
    /// </summary>
    public class PanelSelectMenu:Control
    {
        /// <summary>
        /// Static, so every instance shares this one object. Nothing shown locks on it.
        /// </summary>
        private static Object _updateLock = new Object();
        private MenuItem _currentMenu = null;
        private MenuItem _logoutMenu = null;
        private StackPanel _currentStack = null;
        private NeuPanelDeviceContainer _touchDevice = null; // The Touch Device
        private String _currentPanelName = null;

        #region "Constructor / Destructor"
        /// <summary>
        /// Constructor
        /// </summary>
        public PanelSelectMenu()
        {
        }
        #endregion

        #region "Interface Functions"
        /// <summary>
        /// This initializes the menu
        /// </summary>
        public virtual void Initialize(NeuPanelDeviceContainer touchDevice, StackPanel panelNamesStack, MenuItem panelMenu, MenuItem logoutMenu)
        {
            // The stack and logout menu may be null and their parts are skipped. The device and
            // panel menu are required; without them nothing is wired and every field keeps its
            // previous value.
            if ((panelMenu == null) || (touchDevice == null))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->Initialize: Null Menu Item or null device");
                return;
            }

            _currentMenu = panelMenu;
            _logoutMenu = logoutMenu;
            _currentStack = panelNamesStack;
            _touchDevice = touchDevice;
            _currentPanelName = null;
            // Subscribing here means calling Initialize twice adds the handler twice, and the
            // lists are appended to rather than cleared.
            _touchDevice.PageRequest += new Evlerio.GalteRel.Controls.PageRequestHandler(touchDevicePageRequestHandler);
            String[] panelNamelist = touchDevice.GetPanelNames();

            Boolean logoutSetting = false;
            Boolean firstAuthedPanel = false;
            for (int i = 0; i < panelNamelist.Count(); i++)
            {
                // First check if we have an authenticated panel
                PanelContainer container = touchDevice.GetPanel(panelNamelist[i]);

                if (_currentStack != null)
                {
                    //Add button
                    Button panelButton = new Button();                   
                    // Buttons take the stack's height so a horizontal bar stays one row high. If
                    // the stack has no explicit height, this is NaN, which WPF treats as auto.
                    panelButton.Height = _currentStack.Height;
                    panelButton.ToolTip = panelNamelist[i];
                    panelButton.Content = panelNamelist[i];
                    panelButton.VerticalAlignment = VerticalAlignment.Center;                   
                    _currentStack.Children.Add(panelButton);
                    
                    panelButton.Click += new RoutedEventHandler(panelNameButtonClickHandler);
                }

                // Append panel name entry
                if (_currentMenu != null)
                {
                    MenuItem panelEntry = new MenuItem();
                    panelEntry.Header = panelNamelist[i];
                    // IsCheckable lets WPF toggle the check on click. highlightSelectedPanel then
                    // sets it back to match the current panel, including after a failed login.
                    panelEntry.IsCheckable = true;
                    _currentMenu.Items.Add(panelEntry);

                    panelEntry.Click += new RoutedEventHandler(panelMenuClickHandler);
                }

                // Append Logout Options if there is a password and log it
                if (_logoutMenu != null && container.HasPassword())
                {
                    logoutSetting = true;

                    MenuItem newEntry = new MenuItem();
                    newEntry.Header = panelNamelist[i];
                    _logoutMenu.Items.Add(newEntry);

                    newEntry.Click += new RoutedEventHandler(panelLogoutClickHandler);
                }

                // Mark the first authenticated panel as the current
                if (!firstAuthedPanel && container != null && container.IsAuthenticated())
                {
                    firstAuthedPanel = true;
                    _currentPanelName = panelNamelist[i];
                }
                // Otherwise load the panel to the editor for display purposes
                else
                {
                    // The first panel in authenticated panel list is attached to the editor so
                    // Detach the beginning authenticated panel here to set it to inactive state
                    _touchDevice.DetachPanelFromEditor(panelNamelist[i]);
                }
            }

            // Enable or disable the logout plate
            if (_logoutMenu != null)
            {
                // The logout menu is enabled only if at least one panel has a password. Individual
                // entries are then enabled per panel by highlightSelectedPanel.
                _logoutMenu.IsEnabled = logoutSetting;
            }

            // _currentPanelName may still be null here if no panel was authenticated. In that case
            // the panel menu is disabled and no button is coloured.
            highlightSelectedPanel();
        }
        #endregion

        #region "Widget Function"
        /// <summary>
        /// This function will highlight the current 
        /// </summary>
        private void highlightSelectedPanel()
        {
            // First Highlight any panel name menu bar
            if (_currentStack != null)
            {
                foreach (UIElement element in _currentStack.Children)
                {
                    // With no current panel, buttons keep whatever background they already had,
                    // rather than all turning gray.
                    if (element != null && element is Button && _currentPanelName != null)
                    {
                        // Buttons are matched to panels by their Content text, so two panels with
                        // the same name would both be highlighted.
                        if ((String)((Button)element).Content == _currentPanelName)
                        {
                            ((Button)element).Background = Brushes.Lime;
                        }
                        else
                        {
                            ((Button)element).Background = Brushes.LightGray;
                        }
                    }
                }
            }

            // Look for panel headers into the current panel name menu bar
            if (_currentMenu != null)
            {
                // The panel menu stays disabled until some panel is current. Buttons remain
                // clickable regardless, so a panel can still be selected that way.
                _currentMenu.IsEnabled = (_currentPanelName == null) ? false : true;
                foreach (UIElement element in _currentMenu.Items)
                {
                    if (element != null && element is MenuItem && _currentPanelName != null)
                    {
                        if ((String)((MenuItem)element).Header == _currentPanelName)
                        {
                            ((MenuItem)element).IsChecked = true;
                        }
                        else
                        {
                            ((MenuItem)element).IsChecked = false;
                        }
                    }
                }
            }

            // If we have logout access, look for any unauthenticated panels and update the plate
            if (_logoutMenu != null && _touchDevice != null)
            {
                foreach (UIElement element in _logoutMenu.Items)
                {
                    if (element != null && element is MenuItem)
                    {                        
                        // The Header holds the panel name. A logout entry is enabled only while
                        // its panel is logged in, so it can't be clicked for a panel that is
                        // already logged out.
                        String panelName = (String)((MenuItem)element).Header;
                        PanelContainer panel = _touchDevice.GetPanel(panelName);
                        if (panel != null)
                        {
                            ((MenuItem)element).IsEnabled = panel.IsAuthenticated();
                        }
                    }
                }
            }
        }
        #endregion

        #region "Event Handlers"
        /// <summary>
        /// This is the event handler for the main menu switching the current panels
        /// </summary>
        private void panelNameButtonClickHandler(object sender, RoutedEventArgs e)
        {
            String newPanelName = (String) ((Button)sender).Content;

            if (_touchDevice == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelNameButtonClickHandler : touch device is null");
                return;
            }

            PanelContainer panel = _touchDevice.GetPanel(newPanelName);
            if (panel == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelNameButtonClickHandler : Cannot locate new panel");
                return;
            }

            // If panel isn't already authenticated, we need the user to login
            if (!panel.IsAuthenticated())
            {
                // Passes null as the third argument. If the user cancels, whatever is returned
                // goes straight to Authenticate, and a failure leaves the current panel attached.
                String userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_LOGIN), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN), null);
                if (!panel.Authenticate(userInput))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.INPUT_VALIDATION_ERROR));
                    return;
                }
            }

            // An empty name counts as "no current panel", the same as null. It only arises if a
            // panel name is empty.
            if ((_currentPanelName != null) && (_currentPanelName != ""))
            {
                // Detach the current panel
                _touchDevice.DetachPanelFromEditor(_currentPanelName);
            }

            // Set the current panel name to the new name
            _currentPanelName = newPanelName;
            // The new panel is attached even if it is already current, after the detach above.
            // Clicking the active panel therefore detaches and reattaches it.
            _touchDevice.AttachPanelToEditor(_currentPanelName);

            highlightSelectedPanel();
        }

        /// <summary>
        /// This is the event handler for the main menu switching the current panels
        /// </summary>
        private void panelMenuClickHandler(object sender, RoutedEventArgs e)
        {
            String newPanelName = (String)((MenuItem)sender).Header;

            if (_touchDevice == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelMenuClickHandler : touch device is null");
                return;
            }

            PanelContainer panel = _touchDevice.GetPanel(newPanelName);
            if (panel == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelMenuClickHandler : Cannot locate new panel");
                return;
            }

            // If panel isn't already authenticated, we need the user to login
            if (!panel.IsAuthenticated())
            {
                String userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_LOGIN), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN), null);
                if (!panel.Authenticate(userInput))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.INPUT_VALIDATION_ERROR));
                    return;
                }
            }

            if ((_currentPanelName != null) && (_currentPanelName != ""))
            {
                // Detach the current panel
                _touchDevice.DetachPanelFromEditor(_currentPanelName);
            }

            // Set the current panel name to the new name
            _currentPanelName = newPanelName;
            _touchDevice.AttachPanelToEditor(_currentPanelName);

            highlightSelectedPanel();
        }

        /// <summary>
        /// This is the event handler for the logout item
        /// </summary>
        private void panelLogoutClickHandler(object sender, RoutedEventArgs e)
        {
            String panelName = (String)((MenuItem)sender).Header;

            if (_touchDevice == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelLogoutClickHandler : touch device is null");
                return;
            }
           
            PanelContainer panel = _touchDevice.GetPanel(panelName);
            if (panel == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->panelLogoutClickHandler : Cannot locate panel");
                return;
            }

            // Logging out the current panel also detaches it from the editor and leaves no
            // panel current.
            if (panel.IsAuthenticated())
            {
                panel.Logout();
            }

            if (panelName == _currentPanelName)
            {
                _touchDevice.DetachPanelFromEditor(_currentPanelName);
                _currentPanelName = null;
            }

            highlightSelectedPanel();
        }

        /// <summary>
        /// This is the event handler for the page requests
        /// </summary>
        private void touchDevicePageRequestHandler(object sender, EvlerioPageRequestEventArgs e)
        {
            // Runs on whatever thread raises PageRequest. The dialogs and WPF element updates
            // below need the UI thread.
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->touchDevicePageRequestHandler : event is null");
                return;
            }

            // The page name comes from the device. Unlike clicks, an unknown name is also shown to
            // the user, since it did not come from the UI's own lists.
            String newPanelName = e._pageName;

            if (_touchDevice == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->touchDevicePageRequestHandler : touch device is null");
                return;
            }

            PanelContainer panel = _touchDevice.GetPanel(newPanelName);
            if (panel == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelSelectMenu->touchDevicePageRequestHandler : Cannot locate new panel");
                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.CAN_NOT_FIND_PANEL), newPanelName));
                return;
            }

            // If panel isn't already authenticated, we need the user to login
            if (!panel.IsAuthenticated())
            {
                String userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_LOGIN), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN), null);
                if (!panel.Authenticate(userInput))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.INPUT_VALIDATION_ERROR));
                    return;
                }
            }

            if ((_currentPanelName != null) && (_currentPanelName != ""))
            {
                // Detach the current panel
                _touchDevice.DetachPanelFromEditor(_currentPanelName);
            }

            // Set the current panel name to the new name
            _currentPanelName = newPanelName;
            _touchDevice.AttachPanelToEditor(_currentPanelName);

            highlightSelectedPanel();
        }
        #endregion
    }
}
