/*
 * Keeps a diagram component's connection pins in two arrays, one for inputs and one for outputs,
 * sized from a definition's per-type pin counts and the adjustable numbers of input and output
 * groups. Each array has three sections: fixed component pins, then one block per input group,
 * then one block per output group. reconstructIOPointsArray resizes these sections and keeps the
 * pins that still fit, and reCreateIOObjects creates pins for the empty slots. Most operations,
 * such as XML load and save, selection, editing, bounding box, bill-of-materials rows and link
 * lookup, pass through to the pins, and links are reached only through output pins. Output pins'
 * editing and link events are forwarded as this component's events, and a group-count change
 * copied by EvlerioObjectClone is applied on the next RefreshObject.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// Subclasses can override reconstructIOPointsArray, EvlerioIOClone, CheckLinkLoop, the Locate*
    /// name methods and the label-change hooks. The pin helpers addIOPoints, removeIOPoints and
    /// reCreateIOObjects are private.
    /// </summary>
    public class EvlerioConnectivityComponent : EvlerioPopupMenuComponent
    {
        /// <summary>
        /// Number of input groups and output groups. Each group repeats the definition's per-group
        /// pin set, so these counts multiply the IN_GROUP and OUT_GROUP section sizes in
        /// reconstructIOPointsArray.
        /// </summary>
        protected uint _numInputGroup;
        protected uint _numOutputGroup;

        /// <summary>
        /// Cached section lengths of the two pin arrays, counted in pins, not groups. _inputPoints
        /// holds _numCompIn component pins, then _numInGroupIn in-group pins, then _numOutGroupIn
        /// out-group pins, and _outputPoints is laid out the same way with the Out counts.
        /// reconstructIOPointsArray compares fresh totals against these to decide whether to
        /// rebuild, so they must only change together with the arrays.
        /// </summary>
        protected uint _numCompIn;
        protected uint _numCompOut;
        protected uint _numInGroupIn;
        protected uint _numInGroupOut;
        protected uint _numOutGroupIn;
        protected uint _numOutGroupOut;

        /// <summary>
        /// Pin arrays indexed by the section layout above. Slots can be null between a rebuild and
        /// reCreateIOObjects, which is why most loops here skip null entries.
        /// </summary>
        protected EvlerioIO[] _inputPoints;
        protected EvlerioIO[] _outputPoints;

        /// <summary>
        /// Attribute names written by UpdateXMLAttributes and read by LoadXMLAttribute.
        /// </summary>
        private const string XML_NUM_INPUT = "NUM_IN";
        private const string XML_NUM_OUTPUT = "NUM_OUT";
        private const string XML_NUM_INPUT_POINTS = "NUM_IN_IO";
        private const string XML_NUM_OUTPUT_POINTS = "NUM_OUT_IO";
        /// <summary>
        /// Upper bound on the grid steps taken by the GetNext*Position searches, so a crowded area
        /// ends the search instead of walking on.
        /// </summary>
        private const int MAX_LINK_SEARCH_COUNT = 100;

        /// <summary>
        /// Minimum height captured from _componentMinHeight in Initialize.
        /// calculateObjectSizeBoundary never lets the component shrink below it.
        /// </summary>
        private int _defaultMinHeight;
        /// <summary>
        /// Stamp of the last CheckLinkLoop walk that visited this component. A repeat visit with
        /// the same stamp returns at once.
        /// </summary>
        private long _linkLoopCheckID;
        /// <summary>
        /// Set by EvlerioObjectClone when the copied group counts differ from the target's.
        /// RefreshObject then rebuilds the pins, and reconstructIOPointsArray clears the flag.
        /// </summary>
        private bool _needReConstructIO;

        /// <summary>
        /// Raised with the output pin as sender when one of its links is created or deleted.
        /// ComponentLinkTypeChangeRequest is raised with this component as sender instead.
        /// </summary>
        public event ComponentLinkCreatedEventHandler ComponentLinkCreated;
        public event ComponentLinkDeletedEventHandler ComponentLinkDeleted;
        public event LinkTypeChangeRequestHandler ComponentLinkTypeChangeRequest;

        #region Public Functions

        /// <summary>
        /// Nothing is built here. The pin arrays are first sized in Initialize or LoadXML through
        /// reconstructIOPointsArray.
        /// </summary>
        public EvlerioConnectivityComponent()
        {
        }

        /// <summary>
        /// Cleans up each pin and drops both arrays before the base cleanup, so afterwards the
        /// null-guarded pin loops in this class do nothing.
        /// </summary>
        public override void Cleanup()
        {
            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Length; i++)
                {
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].Cleanup();
                        _inputPoints[i] = null;
                    }
                }
            }
            _inputPoints = null;

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Length; i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].Cleanup();
                        _outputPoints[i] = null;
                    }
                }
            }
            _outputPoints = null;

            base.Cleanup();
        }

        /// <summary>
        /// Runs the base initialization, settles the group counts from the definition, sizes and
        /// fills the pin arrays, then has the output pins reinitialize their links. Returns false
        /// only when the base initialization fails.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
                return false;

            // A group count that is already nonzero is kept. A zero count is replaced by the first
            // entry of the definition's group list, or stays zero when the definition gives no
            // list. Because the counts are uint, the <= 0 tests only catch zero.
            if (_compDef != null)
            {
                ushort[] groupList;
                groupList = (_compDef as ConnectivityComponentDefinition).GetInputGroupList();
                if (_numInputGroup <= 0)
                    _numInputGroup = (groupList != null) ? (uint)(groupList[0]) : 0;
                groupList = (_compDef as ConnectivityComponentDefinition).GetOutputGroupList();
                if (_numOutputGroup <= 0)
                    _numOutputGroup = (groupList != null) ? (uint)(groupList[0]) : 0;
                // When the definition ties outputs to inputs, the output group count is derived
                // whatever was chosen above. For example, 4 input groups with an offset of -1 give
                // 3 output groups.
                if ((_compDef as ConnectivityComponentDefinition).GetIsSameInputOutput())
                    _numOutputGroup = (uint)((long)_numInputGroup + (_compDef as ConnectivityComponentDefinition).GetInputOutputOffset());
            }

            // Captured before reconstructIOPointsArray, which calls calculateObjectSizeBoundary
            // when the UI already exists and can raise _componentMinHeight. Taking it afterwards
            // would turn the enlarged height into the floor.
            _defaultMinHeight = _componentMinHeight;
            reconstructIOPointsArray(_numInputGroup, _numOutputGroup);

            // Refresh all links association
            if (_outputPoints != null && _outputPoints.Count() > 0)
            {
                // Only output pins are asked to reinitialize links, matching the rest of the
                // class, where links are reached through outputs.
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                        _outputPoints[i].ReInitializeLinks();
                }
            }

            return true;
        }

        /// <summary>
        /// Pin UI is built under the same parent canvas and _rootGrid before the base component UI.
        /// The _uiInstantiated guard makes repeat calls do nothing. Pins created later get their UI
        /// from reconstructIOPointsArray, which checks the same flag.
        /// </summary>
        public override bool InstantiateUI(Canvas parent)
        {
            if (_uiInstantiated)
                return true;

            if (parent == null)
            {
                EvlerioLogger.Log(2, "EvlerioConnectivityComponent->InstantiateUI: parent canvas is null, cannot instantiate");
                return false;
            }

            reInstantiateIOUI(parent);
            if (!base.InstantiateUI(parent))
                return false;

            return true;
        }

        /// <summary>
        /// obj receives this component's state, and for the counts below it must be an
        /// EvlerioConnectivityComponent, because the cast throws InvalidCastException otherwise.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(2, "EvlerioConnectivityComponent->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            // Copies this component's group counts into the target and flags it to rebuild its
            // pins on its next RefreshObject if they differ. The pins themselves are copied
            // separately by EvlerioIOClone.
            EvlerioConnectivityComponent compObj = (EvlerioConnectivityComponent)obj;
            if ((compObj._numInputGroup != _numInputGroup) || (compObj._numOutputGroup != _numOutputGroup))
                compObj._needReConstructIO = true;
            compObj._numInputGroup = _numInputGroup;
            compObj._numOutputGroup = _numOutputGroup;
        }

        /// <summary>
        /// Copies pins from this component into comp by array position, after first resizing comp's
        /// arrays from comp's own group counts. EvlerioObjectClone should run first so that those
        /// counts equal this component's. Pairs are copied up to the shorter array. Output pins
        /// also clone their links, while input pins clone only their object state.
        /// </summary>
        public virtual void EvlerioIOClone(EvlerioConnectivityComponent comp)
        {
            comp.reconstructIOPointsArray(comp._numInputGroup, comp._numOutputGroup);

            int i;

            if (_outputPoints != null && comp._outputPoints != null)
            {
                for (i = 0; (i < _outputPoints.Length) && (i < comp._outputPoints.Length); i++)
                {
                    if (_outputPoints[i] != null && comp._outputPoints[i] != null)
                    {
                        _outputPoints[i].EvlerioObjectClone(comp._outputPoints[i]);
                        _outputPoints[i].EvlerioLinkClone(comp._outputPoints[i]);
                    }
                }
            }

            if (_inputPoints != null && comp._inputPoints != null)
            {
                for (i = 0; (i < _inputPoints.Length) && (i < comp._inputPoints.Length); i++)
                {
                    if (_inputPoints[i] != null && comp._inputPoints[i] != null)
                    {
                        _inputPoints[i].EvlerioObjectClone(comp._inputPoints[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the pin arrays from the current group counts before reading child elements, so
        /// that each OUT and IN element is applied to the pin at the same position. The k-th OUT
        /// element goes to the k-th output pin. Elements beyond the array are ignored, and pins
        /// without an element keep their freshly created state. This positional match relies on
        /// UpdateXML writing pins in array order.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            int i = 0;
            XPathNavigator tempnav = null;
            XPathNodeIterator nodeiter = null;
            XPathNavigator ionav = null;
            XPathNodeIterator ionodeiter = null;

            base.LoadXML(nav);

            reconstructIOPointsArray(_numInputGroup, _numOutputGroup);

            // Outputs are read first, in the same order UpdateXML writes them. The IN elements use
            // their own iterator, so the two sections are matched independently.
            nodeiter = nav.Select("./OUT");
            if (_outputPoints != null)
            {
                for (i = 0; (nodeiter.MoveNext()) && (i < _outputPoints.Length); i++)
                {
                    tempnav = nodeiter.Current.Clone();
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].LoadXML(tempnav);
                    }
                    else
                    {
                        EvlerioLogger.Log(2, "EvlerioConnecticityComponent->LoadXML: Output point object missing error");
                    }
                }
            }

            ionodeiter = nav.Select("./IN");
            if (_inputPoints != null)
            {
                for (i = 0; (ionodeiter.MoveNext()) && (i < _inputPoints.Length); i++)
                {
                    ionav = ionodeiter.Current.Clone();
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].LoadXML(ionav);
                    }
                    else
                    {
                        EvlerioLogger.Log(2, "EvlerioConnecticityComponent->LoadXML: Input point object missing error");
                    }
                }
            }
        }

        /// <summary>
        /// A missing or empty attribute leaves the current count unchanged. Text that is not a
        /// valid unsigned 32-bit number makes Convert.ToUInt32 throw FormatException or
        /// OverflowException.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string tempstr;
            base.LoadXMLAttribute(nav);

            tempstr = nav.GetAttribute(XML_NUM_INPUT, string.Empty);
            if (tempstr != null && tempstr != "")
            {
                _numInputGroup = Convert.ToUInt32(tempstr);
            }

            tempstr = nav.GetAttribute(XML_NUM_OUTPUT, string.Empty);
            if (tempstr != null && tempstr != "")
            {
                _numOutputGroup = Convert.ToUInt32(tempstr);
            }

            tempstr = nav.GetAttribute(XML_NUM_INPUT_POINTS, string.Empty);
            if (tempstr != null && tempstr != "")
            {
                Convert.ToUInt32(tempstr);
            }

            tempstr = nav.GetAttribute(XML_NUM_OUTPUT_POINTS, string.Empty);
            if (tempstr != null && tempstr != "")
            {
                Convert.ToUInt32(tempstr);
            }
        }

        /// <summary>
        /// After the component's own content, writes every output pin and then every input pin, in
        /// array order. LoadXML reads them back by that same position.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            base.UpdateXML(fs, fullPreset, fullControl);

            int i;
            if (_outputPoints != null && _outputPoints.Count() > 0)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    _outputPoints[i].UpdateXML(fs, fullPreset, fullControl);
                }
            }

            if (_inputPoints != null && _inputPoints.Count() > 0)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    _inputPoints[i].UpdateXML(fs, fullPreset, fullControl);
                }
            }
        }

        /// <summary>
        /// Appends the counts as attributes of the element being written. For example, 2 input
        /// groups, 3 output groups, 8 input pins and 9 output pins give NUM_IN="2" NUM_OUT="3"
        /// NUM_IN_IO="8" NUM_OUT_IO="9". A pin-count attribute is left out when its array is null.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string tempstr;

            base.UpdateXMLAttributes(fs);

            tempstr = string.Format(" {0}=\"{1}\"", XML_NUM_INPUT, _numInputGroup);
            tempstr += string.Format(" {0}=\"{1}\"", XML_NUM_OUTPUT, _numOutputGroup);

            if (_inputPoints != null)
                tempstr += string.Format(" {0}=\"{1}\"", XML_NUM_INPUT_POINTS, _inputPoints.Count());
            if (_outputPoints != null)
                tempstr += string.Format(" {0}=\"{1}\"", XML_NUM_OUTPUT_POINTS, _outputPoints.Count());
            EvlerioUtility.FileAddText(fs, tempstr);
        }

        /// <summary>
        /// Writes this component's bill-of-materials rows into the table: one row per system-wired
        /// input pin, a fallback row when there are none, and a closing blank row. All six columns
        /// are set before each WriteTableRow because strRow is reused from row to row.
        /// </summary>
        public override void PrintBOM(FileStream fs)
        {
            string[] strRow = new string[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COLUMN_NON];
            string tempPinStr, tempCableType, tempCableID, compName, modelName;
            int compCount = 0;

            // Without a definition, both the maker and the model print as Unknown. Otherwise a
            // nonempty override model is appended in parentheses to the description, as in "Desc
            // (Override)", and an empty manufacturer also becomes Unknown.
            if (_compDef == null)
            {
                compName = "Unknown";
                modelName = "Unknown";
            }
            else
            {
                if (_overrideModel != null && _overrideModel != "")
                    modelName = _compDef.GetDescription() + " (" + _overrideModel + ")";
                else
                    modelName = _compDef.GetDescription();

                compName = GetManufacturer();
                if (compName == null || compName == "")
                    compName = "Unknown";
            }

            // With no input array at all, the component still gets one row, labelled None, rather
            // than the no-connection label used further down.
            if (_inputPoints == null)
            {
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTID] = "1";
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTNAME] = compName;
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_DEVICEMODEL] = modelName;
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_IOLABEL] = "None";
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLETYPE] = "";
                strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLEID] = "";
                WordDocWriter.WriteTableRow(fs, strRow, 20, false, false, false, 0, 12);
            }
            else
            {
                for (int i = 0; i < _inputPoints.Count(); i++)
                {
                    // Only SystemIO inputs of the three system types are counted. compCount
                    // numbers these rows from 1, and the I/O label text is chosen by point type.
                    if (_inputPoints[i] != null && _inputPoints[i] is SystemIO)
                    {
                        // Count only wires to component inputs
                        if (_inputPoints[i]._pointType == IOPointType.SYSTEM_AUDIO ||
                            _inputPoints[i]._pointType == IOPointType.SYSTEM_LOGIC ||
                            _inputPoints[i]._pointType == IOPointType.SYSTEM_CONTROL)
                        {
                            compCount++;

                            if (_inputPoints[i]._pointType == IOPointType.SYSTEM_AUDIO)
                                tempPinStr = string.Format("{0} - ({1})", compCount, EvlerioLabelText.GetLabel(EvlerioLabelTextID.GRP_MOD_COMP_IN));
                            else if (_inputPoints[i]._pointType == IOPointType.SYSTEM_LOGIC)
                                tempPinStr = string.Format("{0} - ({1})", compCount, EvlerioLabelText.GetLabel(EvlerioLabelTextID.GRP_MOD_GRP_IN));
                            else if (_inputPoints[i]._pointType == IOPointType.SYSTEM_CONTROL)
                                tempPinStr = string.Format("{0} - ({1})", compCount, EvlerioLabelText.GetLabel(EvlerioLabelTextID.GRP_MOD_COMP_OUT));
                            else
                                tempPinStr = "";

                            // Cable type and cable ID come from the pin itself and fill the last
                            // two columns of the row.
                            tempCableType = (_inputPoints[i] as SystemIO).GetCableType();
                            tempCableID = (_inputPoints[i] as SystemIO).GetCableID();


                            // If a wire segment is not connected, display its connection status
                            if (!_inputPoints[i].IsConnected())
                                tempPinStr += " " + EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOM_NOTCONNECTED);

                            // Only the first counted pin carries the ID, maker and model, so the
                            // component's later pins appear as continuation rows beneath it.
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTID] = (compCount == 1) ? "1" : "";
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTNAME] = (compCount == 1) ? compName : "";
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_DEVICEMODEL] = (compCount == 1) ? modelName : "";
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_IOLABEL] = tempPinStr;
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLETYPE] = tempCableType;
                            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLEID] = tempCableID;
                            WordDocWriter.WriteTableRow(fs, strRow, 20, false, false, false, 0, 12);
                        }
                    }
                }

                if (compCount <= 0)
                {
                    // If this component does not have any input wires, at least display
                    // the component/model combo in the BOM
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTID] = "1";
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTNAME] = compName;
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_DEVICEMODEL] = modelName;
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_IOLABEL] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOM_NOCONNECTION);
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLETYPE] = "";
                    strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLEID] = "";
                    WordDocWriter.WriteTableRow(fs, strRow, 20, false, false, false, 0, 12);
                }
            }

            // Every component gets a blank row
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTID] = "";
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_COMPONENTNAME] = "";
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_DEVICEMODEL] = "";
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_IOLABEL] = "";
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLETYPE] = "";
            strRow[(int)WordDocWriter.BOM_COLUMN_NUM.BOM_CABLEID] = "";
            // This closing spacer row is the only one that passes true as the sixth argument.
            // Every content row above passes false.
            WordDocWriter.WriteTableRow(fs, strRow, 20, false, false, true, 0, 12);
        }

        /// <summary>
        /// Grows the box held in the ref arguments. Output pins are added only when includeLink is
        /// set, since links are reached through output pins, as in LocateLink.
        /// </summary>
        public override void CalculateBoundingBox(ref int x1, ref int y1, ref int x2, ref int y2, bool includeLink)
        {
            base.CalculateBoundingBox(ref x1, ref y1, ref x2, ref y2, includeLink);

            if (includeLink && _outputPoints != null && _outputPoints.Count() > 0)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].CalculateBoundingBox(ref x1, ref y1, ref x2, ref y2, includeLink);
                    }
                }
            }
        }

        /// <summary>
        /// Works on one side only: IN selects the input pins, and any other value selects the
        /// output pins.
        /// </summary>
        public void ClearIOPointsDropReady(IOINOUT inout)
        {
            int i;

            if (inout == IOINOUT.IN)
            {
                if (_inputPoints != null)
                {
                    for (i = 0; i < _inputPoints.Count(); i++)
                    {
                        if (_inputPoints[i] != null)
                        {
                            _inputPoints[i].ClearDropReady();
                        }
                    }
                }
            }
            else
            {
                if (_outputPoints != null)
                {
                    for (i = 0; i < _outputPoints.Count(); i++)
                    {
                        if (_outputPoints[i] != null)
                        {
                            _outputPoints[i].ClearDropReady();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the array length, which counts null slots too, or 0 when the array does not
        /// exist.
        /// </summary>
        public int GetMaxIOPoints(IOINOUT inout)
        {
            if (inout == IOINOUT.IN)
            {
                if (_inputPoints == null)
                    return 0;
                else
                    return _inputPoints.Count();
            }
            else
            {
                if (_outputPoints == null)
                    return 0;
                else
                    return _outputPoints.Count();
            }
        }

        /// <summary>
        /// Makes two passes. The first counts selected non-null pins to size the result, and the
        /// second fills it in array order. Returns an empty array when nothing is selected, and
        /// null only when the chosen array does not exist.
        /// </summary>
        public EvlerioIO[] GetSelectedIOPointsIndex(IOINOUT inout)
        {
            EvlerioIO[] retV, tempIOs;
            int count;
            uint i;

            if (inout == IOINOUT.IN)
            {
                if (_inputPoints != null)
                {
                    i = 0;
                    count = 0;
                    for (; i < _inputPoints.Count(); i++)
                    {
                        if (_inputPoints[i] != null && _inputPoints[i].GetSelectState())
                        {
                            count++;
                        }
                    }

                    retV = new EvlerioIO[count];
                    tempIOs = _inputPoints;

                    i = 0;
                    count = 0;
                    for (; i < tempIOs.Count(); i++)
                    {
                        if (tempIOs[i] != null && tempIOs[i].GetSelectState())
                        {
                            retV[count] = tempIOs[i];
                            count++;
                        }
                    }
                    return retV;
                }
            }
            else
            {
                if (_outputPoints != null)
                {
                    i = 0;
                    count = 0;
                    for (; i < _outputPoints.Count(); i++)
                    {
                        if (_outputPoints[i] != null && _outputPoints[i].GetSelectState())
                        {
                            count++;
                        }
                    }

                    retV = new EvlerioIO[count];
                    tempIOs = _outputPoints;

                    i = 0;
                    count = 0;
                    for (; i < tempIOs.Count(); i++)
                    {
                        if (tempIOs[i] != null && tempIOs[i].GetSelectState())
                        {
                            retV[count] = tempIOs[i];
                            count++;
                        }
                    }
                    return retV;
                }
            }
            return null;
        }

        /// <summary>
        /// pointIndex is the raw array position across all three sections, not a per-type index. An
        /// out-of-range index or a missing array logs and returns null, and an in-range slot can
        /// still hold null.
        /// </summary>
        public EvlerioIO LocateIOPoint(IOINOUT inout, uint pointIndex)
        {
            if (inout == IOINOUT.IN)
            {
                if (_inputPoints == null || pointIndex >= _inputPoints.Count())
                {
                   EvlerioLogger.Log(2, string.Format("EvlerioConnectivityComponent->LocateInputPoint: Invalid input point index \"{0}\" for component \"{1}\"", pointIndex, _componentID));
                    return null;
                }

                return _inputPoints[pointIndex];
            }
            else
            {
                if (_outputPoints == null || pointIndex >= _outputPoints.Count())
                {
                    EvlerioLogger.Log(2, string.Format("EvlerioConnectivityComponent->LocateInputPoint: Invalid output point index \"{0}\" for component \"{1}\"", pointIndex, _componentID));
                    return null;
                }

                return _outputPoints[pointIndex];
            }
        }

        /// <summary>
        /// Searches the output pins in array order and returns the first link with the id. Input
        /// pins are not searched.
        /// </summary>
        public EvlerioLink LocateLink(uint id)
        {
            if (_outputPoints != null)
            {
                for (int i = 0; i < _outputPoints.Length; i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        EvlerioLink link = _outputPoints[i].LocateLink(id);
                        if (link != null)
                            return link;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Virtual defaults: no physical device ID (0), and both the device name and the IO name
        /// fall back to this component's own name.
        /// </summary>
        public virtual ulong LocateDevicePhysicalID()
        {
            return 0;
        }

        public virtual string LocateDeviceName()
        {
            return _name;
        }

        public virtual string LocateIOName()
        {
            return _name;
        }

        /// <summary>
        /// Asks every pin on both sides to disconnect. The arrays and their pins stay in place.
        /// </summary>
        public void DisconnectIO()
        {
            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].DisconnectIO();
                    }
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].DisconnectIO();
                    }
                }
            }
        }

        /// <summary>
        /// Matches output pins by group type, group index and point index, so more than one pin can
        /// match. Each match gets the label and then passes it on through its own
        /// PropergatePinLabel.
        /// </summary>
        public void PropergatePinLabel(string labelText, IOGroupType groupType, uint groupIndex, uint pointIndex)
        {
            if (_outputPoints == null || _outputPoints.Count() <= 0)
                return;

            for (int i = 0; i < _outputPoints.Count(); i++)
            {
                if ((_outputPoints[i] != null) && (_outputPoints[i]._groupType == groupType) && (_outputPoints[i]._groupIndex == groupIndex) && (_outputPoints[i]._pointIndex == pointIndex))
                {
                    _outputPoints[i].SetLabelText(labelText, true);
                    _outputPoints[i].PropergatePinLabel();
                }
            }
        }

        /// <summary>
        /// Only output pins reconnect or remap IDs, as links are reached through output pins.
        /// compList, and in the next method the ID arrays, are handed to each pin unchanged.
        /// </summary>
        public void ReconnectIO(ArrayList compList)
        {
            if (_outputPoints != null)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].ReconnectIO(compList);
                    }
                }
            }
        }

        public void RemapIOComponentID(ushort[] oldID, ushort[] newID)
        {
            if (_outputPoints != null)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].RemapIOComponentID(oldID, newID);
                    }
                }
            }
        }

        /// <summary>
        /// Both sides take part in rubber-band selection. Each pin checks the rectangle x1,y1 to
        /// x2,y2 itself and may add to selectedobjects or selectedIOs.
        /// </summary>
        public void MultiSelectIOLink(int x1, int y1, int x2, int y2, ArrayList selectedobjects, ArrayList selectedIOs)
        {
            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].MultiSelectObject(x1, y1, x2, y2, selectedobjects, selectedIOs);
                    }
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].MultiSelectObject(x1, y1, x2, y2, selectedobjects, selectedIOs);
                    }
                }
            }
        }

        #endregion


        #region Public Virtual Functions

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);
        }

        /// <summary>
        /// Applies a rebuild deferred by EvlerioObjectClone before refreshing.
        /// reconstructIOPointsArray clears _needReConstructIO first, so its own nested
        /// RefreshObject call does not rebuild again. Every pin is then marked modified so that its
        /// UI is redrawn with the component.
        /// </summary>
        public override void RefreshObject()
        {
            if (_needReConstructIO)
            {
                reconstructIOPointsArray(_numInputGroup, _numOutputGroup);
            }

            base.RefreshObject();

            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].MarkUIModified();
                        _inputPoints[i].RefreshObject();
                    }
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].MarkUIModified();
                        _outputPoints[i].RefreshObject();
                    }
                }
            }
        }

        /// <summary>
        /// These four checks serve the GetNext*Position searches. Each reports whether any pin on
        /// that side already uses the given coordinate, and stops at the first pin that does.
        /// </summary>
        public bool InputVerticalPositionUsed(int xPos)
        {
            if (_inputPoints != null && _inputPoints.Count() > 0)
            {
                for (int i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null && _inputPoints[i].VerticalPositionUsed(xPos))
                        return true;
                }
            }

            return false;
        }

        public bool InputHorizontalPositionUsed(int yPos)
        {
            if (_inputPoints != null && _inputPoints.Count() > 0)
            {
                for (int i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null && _inputPoints[i].HorizontalPositionUsed(yPos))
                        return true;
                }
            }

            return false;
        }

        public bool OutputVerticalPositionUsed(int xPos)
        {
            if (_outputPoints != null && _outputPoints.Count() > 0)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null && _outputPoints[i].VerticalPositionUsed(xPos))
                        return true;
                }
            }

            return false;
        }

        public bool OutputHorizontalPositionUsed(int xPos)
        {
            if (_outputPoints != null && _outputPoints.Count() > 0)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null && _outputPoints[i].HorizontalPositionUsed(xPos))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks outgoing links depth-first looking for sourceComp. The caller gives each walk a
        /// new checkID. A component reached again in the same walk returns true at once, which
        /// prevents revisits and stops cycles that do not involve sourceComp. Returns false as soon
        /// as this component is sourceComp or any output pin's walk returns false, and true
        /// otherwise. highlight is handed to the pins unchanged.
        /// </summary>
        public virtual bool CheckLinkLoop(EvlerioConnectivityComponent sourceComp, bool highlight, long checkID)
        {
            if (checkID == _linkLoopCheckID)
                return true;
            _linkLoopCheckID = checkID;

            if (sourceComp == this)
                return false;

            if (_outputPoints != null && _outputPoints.Count() > 0)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        if (!_outputPoints[i].CheckLinkLoop(sourceComp, highlight, checkID))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Selecting or deselecting the component first clears any per-pin selection, then sets the
        /// link start and stop markers on every pin to the new state.
        /// </summary>
        public override void SetSelectState(bool select)
        {
            base.SetSelectState(select);
            clearIOSelectionState();
            selectLinkStartStopPoint(select);
        }

        /// <summary>
        /// Only output pins receive the read-only state. Input pins are left as they are.
        /// </summary>
        public override void SetReadOnlyState(bool readOnly)
        {
            base.SetReadOnlyState(readOnly);
            if (_outputPoints != null)
            {
                for (int i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                        _outputPoints[i].SetReadOnlyState(readOnly);
                }
            }
        }

        /// <summary>
        /// Unlike the read-only state, the editing state goes to pins on both sides.
        /// </summary>
        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);

            int i;
            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                        _inputPoints[i].SetEditingState(edit);
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                        _outputPoints[i].SetEditingState(edit);
                }
            }
        }

        #endregion


        #region Protected Functions

        /// <summary>
        /// Output pins forward all editing, link and label events to this component, while input
        /// pins forward only label changes. removeIOPoints must unsubscribe exactly this set so
        /// that a discarded pin keeps no handler pointing here.
        /// </summary>
        private void addIOPoints(EvlerioIO ioPoint)
        {
            if (ioPoint._inout == IOINOUT.OUT)
            {
                ioPoint.ObjectSelected += IO_ObjectSelectedHandler;
                ioPoint.ObjectSpecialSelected += IO_ObjectSpecialSelectedHandler;
                ioPoint.ObjectMultiSelected += IO_ObjectMultiSelectedHandler;
                ioPoint.ObjectToggleSelected += IO_ObjectToggleSelectedHandler;
                ioPoint.ObjectModified += IO_ObjectModifiedHandler;
                ioPoint.ObjectDeleted += IO_ObjectDeletedHandler;
                ioPoint.ObjectUndoRequest += IO_ObjectUndoRequestHandler;
                ioPoint.ObjectDeleteRequest += IO_ObjectDeleteRequestHandler;
                ioPoint.ObjectResizeRequest += IO_ObjectResizeRequestHandler;
                ioPoint.IOLinkCreated += IO_LinkCreatedHandler;
                ioPoint.IOLinkDeleted += IO_LinkDeletedHandler;
                ioPoint.IOLinkTypeChangeRequest += IO_LinkTypeChangeRequestHandler;
            }
            ioPoint.IOLabelChanged += IO_LabelChangedHandler;
        }

        private void clearIOSelectionState()
        {
            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                        _inputPoints[i].SetSelectState(false);
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                        _outputPoints[i].SetSelectState(false);
                }
            }
        }

        /// <summary>
        /// The height fits 35 units plus 10 per row, where the rows are the taller component
        /// column, the taller group column and one spare. Example: component pins 2 in and 3 out,
        /// in-group 4 in and 6 out, out-group 0 in and 2 out give 35 + (3 + 6 + 1) * 10 = 135. The
        /// result never drops below _defaultMinHeight.
        /// </summary>
        protected override void calculateObjectSizeBoundary()
        {
            uint totalNumOfPins = 0;
            uint numOfPinsInGroup = 0;
            uint numOfPinsOutGroup = 0;
            uint minHeight = 0;

            base.calculateObjectSizeBoundary();

            totalNumOfPins = (_numCompIn > _numCompOut) ? _numCompIn : _numCompOut;
            numOfPinsInGroup = (_numInGroupIn > _numInGroupOut) ? _numInGroupIn : _numInGroupOut;
            numOfPinsOutGroup = (_numOutGroupIn > _numOutGroupOut) ? _numOutGroupIn : _numOutGroupOut;

            minHeight = 35 + ((totalNumOfPins + ((numOfPinsInGroup > numOfPinsOutGroup) ? numOfPinsInGroup : numOfPinsOutGroup) + 1) * 10);
            _componentMinHeight = (minHeight > _defaultMinHeight) ? (int)minHeight : _defaultMinHeight;
        }

        /// <summary>
        /// Every pin is made as a generic IO object by the factory, and reCreateIOObjects casts the
        /// result to EvlerioIO.
        /// </summary>
        protected override EvlerioBaseObject createChildObject()
        {
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_IO_GENERIC);
        }

        /// <summary>
        /// Resizes both pin arrays to the sizes implied by the definition and the requested group
        /// counts, while keeping the pins that still fit. In each of the three sections, the
        /// leading pins are kept, surplus pins are unsubscribed and cleaned up, and new slots are
        /// left null. reCreateIOObjects then fills the null slots, and the UI is refreshed when it
        /// already exists.
        /// </summary>
        protected virtual void reconstructIOPointsArray(uint numInGroup, uint numOutGroup)
        {
            uint i;
            uint totalNumCompIn = 0;
            uint totalNumCompOut = 0;
            uint totalNumInGroupIn = 0;
            uint totalNumInGroupOut = 0;
            uint totalNumOutGroupIn = 0;
            uint totalNumOutGroupOut = 0;
            EvlerioIO[] tempIO;

            // Loops over the nine point types 0 to 8 and sums the definition's per-type pin
            // counts. Component pins are one fixed set, while the in-group and out-group sums are
            // per group and are multiplied by the group counts below.
            for (i = 0; i < 9; i++)
            {
                totalNumCompIn += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.IN);
                totalNumCompOut += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.OUT);
            }
            totalNumInGroupIn = 0;
            totalNumInGroupOut = 0;
            for (i = 0; i < 9; i++)
            {
                totalNumInGroupIn += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.IN_GROUP, (IOPointType)i, IOINOUT.IN);
                totalNumInGroupOut += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.IN_GROUP, (IOPointType)i, IOINOUT.OUT);
            }
            // Example: 3 in-group input pins per group with numInGroup 2 give an in-group input
            // section of 6 pins.
            totalNumInGroupIn *= numInGroup;
            totalNumInGroupOut *= numInGroup;
            totalNumOutGroupIn = 0;
            totalNumOutGroupOut = 0;
            for (i = 0; i < 9; i++)
            {
                totalNumOutGroupIn += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.OUT_GROUP, (IOPointType)i, IOINOUT.IN);
                totalNumOutGroupOut += (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.OUT_GROUP, (IOPointType)i, IOINOUT.OUT);
            }
            totalNumOutGroupIn *= numOutGroup;
            totalNumOutGroupOut *= numOutGroup;

            // Rebuilds when a section length differs from its cached count, when the array length
            // disagrees with the new total, or when there is no array but pins are needed. When
            // nothing changed, the existing array is kept as it is.
            if (totalNumCompIn != _numCompIn || totalNumInGroupIn != _numInGroupIn || totalNumOutGroupIn != _numOutGroupIn ||
                ((_inputPoints != null && _inputPoints.Count() != totalNumCompIn + totalNumInGroupIn + totalNumOutGroupIn) ||
                 (_inputPoints == null && (totalNumCompIn + totalNumInGroupIn + totalNumOutGroupIn != 0))))
            {
                // Example of the copy: component section 2, in-group section shrinking from 6 to 3
                // pins, out-group section 4. New slots 0–1 take old 0–1, slots 2–4 take old 2–4,
                // and old 5–7 are cleaned up. Slots 5–8 take old 8–11, because each old section is
                // read at its old offset.
                tempIO = new EvlerioIO[totalNumCompIn + totalNumInGroupIn + totalNumOutGroupIn];

                i = 0;
                for (; i < totalNumCompIn; i++)
                {
                    // Pins beyond the old section length do not exist, so those new slots start
                    // out null.
                    tempIO[i] = (i < _numCompIn && _inputPoints != null) ? _inputPoints[i] : null;
                }

                // Surplus pins are unsubscribed before Cleanup so that their events no longer
                // reach this component.
                if (_numCompIn > totalNumCompIn)
                {
                    for (i = totalNumCompIn; i < _numCompIn; i++)
                    {
                        if (_inputPoints != null && _inputPoints[i] != null)
                        {
                            removeIOPoints(_inputPoints[i]);
                            _inputPoints[i].Cleanup();
                            _inputPoints[i] = null;
                        }
                    }
                }

                i = 0;
                for (; i < totalNumInGroupIn; i++)
                {
                    tempIO[totalNumCompIn + i] = (i < _numInGroupIn && _inputPoints != null) ? _inputPoints[_numCompIn + i] : null;
                }

                if (_numInGroupIn > totalNumInGroupIn)
                {
                    for (i = totalNumInGroupIn; i < _numInGroupIn; i++)
                    {
                        if (_inputPoints != null && _inputPoints[_numCompIn + i] != null)
                        {
                            removeIOPoints(_inputPoints[_numCompIn + i]);
                            _inputPoints[_numCompIn + i].Cleanup();
                            _inputPoints[_numCompIn + i] = null;
                        }
                    }
                }

                i = 0;
                for (; i < totalNumOutGroupIn; i++)
                {
                    tempIO[totalNumCompIn + totalNumInGroupIn + i] = (i < _numOutGroupIn && _inputPoints != null) ? _inputPoints[_numCompIn + _numInGroupIn + i] : null;
                }

                if (_numOutGroupIn > totalNumOutGroupIn)
                {
                    for (i = totalNumOutGroupIn; i < _numOutGroupIn; i++)
                    {
                        if (_inputPoints != null && _inputPoints[_numCompIn + _numInGroupIn + i] != null)
                        {
                            removeIOPoints(_inputPoints[_numCompIn + _numInGroupIn + i]);
                            _inputPoints[_numCompIn + _numInGroupIn + i].Cleanup();
                            _inputPoints[_numCompIn + _numInGroupIn + i] = null;
                        }
                    }
                }

                // The cached counts are updated only after all copying, because every read above
                // needs the old section offsets.
                _numCompIn = totalNumCompIn;
                _numInGroupIn = totalNumInGroupIn;
                _numOutGroupIn = totalNumOutGroupIn;

                _inputPoints = tempIO;
            }

            // Same rebuild for the output array, using the Out counts and the same three-section
            // copy.
            if (totalNumCompOut != _numCompOut || totalNumInGroupOut != _numInGroupOut || totalNumOutGroupOut != _numOutGroupOut ||
                ((_outputPoints != null && _outputPoints.Count() != totalNumCompOut + totalNumInGroupOut + totalNumOutGroupOut) ||
                 (_outputPoints == null && (totalNumCompOut + totalNumInGroupOut + totalNumOutGroupOut != 0))))
            {
                tempIO = new EvlerioIO[totalNumCompOut + totalNumInGroupOut + totalNumOutGroupOut];

                i = 0;
                for (; i < totalNumCompOut; i++)
                {
                    tempIO[i] = (i < _numCompOut && _outputPoints != null) ? _outputPoints[i] : null;
                }

                if (_numCompOut > totalNumCompOut)
                {
                    for (i = totalNumCompOut; i < _numCompOut; i++)
                    {
                        if (_outputPoints != null && _outputPoints[i] != null)
                        {
                            removeIOPoints(_outputPoints[i]);
                            _outputPoints[i].Cleanup();
                            _outputPoints[i] = null;
                        }
                    }
                }

                i = 0;
                for (; i < totalNumInGroupOut; i++)
                {
                    tempIO[totalNumCompOut + i] = (i < _numInGroupOut && _outputPoints != null) ? _outputPoints[_numCompOut + i] : null;
                }

                if (_numInGroupOut > totalNumInGroupOut)
                {
                    for (i = totalNumInGroupOut; i < _numInGroupOut; i++)
                    {
                        if (_outputPoints != null && _outputPoints[_numCompOut + i] != null)
                        {
                            removeIOPoints(_outputPoints[_numCompOut + i]);
                            _outputPoints[_numCompOut + i].Cleanup();
                            _outputPoints[_numCompOut + i] = null;
                        }
                    }
                }

                i = 0;
                for (; i < totalNumOutGroupOut; i++)
                {
                    tempIO[totalNumCompOut + totalNumInGroupOut + i] = (i < _numOutGroupOut && _outputPoints != null) ? _outputPoints[_numCompOut + _numInGroupOut + i] : null;
                }

                if (_numOutGroupOut > totalNumOutGroupOut)
                {
                    for (i = totalNumOutGroupOut; i < _numOutGroupOut; i++)
                    {
                        if (_outputPoints != null && _outputPoints[_numCompOut + _numInGroupOut + i] != null)
                        {
                            removeIOPoints(_outputPoints[_numCompOut + _numInGroupOut + i]);
                            _outputPoints[_numCompOut + _numInGroupOut + i].Cleanup();
                            _outputPoints[_numCompOut + _numInGroupOut + i] = null;
                        }
                    }
                }

                _numCompOut = totalNumCompOut;
                _numInGroupOut = totalNumInGroupOut;
                _numOutGroupOut = totalNumOutGroupOut;

                _outputPoints = tempIO;
            }

            // The group counts are stored even when neither array changed.
            _numInputGroup = numInGroup;
            _numOutputGroup = numOutGroup;

            // Cleared before the nested RefreshObject below. If the flag were left set,
            // RefreshObject would call back into this method and recurse.
            _needReConstructIO = false;

            // Fills null slots only, so existing pins keep their labels and positions. UI work is
            // skipped until the component has a UI, and InstantiateUI covers pins created before
            // then.
            reCreateIOObjects();
            if (_uiInstantiated)
            {
                reInstantiateIOUI(_parentCanvas);
                calculateObjectSizeBoundary();
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Walks the arrays in the same section order reconstructIOPointsArray uses and creates a
        /// pin for each null slot. Each pin is passed its group type, point type, side, index
        /// within its type, group index, array index (groupCounter) and a position slot (ioCount).
        /// If an array is shorter than the definition needs, the method logs and stops, leaving the
        /// later slots null.
        /// </summary>
        private void reCreateIOObjects()
        {
            uint i, j, k, ioCount, numOfPin, groupCounter;
            int counter;
            // inOutOffset decides which groups get pin labels from the definition, through the
            // counter logic below.
            int inOutOffset = (_compDef as ConnectivityComponentDefinition).GetInputOutputOffset();
            string pinLabelText;

            ioCount = 0;
            groupCounter = 0;

            for (i = 0; i < 9; i++)
            {
                numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.IN);
                for (j = 0; j < numOfPin; j++)
                {
                    if (_inputPoints == null || groupCounter >= _inputPoints.Length)
                    {
                        EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of Component Input points");
                        return;
                    }
                    
                    if (_inputPoints[groupCounter] == null)
                    {
                        _inputPoints[groupCounter] = (EvlerioIO)createChildObject();
                        pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.IN, j);
                        _inputPoints[groupCounter].Initialize(this, IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.IN, j, 0, groupCounter, ioCount, pinLabelText);
                        addIOPoints(_inputPoints[groupCounter]);
                    }

                    // Component pins take consecutive slots from 0 on each side.
                    ioCount += 1;
                    groupCounter += 1;
                }
            }

            // Group pins start below the taller component column. With 2 component inputs and 3
            // component outputs, group pins on both sides start at slot 3.
            ioCount = ((_numCompIn > _numCompOut) ? _numCompIn : _numCompOut);
            // counter starts at minus the offset and drops by one per group. A group whose counter
            // is negative gets null labels when the offset is nonzero. With offset -2 the counter
            // runs 1, 0, -1, and so on, so only the first two input groups are labelled. With a
            // positive offset, every input group is unlabelled.
            counter = inOutOffset * -1;
            for (i = 0; i < _numInputGroup; i++)
            {
                counter--;
                for (j = 0; j < 9; j++)
                {
                    numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.IN);
                    for (k = 0; k < numOfPin; k++)
                    {
                        if (_inputPoints == null || groupCounter >= _inputPoints.Length)
                        {
                            EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of In Group Input points");
                            return;
                        }

                        if (_inputPoints[groupCounter] == null)
                        {
                            _inputPoints[groupCounter] = (EvlerioIO)createChildObject();
                            if (inOutOffset != 0 && counter < 0)
                                pinLabelText = null;
                            else
                                pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.IN, k);
                            _inputPoints[groupCounter].Initialize(this, IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.IN, k, i, groupCounter, ioCount, pinLabelText);
                            addIOPoints(_inputPoints[groupCounter]);
                        }

                        ioCount += 1;
                        groupCounter += 1;
                    }
                }
                // After each group, pads the side with fewer pins so that the next group starts
                // level on both sides. With 2 input and 3 output in-group pins per group over 2
                // groups (4 against 6 pins), each input group adds (6 - 4) / 2 = 1 slot, so groups
                // on both sides start at base+0 and base+3.
                ioCount += ((_numInGroupIn > _numInGroupOut) ? 0 : (_numInGroupOut - _numInGroupIn)/_numInputGroup);
            }

            // Out-group pins restart from the same base slot as the in-group pins.
            ioCount = ((_numCompIn > _numCompOut) ? _numCompIn : _numCompOut);
            // Here counter starts at the offset itself, the mirror of the in-group case. With
            // offset 1 only the first output group is labelled, and with a negative offset none
            // are.
            counter = inOutOffset;
            for (i = 0; i < _numOutputGroup; i++)
            {
                counter--;
                for (j = 0; j < 9; j++)
                {
                    numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.IN);
                    for (k = 0; k < numOfPin; k++)
                    {
                        if (_inputPoints == null || groupCounter >= _inputPoints.Length)
                        {
                            EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of Out Group Input points");
                            return;
                        }

                        if (_inputPoints[groupCounter] == null)
                        {
                            _inputPoints[groupCounter] = (EvlerioIO)createChildObject();
                            if (inOutOffset != 0 && counter < 0)
                                pinLabelText = null;
                            else
                                pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.IN, k);
                            _inputPoints[groupCounter].Initialize(this, IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.IN, k, i, groupCounter, ioCount, pinLabelText);
                            addIOPoints(_inputPoints[groupCounter]);
                        }

                        ioCount += 1;
                        groupCounter += 1;
                    }
                }
                ioCount += ((_numOutGroupIn > _numOutGroupOut) ? 0 : (_numOutGroupOut - _numOutGroupIn) / _numOutputGroup);
            }


            // The output array is filled the same way. groupCounter and ioCount restart at 0
            // because it is a separate array.
            ioCount = 0;
            groupCounter = 0;
            for (i = 0; i < 9; i++)
            {
                numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.OUT);
                for (j = 0; j < numOfPin; j++)
                {
                    if (_outputPoints == null || groupCounter >= _outputPoints.Length)
                    {
                        EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of Component Output points");
                        return;
                    }

                    if (_outputPoints[groupCounter] == null)
                    {
                        _outputPoints[groupCounter] = (EvlerioIO)createChildObject();
                        pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.OUT, j);
                        _outputPoints[groupCounter].Initialize(this, IOGroupType.COMPONENT_GROUP, (IOPointType)i, IOINOUT.OUT, j, 0, groupCounter, ioCount, pinLabelText);
                        addIOPoints(_outputPoints[groupCounter]);
                    }

                    ioCount += 1;
                    groupCounter += 1;
                }
            }

            ioCount = ((_numCompIn > _numCompOut) ? _numCompIn : _numCompOut);
            // Output pins are labelled on the same groups as input pins, since counter follows the
            // same rule on both sides.
            counter = inOutOffset * -1;
            for (i = 0; i < _numInputGroup; i++)
            {
                counter--;
                for (j = 0; j < 9; j++)
                {
                    numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.OUT);
                    for (k = 0; k < numOfPin; k++)
                    {
                        if (_outputPoints == null || groupCounter >= _outputPoints.Length)
                        {
                            EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of In Group Output points");
                            return;
                        }

                        if (_outputPoints[groupCounter] == null)
                        {
                            _outputPoints[groupCounter] = (EvlerioIO)createChildObject();
                            if (inOutOffset != 0 && counter < 0)
                                pinLabelText = null;
                            else
                                pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.OUT, k);
                            _outputPoints[groupCounter].Initialize(this, IOGroupType.IN_GROUP, (IOPointType)j, IOINOUT.OUT, k, i, groupCounter, ioCount, pinLabelText);
                            addIOPoints(_outputPoints[groupCounter]);
                        }

                        ioCount += 1;
                        groupCounter += 1;
                    }
                }
                // Padding is computed from the output side here, so whichever side has fewer pins
                // per group is the one padded.
                ioCount += ((_numInGroupOut > _numInGroupIn) ? 0 : (_numInGroupIn - _numInGroupOut) / _numInputGroup);
            }

            ioCount = ((_numCompIn > _numCompOut) ? _numCompIn : _numCompOut);
            counter = inOutOffset;
            for (i = 0; i < _numOutputGroup; i++)
            {
                counter--;
                for (j = 0; j < 9; j++)
                {
                    numOfPin = (_compDef as ConnectivityComponentDefinition).GetComponentDimension(IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.OUT);
                    for (k = 0; k < numOfPin; k++)
                    {
                        if (_outputPoints == null || groupCounter >= _outputPoints.Length)
                        {
                            EvlerioLogger.Log(2, "EvlerioConnectivityComponent->reCreateIOObjects: Invalid number of Out Group Output points");
                            return;
                        }

                        if (_outputPoints[groupCounter] == null)
                        {
                            _outputPoints[groupCounter] = (EvlerioIO)createChildObject();
                            if (inOutOffset != 0 && counter < 0)
                                pinLabelText = null;
                            else
                                pinLabelText = (_compDef as ConnectivityComponentDefinition).GetComponentPinLabel(IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.OUT, k);
                            _outputPoints[groupCounter].Initialize(this, IOGroupType.OUT_GROUP, (IOPointType)j, IOINOUT.OUT, k, i, groupCounter, ioCount, pinLabelText);
                            addIOPoints(_outputPoints[groupCounter]);
                        }

                        ioCount += 1;
                        groupCounter += 1;
                    }
                }
                ioCount += ((_numOutGroupOut > _numOutGroupIn) ? 0 : (_numOutGroupIn - _numOutGroupOut) / _numOutputGroup);
            }
        }

        /// <summary>
        /// Gives every pin the parent canvas and _rootGrid before asking it to build its UI. Pins
        /// that already have a UI receive the same calls again.
        /// </summary>
        private void reInstantiateIOUI(Canvas parent)
        {
            int i;

            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                    {
                        _inputPoints[i].InitializeUIParent(parent, _rootGrid);
                        _inputPoints[i].InstantiateUI(parent, _rootGrid);
                    }
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                    {
                        _outputPoints[i].InitializeUIParent(parent, _rootGrid);
                        _outputPoints[i].InstantiateUI(parent, _rootGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the label of the targetIndex-th pin of targetType on the chosen side, counting from
        /// 0 and skipping null slots, to ioPoint's IO name. Example: for inputs [SYSTEM_AUDIO,
        /// SYSTEM_LOGIC, SYSTEM_AUDIO] with type SYSTEM_AUDIO and targetIndex 1, the pin at array
        /// position 2 is relabelled. An index past the last matching pin changes nothing.
        /// </summary>
        protected void updateIOLabel(EvlerioIO ioPoint, IOINOUT targetInOut, IOPointType targetType, int targetIndex)
        {
            int i;
            int j;
            EvlerioIO[] ioArray;

            if (ioPoint == null)
                return;

            if (targetInOut == IOINOUT.IN)
                ioArray = _inputPoints;
            else
                ioArray = _outputPoints;

            if (ioArray != null)
            {
                j = -1;
                for (i = 0; i < ioArray.Count(); i++)
                {
                    if (ioArray[i] != null && ioArray[i]._pointType == targetType)
                    {
                        j += 1;
                        if (j == targetIndex)
                        {
                            ioArray[i].SetLabelText(ioPoint.LocateIOName(), false);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact mirror of addIOPoints, called before a surplus pin is cleaned up in
        /// reconstructIOPointsArray.
        /// </summary>
        private void removeIOPoints(EvlerioIO ioPoint)
        {
            if (ioPoint._inout == IOINOUT.OUT)
            {
                ioPoint.ObjectSelected -= IO_ObjectSelectedHandler;
                ioPoint.ObjectSpecialSelected -= IO_ObjectSpecialSelectedHandler;
                ioPoint.ObjectMultiSelected -= IO_ObjectMultiSelectedHandler;
                ioPoint.ObjectToggleSelected -= IO_ObjectToggleSelectedHandler;
                ioPoint.ObjectModified -= IO_ObjectModifiedHandler;
                ioPoint.ObjectDeleted -= IO_ObjectDeletedHandler;
                ioPoint.ObjectUndoRequest -= IO_ObjectUndoRequestHandler;
                ioPoint.ObjectDeleteRequest -= IO_ObjectDeleteRequestHandler;
                ioPoint.ObjectResizeRequest -= IO_ObjectResizeRequestHandler;
                ioPoint.IOLinkCreated -= IO_LinkCreatedHandler;
                ioPoint.IOLinkDeleted -= IO_LinkDeletedHandler;
                ioPoint.IOLinkTypeChangeRequest -= IO_LinkTypeChangeRequestHandler;
            }
            ioPoint.IOLabelChanged -= IO_LabelChangedHandler;
        }

        private void selectLinkStartStopPoint(bool state)
        {
            int i;
            if (_inputPoints != null)
            {
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i] != null)
                        _inputPoints[i].SelectLinkStartStopPoint(state);
                }
            }

            if (_outputPoints != null)
            {
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i] != null)
                        _outputPoints[i].SelectLinkStartStopPoint(state);
                }
            }
        }

        /// <summary>
        /// Raised with this component as sender, whereas the link created and deleted events keep
        /// the pin as sender.
        /// </summary>
        protected void invokeComponentLinkTypeChangeRequestCallback(EvlerioLinkEditingEventArgs e)
        {
            if (ComponentLinkTypeChangeRequest != null)
                ComponentLinkTypeChangeRequest(this, e);
        }

        /// <summary>
        /// Empty hook for subclasses. IO_LabelChangedHandler has already filled in
        /// e._targetPointIndex when this runs.
        /// </summary>
        protected virtual void invokeComponentIOLabelChangedCallback(EvlerioIOEditingEventArgs e)
        {
        }

        /// <summary>
        /// Counts the pins of one point type on one side, and returns 0 when the array is missing
        /// or empty.
        /// </summary>
        protected int getNumberOfIOPoints(IOINOUT inout, IOPointType type)
        {
            int i, result;
            if (inout == IOINOUT.IN)
            {
                if (_inputPoints == null || _inputPoints.Count() <= 0)
                    return 0;

                result = 0;
                for (i = 0; i < _inputPoints.Count(); i++)
                {
                    if (_inputPoints[i]._pointType == type)
                        result += 1;
                }
                return result;
            }
            else
            {
                if (_outputPoints == null || _outputPoints.Count() <= 0)
                    return 0;

                result = 0;
                for (i = 0; i < _outputPoints.Count(); i++)
                {
                    if (_outputPoints[i]._pointType == type)
                        result += 1;
                }
                return result;
            }
        }

        /// <summary>
        /// Fills the caller's arrays in order with the remote end of each NETWORK_AUDIO point. It stops
        /// filling once the arrays are full, and entries past the number of network inputs are left
        /// unchanged. Both arrays must be non-null and of equal nonzero length.
        /// </summary>
        protected bool getRemoteSourceDeviceConnection(ref string[] remoteDeviceName, ref string[] remotePointName, ref string message)
        {
            int i, j;

            // Any failed precondition reports the generic error text through message and returns
            // false without touching the arrays.
            if (_inputPoints == null || _inputPoints.Count() <= 0 ||
                remoteDeviceName.Count() <= 0 || remoteDeviceName.Count() != remotePointName.Count())
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.ERR_ERROR_SEE_LOG);
                return false;
            }

            j = 0;
            for (i = 0; i < _inputPoints.Count(); i++)
            {
                // j counts the network inputs found so far and doubles as the index into both
                // arrays. Pins of other types are skipped without using up a slot.
                if (_inputPoints[i]._pointType == IOPointType.NETWORK_AUDIO && j < remoteDeviceName.Count())
                {
                    _inputPoints[i].LocateRemoteConnectionData(ref remoteDeviceName[j], ref remotePointName[j]);
                    j += 1;
                }
            }
            return true;
        }

        #endregion


        #region Public Functions

        /// <summary>
        /// Finds a free vertical track to the left of the component on a 10-unit grid. A negative
        /// xPos starts one track per input pin left of the component's X. Otherwise xPos is snapped
        /// down and moved one track left, so 55 gives 40 and 60 gives 40. The search then moves
        /// right by 10 until a track is free or 100 steps pass, and a result at or below 0 comes
        /// back as 0.
        /// </summary>
        public int GetNextInputVerticalPosition(int xPos)
        {
            int retV = 0;
            if (xPos < 0)
            {
                xPos = (((Get_X() - (_inputPoints.Count() * 10)) / 10) * 10);
            }
            else
            {
                xPos = (((xPos - 1) / 10) * 10) - 10;
            }
            while (retV < MAX_LINK_SEARCH_COUNT && InputVerticalPositionUsed(xPos))
            {
                retV += 1;
                xPos += 10;
            }

            if (xPos <= 0)
                return 0;
            else
                return xPos;
        }

        /// <summary>
        /// Searches upward, starting above the component's top or one track above yPos; for
        /// example, 100 gives 80 and 55 gives 40. It steps up by 10 while the track is taken, and a
        /// result at or below 0 returns 0.
        /// </summary>
        public int GetNextInputHorizontalPositionAbove(int yPos)
        {
            int retV = 0;
            if (yPos < 0)
            {
                yPos = (((Get_Y() - 10) / 10) * 10);
            }
            else
            {
                yPos = (((yPos - 1) / 10) * 10) - 10;
            }
            while (retV < MAX_LINK_SEARCH_COUNT && InputHorizontalPositionUsed(yPos))
            {
                retV += 1;
                yPos -= 10;
            }
            if (yPos <= 0)
                return 0;
            else
                return yPos;
        }

        /// <summary>
        /// Downward counterpart: 100 gives 110 and 55 gives 60, or a negative yPos starts just
        /// below the component. It steps down while the track is taken and has no clamp.
        /// </summary>
        public int GetNextInputHorizontalPositionBelow(int yPos)
        {
            int retV = 0;
            if (yPos < 0)
            {
                yPos = (((Get_Y() + Get_Height() + 10) / 10) * 10);
            }
            else
            {
                yPos = (((yPos + 1) / 10) * 10) + 10;
            }
            while (retV < MAX_LINK_SEARCH_COUNT && InputHorizontalPositionUsed(yPos))
            {
                retV += 1;
                yPos += 10;
            }

            return yPos;
        }



        /// <summary>
        /// Output tracks lie to the right. xPos is snapped and moved one track right, so 55 gives
        /// 60 and 100 gives 110, then the search steps right while the track is taken.
        /// </summary>
        public int GetNextOutputVerticalPosition(int xPos)
        {
            int retV = 0;
            xPos = (((xPos + 1) / 10) * 10) + 10;
            while (retV < MAX_LINK_SEARCH_COUNT && OutputVerticalPositionUsed(xPos))
            {
                retV += 1;
                xPos += 10;
            }
            return xPos;
        }

        /// <summary>
        /// Same as the input version but without the clamp at 0, so a crowded area near the top can
        /// return a negative position.
        /// </summary>
        public int GetNextOutputHorizontalPositionAbove(int yPos)
        {
            int retV = 0;
            if (yPos < 0)
            {
                yPos = ((Get_Y() - 10) / 10) * 10;
            }
            else
            {
                yPos = (((yPos - 1) / 10) * 10) - 10;
            }
            while (retV < MAX_LINK_SEARCH_COUNT && OutputHorizontalPositionUsed(yPos))
            {
                retV += 1;
                yPos -= 10;
            }
            return yPos;
        }

        /// <summary>
        /// Downward search for outputs, with the same rounding as
        /// GetNextInputHorizontalPositionBelow.
        /// </summary>
        public int GetNextOutputHorizontalPositionBelow(int yPos)
        {
            int retV = 0;
            if (yPos < 0)
            {
                yPos = ((Get_Y() + Get_Height() + 10) / 10) * 10;
            }
            else
            {
                yPos = (((yPos + 1) / 10) * 10) + 10;
            }
            while (retV < MAX_LINK_SEARCH_COUNT && OutputHorizontalPositionUsed(yPos))
            {
                retV += 1;
                yPos += 10;
            }
            return yPos;
        }

        public uint GetObjectNumInputGroup()
        {
            return _numInputGroup;
        }
        public uint GetObjectNumOutputGroup()
        {
            return _numOutputGroup;
        }

        /// <summary>
        /// Returns a label array parallel to _inputPoints: position i holds pin i's label, or null
        /// for an empty slot. Returns null when there are no input pins, and GetOutputLabelNames
        /// does the same for outputs.
        /// </summary>
        public string[] GetInputLabelNames()
        {
            if (_inputPoints == null || _inputPoints.Count() <= 0)
                return null;

            string[] list = new string[_inputPoints.Count()];
            for (int i = 0; i < _inputPoints.Count(); i++)
            {
                if (_inputPoints[i] != null)
                    list[i] = _inputPoints[i].GetLabelText();
                else
                    list[i] = null;
            }
            return list;
        }

        public string[] GetOutputLabelNames()
        {
            if (_outputPoints == null || _outputPoints.Count() <= 0)
                return null;

            string[] list = new string[_outputPoints.Count()];
            for (int i = 0; i < _outputPoints.Count(); i++)
            {
                if (_outputPoints[i] != null)
                    list[i] = _outputPoints[i].GetLabelText();
                else
                    list[i] = null;
            }
            return list;
        }

        #endregion


        #region Private Callbacks

        /// <summary>
        /// Forwarded with the pin as sender, not this component.
        /// </summary>
        private void IO_LinkCreatedHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            if (ComponentLinkCreated != null)
                ComponentLinkCreated(sender, e);
        }

        private void IO_LinkDeletedHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            if (ComponentLinkDeleted != null)
                ComponentLinkDeleted(sender, e);
        }

        /// <summary>
        /// These handlers relay output-pin events through this component's own invoke*Callback
        /// methods, so listeners on the component also hear about pin edits.
        /// </summary>
        private void IO_ObjectDeletedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectDeletedCallback(e);
        }

        private void IO_ObjectDeleteRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectDeleteRequestCallback(e);
        }

        private void IO_ObjectModifiedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectModifiedCallback(e);
        }

        private void IO_ObjectMultiSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectMultiSelectedCallback(e);
        }

        private void IO_ObjectResizeRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectResizeRequestCallback(e);
        }

        private void IO_ObjectSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectSelectedCallback(e);
        }

        private void IO_ObjectSpecialSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectSpecialSelectedCallback(e);
        }

        private void IO_ObjectToggleSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectToggleSelectedCallback(e);
        }

        private void IO_ObjectUndoRequestHandler(object sender, EvlerioObjectUndoEventArgs e)
        {
            invokeObjectUndoRequestCallback(e);
        }

        private void IO_LinkTypeChangeRequestHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            invokeComponentLinkTypeChangeRequestCallback(e);
        }

        /// <summary>
        /// Works out the changed pin's index among pins of the same point type on its side, the
        /// same type-relative counting updateIOLabel uses, and stores it before calling the hook.
        /// Example: inputs [SYSTEM_AUDIO, SYSTEM_LOGIC, SYSTEM_AUDIO] with the third pin changed
        /// give 1. A pin not found in the array gets the count of all same-type pins.
        /// </summary>
        protected virtual void IO_LabelChangedHandler(object sender, EvlerioIOEditingEventArgs e)
        {
            if ((e == null) || (e._ioObject == null))
                return;

            EvlerioIOPoint io = e._ioObject;
            EvlerioIOPoint[] ioarray;

            if (io._inout == IOINOUT.IN)
                ioarray = _inputPoints;
            else
                ioarray = _outputPoints;

            int j;
            int index = 0;
            for (j = 0; j < ioarray.Count(); j++)
            {
                if (ioarray[j] == io)
                    break;
                if (ioarray[j]._pointType == io._pointType)
                    index += 1;
            }

            e._targetPointIndex = index;
            invokeComponentIOLabelChangedCallback(e);
        }
        #endregion


        #region Data Access Functions

        /// <summary>
        /// Adds four properties: the allowed input and output group lists, and the current group
        /// counts. The last argument is true when the component is read-only, when the pins are
        /// fixed because this is a DSP component whose definition reports physical IO, or when the
        /// definition has no list for that side. The output entries are also flagged when outputs
        /// follow inputs, since their count is derived.
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            bool pinEditable = true;

            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            if (this is DSPComponent && (_compDef as DSPModulesDefinition).GetIsPhysicalIO())
                pinEditable = false;

            propertyList.AddProperty(EvlerioPropertyType.DSP_ALLOW_INPUT, (_compDef as ConnectivityComponentDefinition).GetInputGroupList(), (_readOnly || !pinEditable || (_compDef as ConnectivityComponentDefinition).GetInputGroupList() == null));
            propertyList.AddProperty(EvlerioPropertyType.DSP_ALLOW_OUTPUT, (_compDef as ConnectivityComponentDefinition).GetOutputGroupList(), 
                (_readOnly || !pinEditable || (_compDef as ConnectivityComponentDefinition).GetOutputGroupList() == null || (_compDef as ConnectivityComponentDefinition).GetIsSameInputOutput()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_NUM_INPUT, (int)_numInputGroup, 
                (_readOnly || !pinEditable || (_compDef as ConnectivityComponentDefinition).GetInputGroupList() == null));
            propertyList.AddProperty(EvlerioPropertyType.DSP_NUM_OUTPUT, (int)_numOutputGroup, 
                (_readOnly || !pinEditable || (_compDef as ConnectivityComponentDefinition).GetOutputGroupList() == null || (_compDef as ConnectivityComponentDefinition).GetIsSameInputOutput()));

            return true;
        }

        /// <summary>
        /// Returns true as soon as the base class handles the property. Otherwise handles the two
        /// group-count properties and returns whether it did.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            int retV, retV2;
            retV = 0;
            retV2 = 0;
            if (base.UpdatePropertyAtributes(propertyData))
                return true;

            bool changed;
            EvlerioPropertyType pType = propertyData.GetPropertyType();
            switch (pType)
            {
                case EvlerioPropertyType.DSP_NUM_INPUT:
                    propertyData.GetPropertyData(ref retV);
                    // With linked outputs, the output count follows the input count: 4 inputs and
                    // an offset of -1 rebuild with 3 output groups.
                    if ((_compDef as ConnectivityComponentDefinition).GetIsSameInputOutput())
                    {
                        retV2 = retV + (_compDef as ConnectivityComponentDefinition).GetInputOutputOffset();
                        reconstructIOPointsArray((uint)retV, (uint)retV2);
                    }
                    else
                    {
                        reconstructIOPointsArray((uint)retV, _numOutputGroup);
                    }
                    changed = true;
                    break;

                case EvlerioPropertyType.DSP_NUM_OUTPUT:
                    propertyData.GetPropertyData(ref retV2);
                    reconstructIOPointsArray(_numInputGroup, (uint)retV2);
                    changed = true;
                    break;

                default:
                    changed = false;
                    break;
            }

            // Marks the UI modified and raises the modified callback only after a handled count
            // change.
            if (changed)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }
            return changed;
        }
        #endregion
    }
}
