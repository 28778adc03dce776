using System;
using System.Collections.Generic;

namespace Evlerio.Utilities
{
    /// <summary>
    /// <b>Introduction</b>
    /// <para>ID range is from 1 to 0xFFFFFFFF. 0 is invalid ID.</para>
    /// <para>One can mannually add and remove IDs.</para>
    /// <para>Get valid ID</para>
    /// <para>One mannually add ID to the ID lib first, and then query the ID is used or not by IsObjectIDUsed().</para>
    /// <para>Or One call NextObjectID to get the new unsigned ID. It automatically add the object ID in the lib.</para>
    /// </summary>
    public class EvlerioUniqueObjectID32bits
    {
        /// <summary>
        /// min value of (unsigned int)32-bits, lowest limit of valid ID 
        /// </summary>
        const UInt16 EVLERIO_OBJECT_ID_32BITS_MIN_VALUE = 1;
        /// <summary>
        /// max value of (unsigned int)32-bits, upper limit of valid ID  
        /// </summary>
        const UInt32 EVLERIO_OBJECT_ID_32BITS_MAX_VALUE = 0xFFFFFFFF;
        /// <summary>
        /// 0 is a invalid ID
        /// </summary>
        const UInt32 EVLERIO_OBJECT_INVALID_ID = 0;
        /// <summary>
        /// container that is responsible for object ID and its group
        /// </summary>
        private Dictionary<UInt32, Object> m_idObjectMap = new Dictionary<UInt32, Object>();
        /// <summary>
        /// current object id
        /// </summary>
        private UInt32 m_object_id = 1;
        /// <summary>
        /// IDs run from 1 to 0xFFFFFFFF; 0 is the invalid ID. Each ID maps to the object that owns
        /// it.
        /// </summary>
        public EvlerioUniqueObjectID32bits()
        {

        }
        /// <summary>
        /// add unique object ID to the ID container
        /// </summary>
        /// <param name="id>valid and unique object id which is not added by ADD_UNIQUE_OBJECT_ID method yet"></param>
        /// <param name="obj>the object which uses the ID"></param>
        public void AddObjectID(UInt32 id, Object obj)
        {
            try
            {
                // Adding the same ID for the same object again changes nothing. A different object
                // takes over the ID.
                if (m_idObjectMap.ContainsKey(id))
                {
                    if (m_idObjectMap[id] == obj)
                        return;//already have the ID
                }
                m_idObjectMap[id] = obj;
                // NextObjectID searches from m_object_id, so adding a high ID moves its search up.
                // Example: after AddObjectID(50, a), NextObjectID starts at 50, finds it taken and
                // returns 51.
                if (id > m_object_id)
                    m_object_id = id;
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Can't add ID: "+id);
                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "exception  message: " + e.Message);
                        return;
                    }
                }
            }          
        }
        /// <param name="id">unsigned ID</param>
        public bool IsObjectIDUsed(UInt32 id, Object obj)
        {
            // Only 0 falls outside the range, so 0 is always reported as used.
            if ((id < EVLERIO_OBJECT_ID_32BITS_MIN_VALUE) || (id > EVLERIO_OBJECT_ID_32BITS_MAX_VALUE))
                return true;
            // An ID held by the same object counts as free for it. An ID held by another object
            // counts as used.
            if (m_idObjectMap.ContainsKey(id))
                return (obj != m_idObjectMap[id]);
            else
                return false;
        }
        /// <summary>
        /// return a valid unique object ID, also add that to the container,
        /// the ID will be in range of (1 , xx), and it cannot be in the range of (xx, 0xFFFFFFFF).
        /// [but One can ADD_OBJECT_ID(xx,obj) which equal or larger than m_object_id(next object ID).]
        /// This method will increase the m_object_id when need.
        /// </summary>
        public UInt32 NextObjectID(Object obj)
        {
            // The search starts at the last returned or highest added ID, not at 1. Example: with
            // 1 and 2 taken and m_object_id 2, it returns 3.
            UInt32 i = m_object_id;
            // The bound excludes 0xFFFFFFFF, so the largest ID returned is 0xFFFFFFFE and the
            // counter never wraps to 0.
            for (i = m_object_id; i < EVLERIO_OBJECT_ID_32BITS_MAX_VALUE; ++i)
            {
                if (!m_idObjectMap.ContainsKey(i))
                {
                    m_idObjectMap[i] = obj; //reserve for object ID
                    // m_object_id stays on the returned ID. The next call checks it first, finds
                    // it taken and moves on.
                    m_object_id = i;
                    return i;
                }
            }
            // IDs below m_object_id are never revisited. When everything from there up is taken, 0
            // is returned.
            EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Failed to get valid ID");
            return EVLERIO_OBJECT_INVALID_ID;
        }
        /// <summary>
        /// mannually remove a given ID to the unique object db
        /// </summary>
        /// <param name="id>already added valid unique object id"></param>
        public void ReleaseObjectID(UInt32 id)
        {
            try
            {
                // Removing an unknown ID does nothing. m_object_id is not lowered, so the freed ID
                // is not returned again by NextObjectID.
                m_idObjectMap.Remove(id);
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Can't release ID: " + id);
                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "exception  message: " + e.Message);
                    }
                }
            }
        } 
        /// <summary>
        /// clear up the ID container
        /// </summary>
        public void Cleanup()
        {
            try
            {
                // m_object_id is kept, so IDs handed out after a cleanup continue above the
                // earlier ones.
                m_idObjectMap.Clear();
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    if (e.Message != null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "exception  message: " + e.Message);
                    }
                }
            }
        }
    }
} //namespace Evlerio.Utilities
