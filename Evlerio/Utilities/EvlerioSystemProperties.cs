/*
 * Keeps a table with one EvlerioPropertyData per EvlerioPropertyType and a flag saying whether any
 * of them is in multi-edit. Values come in through the AddProperty overloads. Each one finds or
 * creates the entry for its type, hands the value to that entry, then folds the entry's multi-edit
 * state into the flag. GetProperty and GetPropertyList return only entries that report being in
 * use. Lookups, inserts and key walks share one lock object, while the add and read-only calls on
 * an entry run after that lock is released.
 */
using System;
using System.Collections;
using System.Linq;

namespace Evlerio.Utilities
{
    public class EvlerioSystemProperties
    {
        /// <summary>
        /// A constant of a class type can only be null, so this and the next constant act as named
        /// default arguments for every AddProperty overload. When the caller gives no checker
        /// object, null is what gets passed on to the entry's own AddProperty.
        /// </summary>
        public const EvlerioUniqueObjectID32bits NO_OBJECT_ID_UNIQUE_CHECK = null;
        public const EvlerioUniqueObjectName NO_OBJECT_NAME_UNIQUE_CHECK = null;

        /// <summary>
        /// Holds one EvlerioPropertyData per EvlerioPropertyType. Entries are created on the first
        /// AddProperty for a type and are never removed here; clearing only empties their data.
        /// </summary>
        private Hashtable proHashtable = new Hashtable();
        /// <summary>
        /// Taken for the lookups, inserts and key walks on proHashtable. Because the inserts in
        /// AddProperty also take it, they cannot change the table while ClearAllProperty or
        /// GetPropertyList walks its keys; an insert during that walk would make the Hashtable
        /// enumerator throw InvalidOperationException.
        /// </summary>
        private object objLock = new object();

        /// <summary>
        /// Sticky flag: AddProperty ORs in each entry's IsPropertyMultiEdit result, so once any add
        /// sees true it stays true. ClearProperty for a single type does not reset it.
        /// </summary>
        private bool isMultipleEdit;

        public EvlerioSystemProperties()
        {
        }

        /// <summary>
        /// Entries stay in the table and only their data is cleared, so a later AddProperty for the
        /// same type reuses the same EvlerioPropertyData object rather than building a new one.
        /// </summary>
        public void ClearAllProperty()
        {
            EvlerioPropertyData evlerioProperty;
            lock (objLock)
            {
                // The lock is held for the whole walk, so each entry's ClearProperty runs while
                // objLock is held and no insert can land mid-enumeration.
                foreach (EvlerioPropertyType propType in proHashtable.Keys)
                {
                    evlerioProperty = proHashtable[propType] as EvlerioPropertyData;
                    if (evlerioProperty != null)
                        evlerioProperty.ClearProperty();
                }
                // This is the only place in the class where the multi-edit flag goes back to
                // false.
                isMultipleEdit = false;
            }
        }

        public void ClearProperty(EvlerioPropertyType type)
        {
            EvlerioPropertyData evlerioProperty;
            lock (objLock)
            {
                // Hashtable's indexer returns null for a key it does not hold, so clearing a type
                // that was never added does nothing and throws nothing.
                evlerioProperty = proHashtable[type] as EvlerioPropertyData;
                if (evlerioProperty != null)
                    evlerioProperty.ClearProperty();
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when the table is empty or no property holds
        /// data. Otherwise it returns only the properties that hold data.
        /// </summary>
        public EvlerioPropertyData[] GetPropertyList()
        {
            // Quick exit, read before the lock is taken. A table that holds only entries not in
            // use passes this test and is caught by the count check further down, which also
            // returns null.
            if (proHashtable.Count <= 0)
                return null;

            EvlerioPropertyData evlerioProperty;
            EvlerioPropertyData[] propertyList;
            int i = 0;
            lock (objLock)
            {
                // First pass counts only entries whose IsPropertyInUse is true, so the array can
                // be sized to fit. For example, three stored types of which one reports not in use
                // give i = 2 and a two-slot array.
                foreach (EvlerioPropertyType propType in proHashtable.Keys)
                {
                    evlerioProperty = proHashtable[propType] as EvlerioPropertyData;
                    if (evlerioProperty != null)
                    {
                        if (evlerioProperty.IsPropertyInUse())
                            ++i;
                    }
                }

                if (i <= 0)
                    return null;

                propertyList = new EvlerioPropertyData[i];
                // Reused as the write position for the second pass.
                i = 0;

                // Slots are filled in Hashtable enumeration order, which does not follow the order
                // in which types were added, so a caller cannot count on a given property sitting
                // at a given index.
                foreach (EvlerioPropertyType propType in proHashtable.Keys)
                {
                    evlerioProperty = proHashtable[propType] as EvlerioPropertyData;
                    if (evlerioProperty == null)
                        continue;
                    if (!evlerioProperty.IsPropertyInUse())
                        continue;

                    propertyList[i++] = evlerioProperty;
                }

                // If the second pass finds fewer in-use entries than the first counted, the slots
                // after the last one written are set to null, so the array can end in null
                // elements.
                while (i < propertyList.Count())
                    propertyList[i++] = null;
            }
            return propertyList;
        }

        public EvlerioPropertyData GetProperty(EvlerioPropertyType type)
        {
            EvlerioPropertyData evlerioProperty;
            lock (objLock)
            {
                // An entry that exists but reports not in use is treated like a missing one and
                // yields null, the same filter GetPropertyList applies. A hit returns the stored
                // object itself, so changes made through it affect the data held in this table.
                evlerioProperty = proHashtable[type] as EvlerioPropertyData;
                if (evlerioProperty != null)
                {
                    if (evlerioProperty.IsPropertyInUse())
                        return evlerioProperty;
                }
            }

            return null;
        }
        public bool IsMultipleEdit()
        {
            return isMultipleEdit;
        }

        public void SetPropertyReadOnly(EvlerioPropertyType propertyType)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                // Only the lookup holds the lock; the entry's SetPropertyReadOnly runs after it is
                // released. Unlike GetProperty, this does not check IsPropertyInUse, and a type
                // that was never added is ignored without error. Through this method, read-only
                // can only be set after a first AddProperty has created the entry; the onlyread
                // argument of AddProperty is the other route.
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }

            if (property != null)
                property.SetPropertyReadOnly();
        }

