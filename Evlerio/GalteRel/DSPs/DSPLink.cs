/*
 * Models a link between DSP components. It forwards compile, hop-count and IO-buffer calls to its
 * destination or source endpoint, cast to DSPIO. It also tracks whether the link holds an IO
 * buffer. SetLinkIOBuffer clears that flag only after the buffer is assigned to a destination.
 * ReleaseIOBuffer, Cleanup and CompileComponentInitialization set the flag back to released.
 */
using System;


using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.DSPs
{
    public class DSPLink : EvlerioLink
    {
        /// <summary>
        /// Starts true, so a new link reports no held buffer; it becomes false only after
        /// SetLinkIOBuffer reaches a destination.
        /// </summary>
        bool _ioBufferReleased = true;

        public DSPLink()
            : base()
        {
            // Tags the link with its own object type value once the base constructor has run.
            _evlerioObjectType = (EvlerioObjectType)90001;
        }

        public override void Cleanup()
        {
            // The flag is reset before base cleanup, so the link reports released whatever the
            // base does next.
            _ioBufferReleased = true;
            base.Cleanup();
        }
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            // A null source is logged and the method returns early, so base cloning is skipped as
            // well.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPLink->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);
            DSPLink linkObj = (DSPLink)obj;
        }

        public void CompileComponentInitialization()
        {
            _ioBufferReleased = true;
        }
        /// <summary>
        /// Returns the destination's compile result; with no destination it logs an error and still
        /// returns true.
        /// </summary>
        public bool CompileDestinationDSPObject()
        {
            // The hard cast throws InvalidCastException if the destination endpoint is not a
            // DSPIO.
            if (_destination_IO != null)
                return ((DSPIO)_destination_IO).CompileDestinationDSPObject();
            else EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPLink->CompileDestinationDSPObject: No Destination object to compile");
            return true;
        }
        public void SetInputHopCount(int hop)
        {
            if (_destination_IO != null)
            {
                ((DSPIO)_destination_IO).SetInputHopCount(hop);
            }
            else EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPLink->SetInputHopCount: Null destionation object. Cannot set hop count");
        }
        /// <summary>
        /// The buffer goes to the destination endpoint, and the held state is recorded only if that
        /// assignment happened.
        /// </summary>
        public void SetLinkIOBuffer(ushort ioBuffer)
        {
            if (_destination_IO != null)
            {
                ((DSPIO)_destination_IO).AssignIOBuffer(ioBuffer);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPLink->SetLinkIOBuffer: Null destination object to set IO Buffer");
                // Returning here leaves _ioBufferReleased unchanged when there is no destination.
                return;
            }
            _ioBufferReleased = false;
        }
        public void ReleaseIOBuffer()
        {
            // The flag is set before the source endpoint is touched, so it reads released even
            // when _source_IO is null.
            _ioBufferReleased = true;
            if (_source_IO != null) ((DSPIO)_source_IO).ReleaseIOBuffer();
        }
        public bool IsIOBufferReleased()
        {
            return _ioBufferReleased;
        }
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // Adds no attributes of its own, so the result equals the base result.
            if (!base.LoadPropertyAttributes(propertyList)) return false;

            return true;
        }
        

        /// <summary>
        /// Call this function for any updates in the property response
        /// </summary>
        /// <param name="propertyData"></param>
        /// <returns></returns>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // True means the base class handled the property; any other property type falls
            // through to false.
            if (base.UpdatePropertyAtributes(propertyData)) return true;

            EvlerioPropertyType propertyType = propertyData.GetPropertyType();
            return false;
        }
    }
}
