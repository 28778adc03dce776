/*
 * Gathers one property value from one or more objects so that a single editor can show and edit
 * it. Each AddProperty overload stores a value of its own type. The first call fixes the stored
 * type and resets the flags. Each later call checks that the type matches, marks the property as
 * multi-edit, ORs in read-only and ANDs in whether every value so far was equal, keeping the
 * newest value. A type mismatch logs an error and marks the property unused, and editors read the
 * result back through the GetPropertyData overloads and the Is... queries.
 */
using System;

namespace Evlerio.Utilities
{
    /// <summary>
    /// An instance holds one stored type at a time; the value fields of the other types keep
    /// whatever they last held.
    /// </summary>
    public class EvlerioPropertyData
    {
        /// <summary>
        /// The editor type given at construction; it is separate from the stored data type and is
        /// only read back by GetPropertyType.
        /// </summary>
        private EvlerioPropertyType _type;

        /// <summary>
        /// Records which AddProperty overload supplied the data; UNKNOWN means unused, and
        /// ClearProperty sets it back to that.
        /// </summary>
        private PropertyDataType _type_stored;

        /// <summary>
        /// Starts at DateTime.MinValue, so reading a date before one is added gives MinValue.
        /// </summary>
        private DateTime _datedata = DateTime.MinValue;

        private ushort _uint16data;

        private short _int16data;

        private uint _uint32data;

        private int _int32data;

        private ulong _uint64data;

        private double _doubledata;

        private bool _booleandata;

        private string _stringdata;

        private ushort[] _uint16arraydata;

        private string[] _stringarraydata;

        // set to only read, editting is prohibited
        private bool _readonly;

        // check unique name
        private bool _checkunique;

        // whether all added values hold the same data
        private bool _iscleared = true;

        // whether this type of property is multi edit or not
        private bool _multiedit;

        /// <summary>
        /// The name and ID check objects come from the latest AddProperty call, and a later call
        /// passing nulls replaces earlier ones.
        /// </summary>
        private EvlerioUniqueObjectID32bits _objIDCheckObject;

        private EvlerioUniqueObjectName _objNameCheckObject;

        /// <summary>
        /// Leaves the editor type at its default value.
        /// </summary>
        public EvlerioPropertyData() { }

        public EvlerioPropertyData(EvlerioPropertyType type)
        {
            this._type = type;
        }

        /// <summary>
        /// Only the stored type is reset; values and flags stay until the next AddProperty, which
        /// then takes the first-value path and overwrites them.
        /// </summary>
        public void ClearProperty()
        {
            this._type_stored = PropertyDataType.UNKNOWN;
        }

        /// <summary>
        /// Each getter returns the field for its own type whatever was stored, so reading the wrong
        /// type yields that field's default or an old value rather than an error.
        /// </summary>
        public void GetPropertyData(ref UInt16 data)
        {
            data = this._uint16data;
        }

        public void GetPropertyData(ref Int16 data)
        {
            data = this._int16data;
        }

        public void GetPropertyData(ref UInt32 data)
        {
            data = this._uint32data;
        }

        public void GetPropertyData(ref Int32 data)
        {
            data = this._int32data;
        }

        public void GetPropertyData(ref UInt64 data)
        {
            data = this._uint64data;
        }

        public void GetPropertyData(ref double data)
        {
            data = this._doubledata;
        }

        public void GetPropertyData(ref bool data)
        {
            data = this._booleandata;
        }

        public void GetPropertyData(ref string data)
        {
            data = this._stringdata;
        }

        /// <summary>
        /// Returns the stored array reference itself, so changes made through it alter the
        /// property's data.
        /// </summary>
        public void GetPropertyData(ref UInt16[] data)
        {
            data = this._uint16arraydata;
        }

        public void GetPropertyData(ref string[] data)
        {
            data = this._stringarraydata;
        }

        public void GetPropertyData(ref DateTime data)
        {
            data = this._datedata;
        }

        public EvlerioPropertyType GetPropertyType()
        {
            return this._type;
        }

        /// <summary>
        /// Returns the name check object from the latest AddProperty call, or null.
        /// </summary>
        public EvlerioUniqueObjectName GetPropertyCheckUniqueNameObject()
        {
            return this._objNameCheckObject;
        }

        public EvlerioUniqueObjectID32bits GetPropertyCheckUniqueIDObject()
        {
            return this._objIDCheckObject;
        }

        /// <summary>
        /// False after a type mismatch, because that path calls ClearProperty.
        /// </summary>
        public bool IsPropertyInUse()
        {
            return (this._type_stored != PropertyDataType.UNKNOWN);
        }

        public bool IsPropertyReadOnly()
        {
            return this._readonly;
        }

        public bool IsPropertyMultiEdit()
        {
            return this._multiedit;
        }

        /// <summary>
        /// True when every value added since the property was last started was equal; a single
        /// added value counts as the same data.
        /// </summary>
        public bool IsPropertySameData()
        {
            return this._iscleared;
        }

        /// <summary>
        /// True when the latest AddProperty call passed a name or ID check object.
        /// </summary>
        public bool IsPropertyCheckUnique()
        {
            return this._checkunique;
        }

        /// <summary>
        /// One-way: only the first-value path of a later AddProperty, after ClearProperty, can set
        /// the flag back to false.
        /// </summary>
        public void SetPropertyReadOnly()
        {
            this._readonly = true;
        }

