/*
 * Edits a custom console page through one of its touch panels and lets the user generate a
 * third-party control string from that panel. Initialize picks the page's first named panel, or
 * falls back to the panel named after the page, and hands that panel to the base editor.
 * OnApplyTemplate binds the template parts, hides the string overlay and wires the generate and
 * close buttons. The generate button is only visible outside editing mode, and SetEditingState
 * keeps it and the background in step. SetEditorInFocus hides every component tree except the
 * control tree, which it shows only when the editor is not controlling and the container is not
 * read-only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


using Evlerio.GalteRel;
using Evlerio.GalteRel.Editors;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioNeuConsoleCustomPageEditor : EvlerioBaseEditor
    {
        private const string EVLERIO_TEMPLATE                           = "EvlerioNeuConsoleCustomPageEditorTemplate";
        private const string XPART_EDITOR_GENERATE_CONTROL_STRING      = "XPART_Title_GenControlString";
        private const string XPART_EDITOR_CONTROL_STRING_LABEL         = "XPART_ThirdPartyLabel";
        private const string XPART_EDITOR_CONTROL_STRING_DISPLAY       = "XPART_ThirdPartyDisplay";
        private const string XPART_EDITOR_CONTROL_STRING               = "XPART_ThirdPartyString";
        private const string XPART_EDITOR_CONTROL_STRING_CLOSE         = "XPART_ThirdPartyDisplayClose";

        protected NeuConsoleCustomePageContainer    _pageContainer;

        private Grid                        _controlStringDisplay;
        private Label                       _controlStringLabel;
        private TextBox                     _controlStringText;
        private Button                      _controlStringClose;
        private Button                      _titleGenString;
        private TouchPanelContainer         _currentPanel;

        public EvlerioNeuConsoleCustomPageEditor()
        {
            //set in the code behind
            this.Style              = FindResource(EVLERIO_TEMPLATE) as Style;
            _editingColor           = Brushes.LightGray;

            _editorZoomValue        = 1.0;      //no zoom
            _zoomWithResize         = false;    //no zoom with resize
        }

        public override void Cleanup()
        {
            base.Cleanup();

            _currentPanel = null;
        }

        /// <summary>
        /// Panel choice example: if the page lists {"Main", "Aux"}, "Main" is edited; if it lists
        /// none, the panel whose name equals the page's own object name is used.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing)
        {
            string[]    panelList = null;

            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeuConsoleCustomPageEditor->Initialize: Null object for editing.");
                return (false);
            }

            // The direct cast throws InvalidCastException for any container that is not a custom
            // page container.
            _pageContainer = (NeuConsoleCustomePageContainer)container;

            if (_pageContainer != null)
            {
                panelList = _pageContainer.GetPanelNames();
            }

            if (panelList == null || panelList.Count() <= 0)
            {
                _currentPanel = _pageContainer.GetPanel(_pageContainer.GetObjectName());
            }
            else
            {
                _currentPanel = _pageContainer.GetPanel(panelList[0]);
            }


            if (_currentPanel == null)
            {
                // Without a panel there is nothing to edit, so the user is told and initialization
                // fails before the base editor is touched.
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.XLIT_PAGE_MISSING_PANEL));
                return (false);
            }


            // The base editor receives the panel, not the page, so all base editing state refers
            // to that panel.
            if (base.Initialize(_currentPanel, parentCanvas, parentScroll, editing) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeuConsoleCustomPageEditor->Initialize: Failed to Initialize");
                return (false);
            }
            return (true);
        }

        public override void OnApplyTemplate()
        {
            //control String display components
            if (_controlStringDisplay == null)
            {
                _controlStringDisplay = GetTemplateChild(XPART_EDITOR_CONTROL_STRING_DISPLAY) as Grid;
            }
            if (_controlStringLabel == null)
            {
                _controlStringLabel = GetTemplateChild(XPART_EDITOR_CONTROL_STRING_LABEL) as Label;
            }
            if (_controlStringText == null)
            {
                _controlStringText = GetTemplateChild(XPART_EDITOR_CONTROL_STRING) as TextBox;
            }
            if (_controlStringClose == null)
            {
                _controlStringClose = GetTemplateChild(XPART_EDITOR_CONTROL_STRING_CLOSE) as Button;
            }

            if (_titleGenString == null)
            {
                _titleGenString = GetTemplateChild(XPART_EDITOR_GENERATE_CONTROL_STRING) as Button;
            }

            base.OnApplyTemplate();

            if (_controlStringDisplay != null)
            {
                // The string overlay starts hidden and is only shown after a string has been
                // generated.
                _controlStringDisplay.Visibility = Visibility.Hidden;
            }

            if (_controlStringLabel != null)
            {
                _controlStringLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLT_ID_CONTROL_THIRD_PARTY_STRING);
            }

            if (_controlStringClose != null)
            {
                _controlStringClose.Click += new RoutedEventHandler(controlStringDisplayCloseHandler);
                _controlStringClose.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLT_ID_CLOSE);
            }

            if (_titleGenString != null)
            {
                _titleGenString.Click += new RoutedEventHandler(genControlStringHandler);
                // Generating a string is offered only outside editing mode.
                _titleGenString.Visibility = (_editing == true) ? Visibility.Hidden : Visibility.Visible;
                _titleGenString.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLT_ID_CONTROL_GEN_THIRD_PARTY_STRING);
            }

            return;
        }

        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);

            if (_editorGrid != null)
            {
                // Both settings read _editing after the base call, so they follow the state the
                // base leaves: light gray while editing, black otherwise.
                _editorGrid.Background = (_editing == true) ? (Brush)_editingColor : Brushes.Black;
            }

            if (_titleGenString != null)
            {
                _titleGenString.Visibility = (_editing == true) ? Visibility.Hidden : Visibility.Visible;
            }
        }


        public override void SetEditorInFocus(bool focus)
        {
            base.SetEditorInFocus(focus);

            bool readOnly = false;
            //disable tree
            if (_editingContainer != null)
            {
                // A read-only container keeps the control tree hidden so no components can be
                // dragged onto it.
                if (_editingContainer.IsReadOnly())
                {
                    readOnly = true;
                }
            }

            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);

            // The control tree is the only tree shown here, and only when neither controlling nor
            // read-only is set.
            ControlCompTree.SetTreeVisible((_controlling == false && readOnly == false) ? true : false);

            PresetCompTree.SetTreeVisible(false);
        }


        //Button Handler
        private void genControlStringHandler(Object sender, RoutedEventArgs e)
        {
            string controlString = null;

            if (_currentPanel == null)
                return;

            // The panel fills controlString through the ref argument; on failure the user sees an
            // error and the overlay stays as it was.
            if (_currentPanel.GenerateThirdPartyControlString(ref controlString) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuConsoleCustomPageEditor->getControlStringHandler: Error generating Control String");
                EvlerioWindowsUtility.ShowErrorMessageBox("Error Generating 3rd Party Control String");
                return;
            }

            // If either overlay part is missing from the template, the generated string is not
            // displayed.
            if (_controlStringDisplay != null && _controlStringText != null)
            {
                _controlStringText.Text = controlString;
                _controlStringDisplay.Visibility = Visibility.Visible;
            }

            return;
        }

        private void controlStringDisplayCloseHandler(Object sender, RoutedEventArgs e)
        {
            if (_controlStringDisplay != null)
            {
                // Closing only hides the overlay; the text box keeps the last generated string
                // until the next generation overwrites it.
                _controlStringDisplay.Visibility = Visibility.Hidden;
            }
        }
    }
}