        /// <summary>
        /// Adds one object's value for a property, creating the property on first use. It always
        /// returns true, whatever the data call reports. The lookup and the insert take the lock
        /// separately, and the data call runs outside the lock. The last three arguments may be
        /// left out: not read-only, no ID check, no name check.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, ushort data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock(objLock)
            {
                // First lookup under the lock. When the type is already present, the whole
                // create-and-insert block is skipped.
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                // Built outside the lock. It is thrown away if the check under the lock below
                // finds an entry already stored for this type.
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    // Another thread may have added the type since the check above; its object is
                    // used then, so no added value is lost.
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            // Runs after objLock is released, so this class does not serialize two adds that reach
            // the same entry at once.
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            // The OR keeps the flag true once any add sees a multi-edit entry. For example,
            // entries reporting false, then true, then false over three adds leave it true until
            // ClearAllProperty.
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same lookup, check-and-insert under the lock, add and flag steps as the ushort overload;
        /// only the value type handed to the entry differs.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, short data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, with a uint value. Overload resolution picks the most
        /// specific numeric match, so an int literal binds to the int overload, not this one,
        /// unless the caller casts it.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, uint data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, for int values.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, int data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            // The value this call returns does not change what this method returns.
            bool isDataExisted = property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, with a ulong value passed to the entry.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, ulong data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            bool result = property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, with a double value. A float argument converts
        /// implicitly and lands here, since no float overload exists.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, double data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            bool result = property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, for bool values.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, bool data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload. A null string is passed to the entry unchanged; this
        /// method does not test it.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, string data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            bool result = property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload. The array reference is handed to the entry as is;
        /// this method neither copies it nor checks it for null or zero length.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, ushort[] data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            bool result = property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
        /// <summary>
        /// Same steps as the ushort overload, for string arrays. As with the ushort array overload,
        /// the reference goes to the entry without a copy or a null check here.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, string[] data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }

        /// <summary>
        /// Same steps as the ushort overload. The DateTime is a value type, so the entry gets its
        /// own copy of the value, including its Kind.
        /// </summary>
        public bool AddProperty(EvlerioPropertyType propertyType, DateTime data, bool onlyread = false, EvlerioUniqueObjectID32bits idCheckObject = NO_OBJECT_ID_UNIQUE_CHECK, EvlerioUniqueObjectName nameCheckObject = NO_OBJECT_NAME_UNIQUE_CHECK)
        {
            EvlerioPropertyData property;
            lock (objLock)
            {
                property = proHashtable[propertyType] as EvlerioPropertyData;
            }
            if (property == null)
            {
                property = new EvlerioPropertyData(propertyType);
                lock (objLock)
                {
                    EvlerioPropertyData existing = proHashtable[propertyType] as EvlerioPropertyData;
                    if (existing != null)
                        property = existing;
                    else
                        proHashtable[propertyType] = property;
                }
            }
            // As in every overload, the entry is reached only after the lock is released, and the
            // method returns true whether or not this call succeeds.
            property.AddProperty(data, onlyread, idCheckObject, nameCheckObject);
            isMultipleEdit = isMultipleEdit || property.IsPropertyMultiEdit();
            return true;
        }
    }
}
