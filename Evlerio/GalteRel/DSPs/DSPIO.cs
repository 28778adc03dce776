/*
 * Represents one input or output point on a DSP component and carries three pieces of compile
 * state: a buffer index, where ushort.MaxValue means none is assigned; a released flag; and an
 * input hop count, where -1 means unset. Output points pass the buffer, the hop count and resets
 * on to their DSPLink objects. Input points hand compilation to their parent DSPComponent and
 * buffer release to their links. In a compile pass, CompileComponentInitialization resets the
 * state first, then AssignIOBuffer and SetInputHopCount fill it, and ReleaseIOBuffer and
 * IsIOBufferReleaseOkay manage buffer reuse. The child objects of each point are created as DSP
 * links.
 */
#region using namespace

using Evlerio.ObjectID;
using System.Windows.Controls;
using Evlerio.Utilities;
using System.Windows;
using System;
using Evlerio.Windows.Utilities;


#endregion

namespace Evlerio.GalteRel.DSPs
{
    /// <summary>
    /// Class for DSP IO Object
    /// Version: 1
    /// </summary>
    public class DSPIO : EvlerioIO
    {
        /// <summary>
        /// Private Valiables
        /// </summary>
        private ushort _ioBuffer = ushort.MaxValue;

        /// <summary>
        /// Starts true, is cleared only by AssignIOBuffer and is set again only by
        /// SetIOBufferReleased; Cleanup and CompileComponentInitialization leave it as it is.
        /// </summary>
        private bool _ioBufferReleased = true;
        /// <summary>
        /// Stays -1 until SetInputHopCount runs; Cleanup and CompileComponentInitialization put it
        /// back to -1.
        /// </summary>
        private int _inputHopCount = -1;

        public DSPIO() : base()
        {
            // Runs after the base constructor, so the DSP IO type is the value left in the field.
            base._evlerioObjectType = EvlerioObjectType.OBJECT_IO_DSP;
        }

        #region Public Functions

        public override void Cleanup()
        {
            // Only the buffer and the hop count are reset here; the released flag keeps its
            // current value.
            _inputHopCount = -1;
            _ioBuffer = ushort.MaxValue;
            base.Cleanup();
            return;
        }

        public override bool Initialize(EvlerioConnectivityComponent parent, IOGroupType groupType, IOPointType pointType, IOINOUT inout, uint pointNumber, uint groupIndex, uint pointIndex, uint positionIndex, string label)
        {
            if (!base.Initialize(parent, groupType, pointType, inout, pointNumber, groupIndex, pointIndex, positionIndex, label))
            {
                return false;
            }
            return true;
        }

        public override bool InstantiateUI(Canvas container, Grid groupGrid)
        {
            // A repeat call after the UI exists returns true and builds nothing again.
            if (_uiInstantiated)
            {
                return true;
            }
            // The grid is checked before the base call, so nothing is created when it is null; the
            // container itself is not checked here.
            if (groupGrid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPIO->InstantiateUI: Null Container. Cannot create IO points");
                return false;
            }
            if (!base.InstantiateUI(container, groupGrid))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clone the given object into this object
        /// </summary>
        /// <param name="obj"></param>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPIO->EvlerioObjectClone: Null object passed in");
                return;
            }
            // Only the base state is copied; the buffer, hop count and released flag of obj are
            // not.
            base.EvlerioObjectClone(obj);
            // The cast throws InvalidCastException if obj is not a DSPIO.
            var t = (DSPIO)obj;
            return;
        }

        /// <summary>
        /// Assign the IO buffer from Compile Function
        /// </summary>
        /// <param name="iobuffer"></param>
        public void AssignIOBuffer(ushort iobuffer)
        {
            _ioBuffer = iobuffer;
            // Marks the buffer as in use until SetIOBufferReleased is called.
            _ioBufferReleased = false;
            // Only an output point passes the index on, so every non-null link from it gets the
            // same buffer number.
            if (_inout == IOINOUT.OUT)
            {
                foreach (DSPLink l in _linkObjects)
                {
                    if (l == null)
                    {
                        continue;
                    }
                    l.SetLinkIOBuffer(iobuffer);
                }
            }
            return;
        }

