/*
 * Reads a panel application from an XML file and writes it back. LoadPanelApplicationXML picks the
 * first EVLERIO/PANEL_APPLICATION node and hands it to LoadXML. LoadXML builds a component for
 * each DEVICE_SIGNATURE and IMAGE_SIGNATURE child through ComponentFactory, adds them to the base
 * component list, and keeps one NEUPANEL_PC_DEVICE child apart in _pcDevice.
 * SavePanelApplicationXML writes a header, this element through UpdateXML and a footer into a
 * temporary file, then moves it over the target. The typed getters filter the shared
 * _componentList by runtime type.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using System.IO;
using System.Collections;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Containers
{
    #region Panel Application Container Classes

    public class PanelApplicationContainer : EvlerioBaseContainer
    {
        /// <summary>
        /// Element name that UpdateXML opens and closes; the load path selects the same name under
        /// EVLERIO.
        /// </summary>
        public const string XML_APPLICATION_NODE = "PANEL_APPLICATION";
        private const string XML_NAME = "NAME";

        /// <summary>
        /// The PC device is held only here and is never passed to addComponent, so the signature
        /// getters never return it. It is set by LoadXML or SetPCDevice, and UpdateXML writes it
        /// only when it is non-null.
        /// </summary>
        private NeuPanelPCDeviceContainer _pcDevice = null;

        public PanelApplicationContainer() : base()
        {
        }

        /// <summary>
        /// Adds no setup of its own; it returns whatever the base initialization returns.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container,
                                        EvlerioUniqueObjectID16bits idChecker,
                                        EvlerioUniqueObjectName nameChecker,
                                        EvlerioUniqueObjectID32bits linkChecker)
        {
            if (base.Initialize(container, idChecker, nameChecker, linkChecker) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Failures are logged and never thrown. A missing file leaves _filename and _name
        /// unchanged, while a parse error leaves _filename set and _name unchanged.
        /// </summary>
        public void LoadPanelApplicationXML(String filename)
        {
            XPathDocument xdoc = null;
            XPathNavigator nav = null;
            XPathNavigator appNode = null;
            XPathNodeIterator appNI = null;

            if (filename == null || filename == "" || File.Exists(filename) == false)
            {
                EvlerioLogger.Log(2, 
                                  String.Format("PanelApplicationContainer->LoadPanelApplicationXML: " +
                                                 "Panel Application file \"{0}\" not found!", filename));
                return;
            }

            // Set before parsing, so a later SavePanelApplicationXML(null) reuses this path even
            // if the load below fails.
            this._filename = filename;
            
            try
            {
                xdoc = new XPathDocument(this._filename);
                nav = xdoc.CreateNavigator();

                // Only the first PANEL_APPLICATION under EVLERIO is loaded; any further matches
                // are ignored.
                appNI = nav.Select("EVLERIO/PANEL_APPLICATION");

                if (appNI.MoveNext() == true)
                {
                    // The clone gives LoadXML its own navigator fixed on the node, independent of
                    // the iterator.
                    appNode = appNI.Current.Clone();
                    LoadXML(appNode);
                }

                // Reached only if parsing and LoadXML did not throw; for example, "Lobby.appxml"
                // gives the name "Lobby".
                this._name = Path.GetFileNameWithoutExtension(this._filename);
            }
            catch (Exception e)
            {
                String errmsg;

                if (e != null)
                {
                    errmsg = e.Message;
                }
                else
                {
                    errmsg = "Null Exception e";
                }

                EvlerioLogger.Log(2, 
                                 String.Format("PanelApplicationContainer->LoadPanelApplicationXML: Load Error {0}",
                                 errmsg));
            }
        }

        /// <summary>
        /// A non-null argument replaces the stored path, and null keeps the previous one. If the
        /// path is still empty, the user is asked with a save dialog. Returns false when the dialog
        /// is cancelled or writing fails.
        /// </summary>
        public Boolean SavePanelApplicationXML(String filename)
        {
            String tempFileName;
            FileStream fs;
            String errmsg;
            SaveFileDialog ofd = new SaveFileDialog();

            if (filename != null)
            {
                _filename = filename;
            }

            if (_filename == null || _filename == "")
            {
                ofd.DefaultExt = ".appxml";
                ofd.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                ofd.Filter = "Panel Application File (.appxml)|*.appxml";

                // ShowDialog returns a nullable bool; cancelling yields false, which clears
                // _filename so the empty check below rejects the save.
                if (ofd.ShowDialog().Value == true)
                {
                    _filename = ofd.FileName;
                }
                else
                {
                    _filename = null;
                }
            }

            if (_filename == null || _filename == String.Empty)
            {
                EvlerioLogger.Log(2, 
                                 String.Format("PanelApplicationContainer->SavePanelApplicationXML: Panel Application file \"{0}\" is empty. Panel Application NOT saved!", _filename));
                return false;
            }

            _name = Path.GetFileNameWithoutExtension(_filename);
            tempFileName = _filename + "_temp";
            try
            {
                fs = File.Open(tempFileName, FileMode.Create);
                EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_APPLICATION_XML);
                UpdateXML(fs, true, false);
                EvlerioXMLFile.WriteXMLFooter(fs);
                fs.Close();

                if (File.Exists(_filename) == true)
                {
                    File.Delete(_filename);
                }
                if (File.Exists(tempFileName) == true)
                {
                    File.Move(tempFileName, _filename);
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    errmsg = e.Message;
                }
                else
                {
                    errmsg = "Null Exception e";
                }

                EvlerioLogger.Log(2, 
                                 String.Format("PanelApplicationContainer->SavePanelApplicationXML: Save Error {0}", errmsg));
                return false;
            }

            return true;
        }
        #region XML Loading and Update

        /// <summary>
        /// The base loads its own data first. Signature children are then built in document order,
        /// device signatures before image signatures, and appended with addComponent. For the PC
        /// device only the first match is read.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator nodeNav = null;
            XPathNodeIterator nodeNI = null;
            XPathNavigator imageNav = null;
            XPathNodeIterator imageNI = null;
            XPathNavigator pcDeviceNav = null;
            XPathNodeIterator pcDeviceNI = null;

            UInt32 type;
            EvlerioComponent com;

            base.LoadXML(nav);

            // The "./" path matches only direct children of the given node.
            nodeNI = nav.Select("./DEVICE_SIGNATURE");

            while (nodeNI.MoveNext() == true)
            {
                nodeNav = nodeNI.Current.Clone();

                type = this.GetXMLObjectType(nodeNav);
                // The element's type code chooses the component class. The cast throws if the
                // factory returns a non-EvlerioComponent.
                com = (EvlerioComponent)ComponentFactory.CreateComponent(null, (EvlerioObjectType)type);
                com.LoadXML(nodeNav);

                addComponent(com);
            }

            imageNI = nav.Select("./IMAGE_SIGNATURE");

            while (imageNI.MoveNext() == true)
            {
                imageNav = imageNI.Current.Clone();

                type = this.GetXMLObjectType(imageNav);
                com = (EvlerioComponent)ComponentFactory.CreateComponent(null, (EvlerioObjectType)type);
                com.LoadXML(imageNav);

                addComponent(com);
            }

            pcDeviceNI = nav.Select("./NEUPANEL_PC_DEVICE");

            if (pcDeviceNI.MoveNext() == true)
            {
                pcDeviceNav = pcDeviceNI.Current.Clone();

                type = this.GetXMLObjectType(pcDeviceNav);
                com = (EvlerioComponent)ComponentFactory.CreateComponent(null, (EvlerioObjectType)type);
                com.LoadXML(pcDeviceNav);

                // If the factory produces some other type, the loaded object is dropped and
                // _pcDevice keeps its previous value.
                if (com is NeuPanelPCDeviceContainer)
                {
                    _pcDevice = (NeuPanelPCDeviceContainer)com;
                }
            }
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // basecontainer load XML attribute
            base.LoadXMLAttribute(nav);
        }

        public override void UpdateXML(FileStream fs, Boolean fullPreset, Boolean fullControl)
        {
            String xmlString;

            // The start tag is left open here; the base call writes what follows it, and the
            // closing tag comes after the PC device.
            xmlString = String.Format("<{0}", XML_APPLICATION_NODE);
            EvlerioUtility.FileAddText(fs, xmlString);
            
            // basecontainer write XML code
            base.UpdateXML(fs, fullPreset, fullControl);

            // children write XML code
            if (_pcDevice != null)
            {
                _pcDevice.UpdateXML(fs, fullPreset, fullControl);
            }

            xmlString = String.Format("</{0}>\n", XML_APPLICATION_NODE);
            EvlerioUtility.FileAddText(fs, xmlString);
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            // base container write XML attribute
            base.UpdateXMLAttributes(fs);
        }

        /// <summary>
        /// Appends every non-null value without clearing earlier components. Each key must be a
        /// boxed UInt16 and each value an EvlerioComponent, or the casts throw.
        /// </summary>
        public void UpdateDeviceSignature(Hashtable deviceSignatureList)
        {
            if (deviceSignatureList == null || deviceSignatureList.Count <= 0)
            {
                return;
            }

            foreach (UInt16 key in deviceSignatureList.Keys)
            {
                if (deviceSignatureList[key] != null)
                {
                    addComponent((EvlerioComponent)deviceSignatureList[key]);
                }
            }
        }

        /// <summary>
        /// Same as UpdateDeviceSignature, but the keys must be strings.
        /// </summary>
        public void UpdateImageSignature(Hashtable imageSignatureList)
        {
            if (imageSignatureList == null || imageSignatureList.Count <= 0)
            {
                return;
            }

            foreach (String key in imageSignatureList.Keys)
            {
                if (imageSignatureList[key] != null)
                {
                    addComponent((EvlerioComponent)imageSignatureList[key]);
                }
            }
        }

        #endregion

        public NeuPanelPCDeviceContainer GetPCDevice()
        {
            return _pcDevice;
        }

        /// <summary>
        /// Counts in one pass and fills in a second, so the array is exactly sized; for example,
        /// [device, image, device] gives 2 entries. Returns null when the component list is null or
        /// empty, but an empty array when components exist and none are device signatures.
        /// </summary>
        public EvlerioDeviceSignature[] GetDeviceSignatureList()
        {
            int i;
            EvlerioDeviceSignature[] list;

            if (_componentList == null || _componentList.Count <= 0)
            {
                return null;
            }

            i = 0;
            foreach (EvlerioComponent refObj in _componentList)
            {
                if (refObj is EvlerioDeviceSignature)
                {
                    ++i;
                }
            }
            list = new EvlerioDeviceSignature[i];
            i = 0;
            foreach (EvlerioComponent refObj in _componentList)
            {
                if (refObj is EvlerioDeviceSignature)
                {
                    list[i++] = (EvlerioDeviceSignature)refObj;
                }
            }

            return list;
        }

        /// <summary>
        /// Mirrors GetDeviceSignatureList for image signatures, including null for an empty list
        /// and an empty array when no component matches.
        /// </summary>
        public EvlerioImageSignature[] GetImageSignatureList()
        {
            int i;
            EvlerioImageSignature[] list;

            if (_componentList == null || _componentList.Count <= 0)
            {
                return null;
            }

            i = 0;
            foreach (EvlerioComponent refObj in _componentList)
            {
                if (refObj is EvlerioImageSignature)
                {
                    ++i;
                }
            }
            list = new EvlerioImageSignature[i];
            i = 0;
            foreach (EvlerioComponent refObj in _componentList)
            {
                if (refObj is EvlerioImageSignature)
                {
                    list[i++] = (EvlerioImageSignature)refObj;
                }
            }

            return list;
        }

        /// <summary>
        /// Passing null removes the PC device from what UpdateXML writes.
        /// </summary>
        public void SetPCDevice(NeuPanelPCDeviceContainer pcDevice)
        {
            _pcDevice = pcDevice;
        }

        #endregion
    }
}