        /// <summary>
        /// Returns whether all values added so far are equal, or false on a type mismatch. Example:
        /// adding 5, then 5, then 7 returns true, true, false, leaves 7 stored and sets multi-edit.
        /// A further 5 still returns false, because the equality flag can only stay the same or
        /// drop.
        /// </summary>
        public bool AddProperty(UInt16 data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            // A used property is joined, not replaced, so the new value must have the first
            // value's type.
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.UINT16DATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (UINT16DATA)");
                    // False here is the same result returned for differing data, so only
                    // IsPropertyInUse tells a mismatch from a difference.
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                // The property is read-only if any added object was read-only.
                this._readonly = this._readonly || onlyread;
                // Compared with the previous value before that value is overwritten below; once
                // false, the flag never recovers.
                this._iscleared = (this._iscleared && (this._uint16data == data));
            }
            else
            {
                this._type_stored = PropertyDataType.UINT16DATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            // The newest value always replaces the stored one, whether or not it matched.
            this._uint16data = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            // Set from the latest call only, not accumulated across calls.
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        /// <summary>
        /// Same rules as the UInt16 overload, using the Int16 field.
        /// </summary>
        public bool AddProperty(Int16 data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.INT16DATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (INT16DATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._int16data == data));
            }
            else
            {
                this._type_stored = PropertyDataType.INT16DATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._int16data = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(UInt32 data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.UINT32DATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (UINT32DATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._uint32data == data));
            }
            else
            {
                this._type_stored = PropertyDataType.UINT32DATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._uint32data = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(Int32 data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.INT32DATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (INT32DATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._int32data == data));
            }
            else
            {
                this._type_stored = PropertyDataType.INT32DATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._int32data = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(UInt64 data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.UINT64DATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (UINT64DATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._uint64data == data));
            }
            else
            {
                this._type_stored = PropertyDataType.UINT64DATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._uint64data = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        /// <summary>
        /// Same rules as the other scalar overloads, but equality uses ==, so a NaN value never
        /// counts as equal to anything, including another NaN.
        /// </summary>
        public bool AddProperty(double data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.DOUBLEDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (DOUBLEDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._doubledata == data));
            }
            else
            {
                this._type_stored = PropertyDataType.DOUBLEDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._doubledata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(bool data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.BOOLEANDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (BOOLEANDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._booleandata == data));
            }
            else
            {
                this._type_stored = PropertyDataType.BOOLEANDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._booleandata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        /// <summary>
        /// String == compares contents, so two distinct strings with the same text count as the
        /// same, and two nulls are equal too.
        /// </summary>
        public bool AddProperty(string data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.STRINGDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (STRINGDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._stringdata == data));
            }
            else
            {
                this._type_stored = PropertyDataType.STRINGDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._stringdata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(UInt16[] data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            int i;
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.UINT16ARRAYDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (UINT16ARRAYDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                // A null array on either side, or a length difference, always counts as different,
                // even when both arrays are null. An earlier difference is kept.
                if (this._uint16arraydata == null || data == null || this._uint16arraydata.Length != data.Length)
                {
                    this._iscleared = false;
                }
                else
                {
                    for (i = 0; i < this._uint16arraydata.Length; i++)
                    {
                        if (this._uint16arraydata[i] != data[i])
                        {
                            this._iscleared = false;
                        }
                    }
                }
            }
            else
            {
                this._type_stored = PropertyDataType.UINT16ARRAYDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                // A first array, even a null one, makes the property read as same data until a
                // second array is added.
                this._iscleared = true;
            }
            // Keeps the caller's array reference, not a copy.
            this._uint16arraydata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        public bool AddProperty(string[] data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            int i;
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.STRINGARRAYDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (STRINGARRAYDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                // Same null and length rule as the UInt16 array overload.
                if (this._stringarraydata == null || data == null || this._stringarraydata.Length != data.Length)
                {
                    this._iscleared = false;
                }
                else
                {
                    for (i = 0; i < this._stringarraydata.Length; i++)
                    {
                        // The elements are strings, so != compares text, not references.
                        if (this._stringarraydata[i] != data[i])
                        {
                            this._iscleared = false;
                        }
                    }
                }
            }
            else
            {
                this._type_stored = PropertyDataType.STRINGARRAYDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._stringarraydata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }

        /// <summary>
        /// DateTime equality compares ticks only, so two dates with the same ticks but a different
        /// Kind count as equal.
        /// </summary>
        public bool AddProperty(DateTime data, bool onlyread, EvlerioUniqueObjectID32bits idCheckObject, EvlerioUniqueObjectName nameCheckObject)
        {
            if (this.IsPropertyInUse())
            {
                if (this._type_stored != PropertyDataType.DATEDATA)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Property data type mismatch (DATEDATA)");
                    this.ClearProperty();
                    return false;
                }
                this._multiedit = true;
                this._readonly = (this._readonly || onlyread);
                this._iscleared = (this._iscleared && (this._datedata == data));
            }
            else
            {
                this._type_stored = PropertyDataType.DATEDATA;
                this._multiedit = false;
                this._readonly = onlyread;
                this._iscleared = true;
            }
            this._datedata = data;
            this._objIDCheckObject = idCheckObject;
            this._objNameCheckObject = nameCheckObject;
            this._checkunique = (this._objNameCheckObject != null || this._objIDCheckObject != null);
            return this._iscleared;
        }
    }
}
