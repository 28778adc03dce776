/*
 * Holds the attributes of one component definition element, read from XML by LoadXML and exposed
 * through plain getters. A derived definition such as ConnectivityComponentDefinition calls this
 * LoadXML first and then reads its own attributes from the same navigator. LoadXML must run before
 * the getters mean anything; until then they return null strings, 0 and false. The obsolete and
 * hidden flags are protected, so derived classes can also set them.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    using System;
    using System.IO;
    using System.Xml.XPath;

	using Evlerio.ObjectID;
	using Evlerio.Utilities;

	/// <summary>
	/// Base class for all DSP Design Definition
	/// </summary>
	public class ComponentDefinition
	{
		// Component definition attribute name
		private const string COMPONENT_ID = "ID";
		private const string COMPONENT_NAME = "NAME";
		private const string COMPONENT_DESC = "DESC";
		private const string COMPONENT_TYPE = "TYPE";
		private const string COMPONENT_IMAGE = "IMAGE";
		// For Drag and Drop Demo
		private const string COMPONENT_DRAG_CUR = "DRAG_CURSOR";
		private const string COMPONENT_DRAG_TYPE = "DRAG_TYPE";
		private const string COMPONENT_OBSOLETE = "OBSOLETE";
        private const string COMPONENT_DISPLAY_ORDER = "DISPLAY_ORDER";
        private const string COMPONENT_HIDDEN = "HIDDEN";
        private const string COMPONENT_ISLIMITED_INSTANCE = "LIMITED_OBJ";
        private const string COMPONENT_LIMITED_INSTANCE_COUNT = "LIMITED_OBJ_COUNT";
        
		// Common variables
		protected bool _obsolete;
        protected bool _hidden;
		private uint _defID;
        private string _defName;
        private string _defDescription;
        private string _defType;
        private string _defImageFile;
		// For Drag and Drop Demo
		private string _defDragCursor;
		private string _defDragType;
        private uint _defDisplayOrder;

        private bool _isLimitedInstanceObject;
        private uint _limitedObjectCount;

        public ComponentDefinition()
        {}
	
		/// <summary>
		/// Reads attributes from the element the navigator is positioned on and returns the parsed
		/// ID. XPathNavigator.GetAttribute yields an empty string for a missing attribute, so
		/// absent text attributes become "" rather than null. Numeric attributes go through
		/// Convert.ToUInt32, which throws on text that is not a number or lies outside
		/// 0..4294967295.
		/// </summary>
		public virtual uint LoadXML(XPathNavigator nav)
		{
            string defID = nav.GetAttribute(COMPONENT_ID, string.Empty);
            // An absent or empty ID leaves _defID unchanged, which is 0 on a fresh instance.
            if ((defID != null) && (defID != ""))
                _defID = Convert.ToUInt32(defID);

            _defName = nav.GetAttribute(COMPONENT_NAME, string.Empty);

            _defDescription = nav.GetAttribute(COMPONENT_DESC, string.Empty);

            _defType = nav.GetAttribute(COMPONENT_TYPE, string.Empty);

            _defImageFile = nav.GetAttribute(COMPONENT_IMAGE, string.Empty);

			// For Drag and Drop Demo
			_defDragCursor = nav.GetAttribute(COMPONENT_DRAG_CUR, string.Empty);
			_defDragType = nav.GetAttribute(COMPONENT_DRAG_TYPE, string.Empty);
			
			// Only the exact upper-case text "TRUE" sets these flags; "true" or "1" give false.
			_obsolete = nav.GetAttribute(COMPONENT_OBSOLETE, string.Empty) == "TRUE";
            _hidden = nav.GetAttribute(COMPONENT_HIDDEN, string.Empty) == "TRUE";

            defID = nav.GetAttribute(COMPONENT_DISPLAY_ORDER, string.Empty);
            // Unlike the limited-instance fields below, a missing display order keeps any earlier
            // value instead of being reset.
            if ((defID != null) && (defID != ""))
                _defDisplayOrder = Convert.ToUInt32(defID);

            defID = nav.GetAttribute(COMPONENT_ISLIMITED_INSTANCE, string.Empty);
            // Reset to false on every load, so reloading an element without this attribute clears
            // a flag set earlier.
            if ((defID != null) && (defID == "TRUE"))
                _isLimitedInstanceObject = true;
            else
                _isLimitedInstanceObject = false;

            defID = nav.GetAttribute(COMPONENT_LIMITED_INSTANCE_COUNT, string.Empty);
            // A missing count yields 0, e.g. LIMITED_OBJ="TRUE" with no LIMITED_OBJ_COUNT gives a
            // limited object with a count of 0.
            if ((defID != null) && (defID != ""))
                _limitedObjectCount = Convert.ToUInt32(defID);
            else
                _limitedObjectCount = 0;

            // Returned so the caller can key the definition by its ID; a derived LoadXML passes
            // this value on as its own result.
            return _defID;
		}

		/// <summary>
		/// Empty here: this class writes nothing to fs and ignores its other arguments.
		/// </summary>
		public virtual void UpdateXML(FileStream fs, bool requireMappedString, string[] dynamicDisplayNames)
		{
		}
	

		public uint GetDefinitionID()
		{
			return _defID;	
		}

		/***********************************************************************************************************/
		public string GetName()
		{
            return _defName;
		}

		/***********************************************************************************************************/
		public string GetDescription()
		{
            return _defDescription;
		}
		/***********************************************************************************************************/
		public string GetImageFile()
		{
            return _defImageFile;
		}

		/***********************************************************************************************************/
		// For Drag and Drop Demo
		public string GetDragCursorFile()
		{
            return _defDragCursor;
		}
		/***********************************************************************************************************/
		// For Drag and Drop Demo
		public string GetDragType()
		{
            return _defDragType;
		}
		/***********************************************************************************************************/
		public string GetComponentType()
		{
            return _defType;
		}
		/***********************************************************************************************************/
		public bool IsObsolete()
		{
			return _obsolete;
		}

        public bool IsHidden()
		{
            return _hidden;
		}

        public uint GetComponentDisplayOrder()
		{
            return _defDisplayOrder;
		}

        public bool GetIsLimitedInstanceObject() 
        {
            return _isLimitedInstanceObject;
        }

        public uint GetLimitedObjectCount() 
        {
            return _limitedObjectCount;
        }
    }
}