        public void CompileComponentInitialization()
        {
            _inputHopCount = -1;
            _ioBuffer = ushort.MaxValue;
            // Output points reset their links as well, so resetting the output points resets the
            // whole chain of links.
            if (_inout == IOINOUT.OUT)
            {
                foreach (DSPLink l in _linkObjects)
                {
                    if (l == null)
                    {
                        continue;
                    }
                    l.CompileComponentInitialization();
                }
            }
            return;
        }

        /// <summary>
        /// Compile PLL for this IO
        /// </summary>
        /// <returns></returns>
        public bool CompileDestinationDSPObject()
        {
            var ret = true;
            // An input point hands compilation over to its parent component, and the parent's
            // result is returned.
            if (_inout == IOINOUT.IN)
            {
                if (_parentComponent != null)
                {
                    return ((DSPComponent)_parentComponent).CompileDSPObject();
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPIO->CompileDestinationDSPObject: Null parent object. Cannot compile");
                return true;
            }
            // Every link is compiled even after one fails, so ret only records whether any of them
            // failed.
            foreach (DSPLink l in _linkObjects)
            {
                if (l == null)
                {
                    continue;
                }
                if (!l.CompileDestinationDSPObject())
                {
                    ret = false;
                }
            }
            return ret;
        }

        public ushort GetIOBuffer()
        {
            return _ioBuffer;
        }

        public int GetInputHopCount()
        {
            // Hop counts are read only from input points; an output point returns -1, the same
            // value as an unset count.
            if (_inout == IOINOUT.OUT)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "DSPIO->GetInputHopCount: Invalid operation of getting Hop count for output point");
                return -1;
            }
            return _inputHopCount;
        }

        /// <summary>
        /// Determine if this IO's buffers have been released.
        /// </summary>
        /// <returns></returns>
        public bool IsIOBufferReleaseOkay()
        {
            // Returns true when every non-null link reports its buffer released, and also when
            // there are no links.
            foreach (DSPLink l in _linkObjects)
            {
                if (l == null)
                {
                    continue;
                }
                if (!l.IsIOBufferReleased())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsIOBufferReleased()
        {
            return _ioBufferReleased;
        }

        public void SetIOBufferReleased()
        {
            _ioBufferReleased = true;
            return;
        }

        public override void RefreshObject()
        {
            base.RefreshObject();
        }

        public void ReleaseIOBuffer()
        {
            // Release goes in opposite directions: an input point releases through its links,
            // while an output point asks its parent component to release its earlier buffers.
            if (_inout == IOINOUT.IN)
            {
                foreach (DSPLink l in _linkObjects)
                {
                    if (l == null)
                    {
                        continue;
                    }
                    l.ReleaseIOBuffer();
                }
            }
            else
            {
                if (_parentComponent != null)
                {
                    ((DSPComponent)_parentComponent).ReleasePreviousIOBuffers();
                }
            }
            return;
        }

        public void SetInputHopCount(int hop)
        {
            _inputHopCount = hop;
            // The value is stored on any point, but only output points pass it on; for example,
            // SetInputHopCount(2) on an output gives each non-null link a hop count of 2.
            if (_inout == IOINOUT.OUT)
            {
                foreach (DSPLink l in _linkObjects)
                {
                    if (l == null)
                    {
                        continue;
                    }
                    l.SetInputHopCount(hop);
                }
            }
        }

        #endregion

        #region internal functions

        protected override EvlerioBaseObject createChildObject()
        {
            // Children of this point are created as DSP links, with a null parent passed to the
            // factory.
            return ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_LINK_DSP);
        }

        /// <summary>
        /// Load the object attributes into the blocks
        /// </summary>
        /// <returns></returns>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // Adds no properties of its own beyond those the base loads.
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update the object's attribute
        /// </summary>
        /// <param name="propertyData"></param>
        /// <returns></returns>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // Returns true when the base handles the property; otherwise it returns false, because
            // this class handles no property types of its own.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                return true;
            }

            var type = propertyData.GetPropertyType();
            return false;
        }

        #endregion
    }
}
