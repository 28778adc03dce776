/*
 * Provides the system-type IO point. It sets its object type, then passes initialization, UI
 * creation, cloning, refresh and property handling to the EvlerioIO base. Link information comes
 * from the first link object, which must be a SystemLink. The device physical ID and device name
 * come from the parent component. The cable type and cable ID queries return fixed strings when
 * the point is unconnected or has more than one link.
 */
using System;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;

using Evlerio;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioDevices;

namespace Evlerio.GalteRel.Systems
{
    #region SystemIO Class
    public class SystemIO : EvlerioIO
    {
        #region Construction
        public SystemIO()
        {
			_evlerioObjectType					= EvlerioObjectType.OBJECT_IO_SYSTEM;
        }
		#endregion Construction
		
		#region Destruction
		public override void Cleanup()
        {
			base.Cleanup();
        }		
		#endregion Destruction

        #region Initializer
        public override bool Initialize(EvlerioConnectivityComponent parent, IOGroupType groupType, IOPointType pointType, IOINOUT inout, uint pointNumber, uint groupIndex, uint pointIndex, uint positionIndex, string label)
		{
			if (!base.Initialize(parent, groupType, pointType, inout, pointNumber, groupIndex, pointIndex, positionIndex, label))
				return false;

			return true;
		}
        #endregion Initializer

        #region Functional
        /// <summary>
        /// Returns true at once if the UI already exists, so repeated calls are harmless. A null
        /// group grid is logged and fails before the base creates anything.
        /// </summary>
        public override bool InstantiateUI(Canvas container, Grid groupGrid)
		{
			if (_uiInstantiated)
				return true;
			
			if (groupGrid == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "DSPIO->InstantiateUI: Null Container. Cannot create IO points");
				return false;
			}

			if (!base.InstantiateUI(container, groupGrid))
				return false;

			return true;
		}
		
		//
		// This function is used to clone a SystemIO from a base object
		//
		public override void EvlerioObjectClone(EvlerioBaseObject obj)
		{
			// A null source is logged and returned early, so the base clone is skipped. The
			// discard cast throws if the source is not a SystemIO.
			if (obj == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "SystemIO->EvlerioObjectClone: Null object passed in");
				return;
			}

			base.EvlerioObjectClone(obj);

			_ = ((SystemIO)obj);
		}
		
		//
		// Virtually private.  Called by child implementation ONLY
		// To be called whenever the object needs to refresh itself
		//
		public override void RefreshObject()
		{
			base.RefreshObject();
		}
		
		#endregion Functional
        
		#region LinkInfo
		/// <summary>
		/// Only the first link is consulted. If the list is missing or empty, or that link is null
		/// or not a SystemLink, both outputs are set to null.
		/// </summary>
		public override void LocateRemoteConnectionData(ref string deviceName, ref string ioName)
		{
			if (_linkObjects == null || _linkObjects.Count <= 0 || _linkObjects[0] == null || !(_linkObjects[0] is SystemLink))
			{
				deviceName = null;
				ioName = null;
				return;
			}

			((SystemLink)_linkObjects[0]).LocateRemoteConnectionData(ref deviceName, ref ioName);		
		}

		/// <summary>
		/// Returns 0 when there is no parent, and null for the name in the same case.
		/// </summary>
		public override ulong LocateDevicePhysicalID()
		{
			if (_parentComponent == null)
				return 0;
			
			return _parentComponent.LocateDevicePhysicalID();
		}
		
		public override string LocateDeviceName()
		{
			if (_parentComponent == null)
				return null;
			
			return _parentComponent.LocateDeviceName();
		}		
		
		// This is a virtually private.
		// Only available to EvlerioConenctivityComponent or derived childs
		protected override EvlerioBaseObject createChildObject()
		{
			// Links created for this point are system links, made with no project container.
			return ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_LINK_SYSTEM);
		}
		
		/// <summary>
		/// A null list gives "Not Connected" and more than one link gives "Multiple Cables". An
		/// empty list skips the loop and returns null, as does a single link that is not a
		/// SystemLink. GetCableID below follows the same rules.
		/// </summary>
		public string GetCableType()
		{
			if (_linkObjects == null)
				return "Not Connected";
			
			if (_linkObjects.Count > 1)
				return "Multiple Cables";
			
			foreach (EvlerioLink obj in _linkObjects)
			{
				if (obj != null && obj is SystemLink)
					return ((SystemLink)obj).GetCableType();
			}
			return null;
		}
		
		public string GetCableID()
		{
			if (_linkObjects == null)
				return "Not Connected";
			
			if (_linkObjects.Count > 1)
				return "Multiple Cables";
			
			foreach (EvlerioLink obj in _linkObjects)
			{
				if (obj != null && obj is SystemLink)
					return ((SystemLink)obj).GetCableID();
			}
			return null;
		}
		#endregion LinkInfo
		
		#region Properties
		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			if (!base.LoadPropertyAttributes(propertyList))
				return false;

			return true;
		}

		/// <summary>
		/// Adds no property types of its own: it returns true only when the base handled the
		/// property, and false otherwise.
		/// </summary>
		public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			if (base.UpdatePropertyAtributes(propertyData))
				return true;

			EvlerioPropertyType 		newPropertyType = propertyData.GetPropertyType();
			
			return false;
		}
		#endregion Properties
    }
	#endregion SystemIO Class
}
