/*
 * Hands out 16-bit IDs from fixed, contiguous ranges laid out at construction: input, network
 * input, output and network output ranges, then a reserved gap, two fixed empty-pin IDs, and an
 * open-ended IO buffer range running up to MAX_ID. Each range has its own dictionary, used as a
 * set of taken IDs. Allocation scans from the start of a range, claims the lowest free value, and
 * returns INVALID_ID when the range is full. Only IO buffer IDs can be released one at a time, and
 * AddObjectID lets callers claim values in that same set ahead of time.
 */
using System;
using System.Collections.Generic;
using Evlerio.Windows.Utilities;

namespace Evlerio.Utilities
{
    public class EvlerioUniqueIOBufferID
    {
        /// <summary>
        /// NextIOBufferID stops at MAX_ID, so this value is never returned as a buffer ID and
        /// serves as the failure result of every Next method.
        /// </summary>
        public const UInt16 INVALID_ID = UInt16.MaxValue;
        private const UInt16 MAX_ID = UInt16.MaxValue - 1;

        /// <summary>
        /// Shared by NextIOBufferID, AddObjectID and ReleaseIOBufferID; keys and values are the
        /// same ID, so it acts as a set of claimed buffer IDs.
        /// </summary>
        private Dictionary<UInt16, UInt16> ObjectID
            = new Dictionary<UInt16, UInt16>();

        //Input Ids
        private UInt16 inputIDStart;
        private UInt16 inputIDEnd;
        private Dictionary<UInt16, UInt16> ids
            = new Dictionary<UInt16, UInt16>();

        //Network Input Ids
        private UInt16 networkInputIDStart;
        private UInt16 networkInputIDEnd;
        private Dictionary<UInt16, UInt16> networkids
            = new Dictionary<UInt16, UInt16>();

        //Output Ids
        private UInt16 OutputIDStart;
        private UInt16 OutputIDEnd;
        private Dictionary<UInt16, UInt16> outputids
            = new Dictionary<UInt16, UInt16>();

        //Network Output Ids
        private UInt16 networkOutputIDStart;
        private UInt16 networkOutputIDEnd;
        private Dictionary<UInt16, UInt16> networkoutputids
            = new Dictionary<UInt16, UInt16>();

        //get free IO Buffer id

        private UInt16 IOBufferIDStart;


        private UInt16 _emptyInputPinID;
        private UInt16 _emptyOutputPinID;

        /// <summary>
        /// With maxIO = 10, matalveToIO = 4, maxReservedIO = 5: inputs are 0..9, network inputs
        /// 10..13, outputs 14..23, network outputs 24..27, IDs 28..32 are left unassigned, the
        /// empty input pin is 33, the empty output pin 34, and buffer IDs start at 35.
        /// </summary>
        public EvlerioUniqueIOBufferID(UInt16 maxIO, UInt16 matalveToIO, UInt16 maxReservedIO)
        {
            inputIDStart = 0;
            inputIDEnd = (UInt16)(inputIDStart + maxIO - 1);

            networkInputIDStart = (UInt16)(inputIDEnd + 1);
            networkInputIDEnd = (UInt16)(networkInputIDStart + matalveToIO - 1);

            OutputIDStart = (UInt16)(networkInputIDEnd + 1);
            OutputIDEnd = (UInt16)(OutputIDStart + maxIO - 1);

            networkOutputIDStart = (UInt16)(OutputIDEnd + 1);
            networkOutputIDEnd = (UInt16)(networkOutputIDStart + matalveToIO - 1);

            // The maxReservedIO IDs after the network outputs belong to no range and are never
            // handed out by this class.
            _emptyInputPinID = (UInt16)(networkOutputIDEnd + maxReservedIO + 1);
            _emptyOutputPinID = (UInt16)(_emptyInputPinID + 1);

            IOBufferIDStart = (UInt16)(_emptyOutputPinID + 1);
        }

