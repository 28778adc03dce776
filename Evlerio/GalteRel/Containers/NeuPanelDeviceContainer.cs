/*
 * A device container whose children are touch-panel containers. Panels can be added, found by ID
 * or name (a missing one is created), removed, and attached one at a time to the editor. For
 * runtime use, all panels are placed on a root canvas, and their DSP proxy mapping is switched on
 * or off together with the controlling state, which in turn follows the editing state. Compiling
 * runs each panel's compile in order to collect images and, when a panel application is given,
 * device and image signatures. Most methods cast every child to PanelContainer.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Xml.Schema;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Containers
{
    public class NeuPanelDeviceContainer : DeviceContainer
    {

        /// <summary>
        /// GetPanel(ushort) uses this name when it creates a panel for an unknown ID.
        /// </summary>
        const string DEFAULT_PANEL_NAME = "New Control Screen";

        /// <summary>
        /// Filled by CompileDevicePanel and cleared at the start of each compile. After a failed
        /// compile it holds only the images from panels compiled before the failure.
        /// </summary>
        protected ArrayList _compiledPanelImages = new ArrayList();

        /// <summary>
        /// The panel attached to the editor, or null. It is cleared when that panel is detached or
        /// removed.
        /// </summary>
        private PanelContainer _currentPanel;

        public NeuPanelDeviceContainer () : base() {}

        public void InstantiateAllPanels(Canvas rootCanvas)
        {
            // With no panels, the canvas size is left untouched.
            if (_componentList == null || _componentList.Count <=0) return;
            //initialize the size of the root canvas first
            if (rootCanvas != null)
            {
                // The root canvas size is reset to zero before the panels are placed on it.
                rootCanvas.Width = 0;
                rootCanvas.Height = 0;
            }
            for (int i = 0; i < _componentList.Count; i++)
            {
                PanelContainer pan = (PanelContainer)_componentList[i];
                pan.InstantiateChildComponentUI(rootCanvas, null);        //initialize it in the correct position
                // Each panel is put into run mode: not editing, controlling, and with its DSP
                // proxy remapped with a null name and true.
                pan.SetEditingState(false);
                pan.SetControllingState(true);
                pan.RemapDSPProxy((string)null, true);
            }
        }

		#region public function Implementation

        public PanelContainer AddPanel(string name)
		{
            // Initialized with this container's ID, name and link checkers before it is named and
            // added. The result of Initialize is not checked.
            PanelContainer panel = (PanelContainer)createChildObject();
            panel.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            panel.SetName(name);
            addComponent(panel);
            invokeObjectModifiedCallback();

            return panel;
        }

        /// <summary>
        /// Signature tables are created only when panelApp is supplied; otherwise the panels
        /// receive null tables and nothing is sent back. Children that are not panels are skipped.
        /// The first failing panel ends the compile with its message.
        /// </summary>
        public bool CompileDevicePanel(PanelApplicationContainer panelApp, ref string message)
        {
			if(_componentList == null) 
			{
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelDeviceContainer->CompileDevicePanel: Cannot perform touch panel compile as panel not available");
				message = EvlerioLiteral.GetString(EvlerioLiteralID.ERROR_PANEL_NOT_AVAILABLE); 
				return false;
			}

            _compiledPanelImages.Clear();
            Hashtable myDevSignature, myImageSignature;
            if (panelApp != null)
            {
                myDevSignature = new Hashtable();
                myImageSignature = new Hashtable();
            }
            else
            {
                myDevSignature = null;
                myImageSignature = null;
            }
            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] != null && _componentList[i] is PanelContainer)
                {
                    PanelContainer destPanel = (PanelContainer)_componentList[i];
                    if (destPanel.CompilePanel(ref myDevSignature, ref myImageSignature, ref _compiledPanelImages, ref message) == false)
                    { 
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelDeviceContainer->CompileDevicePanel: Compile Failed");
						return false;
                    }
                }
            }
            if (panelApp != null)
            {
                panelApp.UpdateDeviceSignature(myDevSignature);
                panelApp.UpdateImageSignature(myImageSignature);
            }

            return true;
        }

        public void RemovePanel(PanelContainer panel)
        {
            // The panel's editor is detached before removal, and _currentPanel is cleared if it
            // pointed at this panel.
            if (_componentList == null || _componentList.Contains(panel) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelDeviceContainer->RemovePanel: Cannot locate panel to remove");
                return;
            }
            panel.DetachEditor();
            removeComponent(panel);
            if (panel == _currentPanel) _currentPanel = null;
            invokeObjectModifiedCallback();
        }

		#endregion

		#region overriden function

        public override bool CompileDeviceData()
        {
            string message = null;
            // Compiling without a panel application collects no signatures. A failure shows a
            // warning naming this container and the panel's message.
            if (CompileDevicePanel(null, ref message) == false)
            {
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_TOUCH_PANEL_FAILED), _name, message));
                return false;
            }
            return true;
        }

		#endregion

		#region User function
        public string[] GetPanelNames()
        {
            string[] ret;

            // Returns null, not an empty array, when there are no panels.
            if (_componentList.Count <= 0) return null;

            ret = new string[_componentList.Count];
            for (int i = 0; i < _componentList.Count; i++)
            {
                ret[i] = ((PanelContainer)_componentList[i]).GetObjectName();
            }
            return ret;
        }
        /// <summary>
        /// Get Panel Container with specific panel ID. if it does not exist, a new panel with the default name is added
        /// </summary>
        public PanelContainer GetPanel(ushort id)
        {
            // Every call with an unmatched id adds another panel with the default name.
            if (_componentList == null)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelDeviceContainer->GetPanel: Null panel or incorrect name");
                return null;
            }
            for (int itr = 0; itr < _componentList.Count; itr++)
            {
                if (((PanelContainer)_componentList[itr]).GetObjectComponentID() == id)
                {
                    return (PanelContainer)_componentList[itr];
                }
            }
            return AddPanel(DEFAULT_PANEL_NAME);
        }

        /// <summary>
        /// Get Panel Container with specific panel name. if it does not exist, a new panel with that name is added
        /// </summary>
        public PanelContainer GetPanel(string name)
        {
            // Names must match exactly, and the first match is returned. A name not found creates
            // a new panel with that name.
            if(_componentList == null || name == null || name == "") 
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelDeviceContainer->GetPanel: Null panel or incorrect name");
				return null;
			}
            for (int itr = 0; itr < _componentList.Count; itr++)
            {
                if(((PanelContainer)_componentList[itr]).GetObjectName() == name)
                {
                    return (PanelContainer)_componentList[itr];
                }
            }
            return AddPanel(name);
        }

        public void AttachPanelToEditor(string panelName)
        {
            // Because GetPanel creates missing panels, attaching an unknown name adds a panel. The
            // previous panel is detached first, even when it is the same panel.
            PanelContainer pan = GetPanel(panelName);
            if (pan != null)
            {
                if (_currentPanel != null)
                {
                    _currentPanel.DetachEditor();
                }
                _currentPanel = pan;
                _currentPanel.AttachEditor();
            }
        }

        public void DetachPanelFromEditor(string panelName)
        {
            // An unknown name also creates a panel here before detaching it.
            PanelContainer pan = GetPanel(panelName);
            if (pan != null)
            {
                pan.DetachEditor();
                if (pan == _currentPanel) _currentPanel = null;
            }
        }

        public override void SetControllingState(bool control)
        {
			base.SetControllingState (control);
            // Each panel's DSP proxy is remapped with a null name and the new control flag.
            if (_componentList.Count <= 0) return;

            for (int i = 0; i < _componentList.Count; i++)
            {
                ((PanelContainer)_componentList[i]).RemapDSPProxy((string)null, control);
            }
            
        }

        public void RemapDSPProxy(ushort deviceProjectID, ulong deviceID)
        {
            // Forwards the device project ID and device ID to every panel.
            if (_componentList.Count <= 0) return;

            for (int i = 0; i < _componentList.Count; i++)
            {
                ((PanelContainer)_componentList[i]).RemapDSPProxy(deviceProjectID, deviceID);
            }

        }



        public override void SetEditingState(bool edit)
        {
            bool changed = false;
            // The comparison uses the state before the base call. Controlling is switched only on
            // a real change: leaving edit mode turns controlling on, and calling again with the
            // same value does nothing more.
            changed = !(edit == _editing);
            base.SetEditingState(edit);
            if (changed) SetControllingState(!edit);
        }
        
		#endregion

    }


}
