using System;
using System.Collections.Generic;

namespace Evlerio.Utilities
{
    /// <summary>
    /// Hands out IDs in the range 1 to 65535, with 0 meaning no ID was available.
    /// </summary>
    public class EvlerioUniqueObjectID16bits
    {
        private const ushort MIN_ID = 1;//Min: 1
        private const ushort MAX_ID = 65535;//Max: 65535
        private const ushort INVALID_OBJECT_ID = 0;

        private Dictionary<ushort, object> m_objectIDList = new Dictionary<ushort, object>();
        /// <summary>
        /// Search for a free ID starts here, so lower IDs freed by ReleaseObjectID are not given
        /// out again by NextObjectID.
        /// </summary>
        private ushort m_largestID = MIN_ID;//to enhance "NextObjectID" method. UshortMax: 65535

        public EvlerioUniqueObjectID16bits()
        {
        }
        public void AddObjectID(ushort id, object obj)
        {
            try
            {
                // Adding the same object under its own ID again does nothing; a different object
                // replaces the current owner.
                if (m_objectIDList.ContainsKey(id))
                {
                    if (m_objectIDList[id] == obj)
                        return;
                }
                m_objectIDList[id] = obj;
                if (id > m_largestID)
                    m_largestID = id;
            }
            catch (Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Unable to add 16bit object id:" + id);
                if (ex != null && ex.ToString() != null)
                    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Exception message: " + ex.ToString());
            }
        }
        /// <summary>
        /// Out-of-range IDs, which here means only 0, count as used; an ID held by the same object
        /// does not.
        /// </summary>
        public bool IsObjectIDUsed(ushort id, object obj)
        {
            if(id < MIN_ID || id> MAX_ID)
                return true;

            if(m_objectIDList.ContainsKey(id))
                return (m_objectIDList[id]!= obj);

            return false;
        }
        public ushort NextObjectID(object obj)
        {
            // The loop stops before MAX_ID, so 65535 is never handed out; with m_largestID at
            // 65534 and taken, 0 is returned.
            for (ushort i = m_largestID; i < MAX_ID; i++)
            {
                if (!m_objectIDList.ContainsKey(i))
                {
                    m_objectIDList[i] = obj;
                    m_largestID = i;
                    return i;
                }
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "No space for adding custom 16bit object ID.");
            return INVALID_OBJECT_ID;
        }
        public void ReleaseObjectID(ushort id)
        {
            try
            {
                m_objectIDList.Remove(id);
            }
            catch (Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Unable to release 16bit object ID:" + id);
                if (ex != null)
                {
                    if (ex.ToString() != null)
                        EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Exception message: " + ex.ToString());
                }
            }
        }
        public void Cleanup()
        {
            try
            {
                m_objectIDList.Clear();
            }
            catch (Exception ex)
            {
                if (ex != null && ex.ToString() != null)
                    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Unable to cleanup 16bit object list. Exception message: " + ex.ToString());
            }
        }
    }
}