        /// <summary>
        /// Returns the same precomputed value on every call; it is not recorded in any of the taken
        /// sets.
        /// </summary>
        public UInt16 GetEmptyInputPinID()
        {
            return _emptyInputPinID;
        }

        public UInt16 GetEmptyOutputPinID()
        {
            return _emptyOutputPinID;
        }

        /// <summary>
        /// A duplicate ID makes Dictionary.Add throw, and the exception is caught and logged, so a
        /// second add leaves the set unchanged.
        /// </summary>
        public void AddObjectID(UInt16 id)
        {
            try
            {
                ObjectID.Add(id, id);//New Key
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("id has been added before: {0}", id));

                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}", e.Message));
                    }
                }
            }
        }

        /// <summary>
        /// The linear scan always returns the lowest free ID. Only Cleanup removes entries from
        /// ids, so an ID handed out here stays taken until then.
        /// </summary>
        public UInt16 NextInputID()
        {
            UInt16 id = inputIDStart;

            while (id <= inputIDEnd)
            {
                if (ids.ContainsKey(id) == false)
                {
                    ids.Add(id, id);//New Key
                    return id;
                }
                id = (UInt16)(id + 1);
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "All input ids are being used");
            return EvlerioUniqueIOBufferID.INVALID_ID;
        }

        public UInt16 NextNetworkInputID()
        {
            UInt16 id = networkInputIDStart;

            while (id <= networkInputIDEnd)
            {
                if (networkids.ContainsKey(id) == false)
                {
                    networkids.Add(id, id);//New Key
                    return id;
                }
                id = (UInt16)(id + 1);
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "All network input ids are being used");
            return EvlerioUniqueIOBufferID.INVALID_ID;
        }

        public UInt16 NextOutputID()
        {
            UInt16 id = OutputIDStart;

            while (id <= OutputIDEnd)
            {
                if (outputids.ContainsKey(id) == false)
                {
                    outputids.Add(id, id);//New Key
                    return id;
                }
                id = (UInt16)(id + 1);
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "All output ids are being used");
            return EvlerioUniqueIOBufferID.INVALID_ID;
        }

        public UInt16 NextNetworkOutputID()
        {
            UInt16 id = networkOutputIDStart;

            while (id <= networkOutputIDEnd)
            {
                if (networkoutputids.ContainsKey(id) == false)
                {
                    networkoutputids.Add(id, id);//New Key
                    return id;
                }
                id = (UInt16)(id + 1);
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "All network output ids are being used");
            return EvlerioUniqueIOBufferID.INVALID_ID;
        }

        /// <summary>
        /// Skips any value already in ObjectID, including ones registered through AddObjectID. If
        /// 65534 is taken, incrementing gives 65535, which fails the bound test and ends the loop.
        /// </summary>
        public UInt16 NextIOBufferID()
        {
            UInt16 id = IOBufferIDStart;

            while (id <= MAX_ID)
            {
                if (ObjectID.ContainsKey(id) == false)
                {
                    ObjectID.Add(id, id);//New Key
                    return id;
                }
                id = (UInt16)(id + 1);
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "All IOBuffer ids are being used");
            return EvlerioUniqueIOBufferID.INVALID_ID;
        }

        /// <summary>
        /// Releasing an ID that is not in the set does nothing.
        /// </summary>
        public void ReleaseIOBufferID(UInt16 id)
        {
            try
            {
                if (ObjectID.ContainsKey(id))
                {
                    bool b = ObjectID.Remove(id);
                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Err for {0}", id));
                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}", e.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Clears all five sets so every range allocates from its start again; the range bounds and
        /// empty-pin IDs set by the constructor are kept.
        /// </summary>
        public void Cleanup()
        {
            try
            {

                ObjectID.Clear();

                ids.Clear();
                networkids.Clear();
                outputids.Clear();
                networkoutputids.Clear();
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}", e.Message));
                    }
                }
            }
        }
    }
}
