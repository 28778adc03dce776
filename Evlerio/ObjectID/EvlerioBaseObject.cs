using System;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using Evlerio.Utilities;

namespace Evlerio.ObjectID
{
	/// <summary>
	/// Root of the object model. Holds the object type, the edit/control/select states and the
	/// editing events every object raises to its owner, and declares the XML, property and
	/// geometry methods that the subclasses override.
	/// </summary>
	public class EvlerioBaseObject : System.Windows.Controls.Control
	{
		#region Protected data
		protected EvlerioObjectType		_evlerioObjectType;
		/// <summary>
		/// Type of the editor object that opens this object; 0 when it has none.
		/// </summary>
		protected EvlerioObjectType		_evlerioObjectEditorType;

		protected bool					_editing;
		protected bool					_readOnly;
		protected bool					_controlling;
		protected bool					_modified;
		protected bool					_selected;
		/// <summary>
		/// Set once the UI elements of the object exist; RefreshObject touches the UI only then.
		/// </summary>
		protected bool					_uiInstantiated;
		/// <summary>
		/// Set by MarkUIModified; the next RefreshObject redraws the object and clears it.
		/// </summary>
		protected bool					_needUIRefresh;
		#endregion	// Protected data

		#region Events
		public event ObjectSelectedEventHandler		ObjectSelected;
		public event ObjectSelectedEventHandler		ObjectModified;
		public event ObjectSelectedEventHandler		ObjectDeleted;
		public event ObjectSelectedEventHandler		ObjectSpecialSelected;
		public event ObjectSelectedEventHandler		ObjectToggleSelected;
		public event ObjectSelectedEventHandler		ObjectMultiSelected;
		public event ObjectSelectedEventHandler		ObjectResizeRequest;
		public event ObjectUndoEventHandler			ObjectUndoRequest;
		public event ObjectDeleteRequestHandler		ObjectDeleteRequest;
		#endregion	// Events

		#region Construction
		public EvlerioBaseObject()
		{
		}

		/// <summary>
		/// Called by the component factory right after construction, with the type code the
		/// object was created for and the type of its editor.
		/// </summary>
		public void InitializeBaseObject(EvlerioObjectType type, EvlerioObjectType editorType)
		{
			_evlerioObjectType = type;
			_evlerioObjectEditorType = editorType;
		}

		/// <summary>
		/// Only marks the UI as gone. Subclasses release their own resources first and then call
		/// this.
		/// </summary>
		public virtual void Cleanup()
		{
			_uiInstantiated = false;
			_selected = false;
		}
		#endregion	// Construction

		#region Public Gets
		public EvlerioObjectType GetEvlerioObjectType()
		{
			return _evlerioObjectType;
		}

		/// <summary>
		/// Objects without a component ID return 0. EvlerioComponent returns its own ID.
		/// </summary>
		public virtual ushort GetObjectComponentID()
		{
			return 0;
		}

		public bool GetSelectState()
		{
			return _selected;
		}
		#endregion	// Public Gets

		#region States
		public virtual void SetEditingState(bool edit)
		{
			_editing = edit;
			_needUIRefresh = true;
		}

		public virtual void SetControllingState(bool control)
		{
			_controlling = control;
			_needUIRefresh = true;
		}

		public virtual void SetModifyState(bool modify)
		{
			_modified = modify;
		}

		public virtual void SetSelectState(bool select)
		{
			_selected = select;
			_needUIRefresh = true;
		}

		public virtual void SetReadOnlyState(bool readOnly)
		{
			_readOnly = readOnly;
			_needUIRefresh = true;
		}

		/// <summary>
		/// Starts (true) or ends (false) an edit that spans several objects, so the owner records
		/// the objects changed in between as one undo step.
		/// </summary>
		public void StartObjectMultipleEdit(bool start)
		{
			if (ObjectUndoRequest != null)
			{
				EvlerioObjectUndoEventArgs args = new EvlerioObjectUndoEventArgs(UndoAction.MODIFY, this);
				args._multiStart = start;
				args._multiEnd = !start;
				ObjectUndoRequest(this, args);
			}
		}

		/// <summary>
		/// Asks for a redraw on the next RefreshObject.
		/// </summary>
		public void MarkUIModified()
		{
			_needUIRefresh = true;
		}

		public virtual void RefreshObject()
		{
		}
		#endregion	// States

		#region Clone
		/// <summary>
		/// Copies this object's state into obj. The base copies the type codes only; every
		/// subclass adds its own fields.
		/// </summary>
		public virtual void EvlerioObjectClone(EvlerioBaseObject obj)
		{
			if (obj == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseObject->EvlerioObjectClone: Null object passed in");
				return;
			}

			obj._evlerioObjectType = _evlerioObjectType;
			obj._evlerioObjectEditorType = _evlerioObjectEditorType;
		}

		/// <summary>
		/// Creates the child object type this object owns (IO points, links). The base owns no
		/// children and returns null.
		/// </summary>
		protected virtual EvlerioBaseObject createChildObject()
		{
			return null;
		}
		#endregion	// Clone

		#region XML Read/Write
		/// <summary>
		/// Reads the attributes only. Subclasses read their child elements after calling this.
		/// </summary>
		public virtual void LoadXML(XPathNavigator nav)
		{
			LoadXMLAttribute(nav);
		}

		/// <summary>
		/// The base object has no attributes of its own.
		/// </summary>
		public virtual void LoadXMLAttribute(XPathNavigator nav)
		{
		}

		/// <summary>
		/// The caller writes the opening "&lt;NODE" first. This writes the attributes, closes the
		/// opening tag and leaves the element open for children and the closing tag.
		/// </summary>
		public virtual void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			UpdateXMLAttributes(fs);

			EvlerioUtility.FileAddText(fs, ">\n");
		}

		/// <summary>
		/// The base object writes no attributes of its own.
		/// </summary>
		public virtual void UpdateXMLAttributes(FileStream fs)
		{
		}
		#endregion	// XML Read/Write

		#region Property Tool
		/// <summary>
		/// Adds this object's properties to the list. The base adds none and returns true.
		/// </summary>
		public virtual bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			return true;
		}

		/// <summary>
		/// Returns true only when the property was taken by this class. The base takes none.
		/// </summary>
		public virtual bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			return false;
		}
		#endregion	// Property Tool

		#region Geometry
		/// <summary>
		/// Widens the box x1,y1 - x2,y2 so that it holds this object. The base has no area.
		/// </summary>
		public virtual void CalculateBoundingBox(ref int x1, ref int y1, ref int x2, ref int y2, bool includeLink)
		{
		}

		/// <summary>
		/// Selects this object when it lies inside the rectangle and adds it to selectedObjects.
		/// The base has no area and is never selected.
		/// </summary>
		public virtual void MultiSelectObject(int x1, int y1, int x2, int y2, ArrayList selectedObjects, ArrayList selectedIOs)
		{
		}

		/// <summary>
		/// Moves by delta_x/delta_y and grows by delta_width/delta_height. The base has no
		/// geometry.
		/// </summary>
		public virtual void RePositionAndSizeObject(int delta_x, int delta_y, int delta_width, int delta_height)
		{
		}

		/// <summary>
		/// Reduces the requested deltas to what this object allows, so a group move stops at the
		/// first object that meets a limit. The base has no limits.
		/// </summary>
		public virtual void CheckRePositionAndSizeObject(ref int delta_x, ref int delta_y, ref int delta_width, ref int delta_height)
		{
		}
		#endregion	// Geometry

		#region Invoke Callbacks
		protected void invokeObjectSelectedCallback()
		{
			if (ObjectSelected != null)
				ObjectSelected(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectSelectedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectSelected != null)
				ObjectSelected(this, e);
		}

		protected void invokeObjectModifiedCallback()
		{
			if (ObjectModified != null)
				ObjectModified(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectModifiedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectModified != null)
				ObjectModified(this, e);
		}

		protected void invokeObjectDeletedCallback()
		{
			if (ObjectDeleted != null)
				ObjectDeleted(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectDeletedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectDeleted != null)
				ObjectDeleted(this, e);
		}

		protected void invokeObjectDeleteRequestCallback()
		{
			if (ObjectDeleteRequest != null)
				ObjectDeleteRequest(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectDeleteRequestCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectDeleteRequest != null)
				ObjectDeleteRequest(this, e);
		}

		protected void invokeObjectMultiSelectedCallback()
		{
			if (ObjectMultiSelected != null)
				ObjectMultiSelected(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectMultiSelectedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectMultiSelected != null)
				ObjectMultiSelected(this, e);
		}

		protected void invokeObjectToggleSelectedCallback()
		{
			if (ObjectToggleSelected != null)
				ObjectToggleSelected(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
		}

		protected void invokeObjectToggleSelectedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectToggleSelected != null)
				ObjectToggleSelected(this, e);
		}

		protected void invokeObjectSpecialSelectedCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectSpecialSelected != null)
				ObjectSpecialSelected(this, e);
		}

		/// <summary>
		/// Asks the owner to move/resize the selection by the given deltas.
		/// </summary>
		protected void invokeObjectResizeRequestCallback(int delta_x, int delta_y, int width, int height)
		{
			if (ObjectResizeRequest != null)
			{
				EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected);
				args.SetXYWidthHeight(delta_x, delta_y, width, height);
				ObjectResizeRequest(this, args);
			}
		}

		protected void invokeObjectResizeRequestCallback(EvlerioObjectEditingEventArgs e)
		{
			if (ObjectResizeRequest != null)
				ObjectResizeRequest(this, e);
		}

		/// <summary>
		/// Marks the start of a move/resize drag, so the owner saves the undo state first.
		/// </summary>
		protected void invokeObjectResizeStartCallback()
		{
			if (ObjectResizeRequest != null)
			{
				EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected);
				args.StartModify();
				ObjectResizeRequest(this, args);
			}
		}

		protected void invokeObjectResizeEndCallback()
		{
			if (ObjectResizeRequest != null)
			{
				EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected);
				args.EndModify();
				ObjectResizeRequest(this, args);
			}
		}

		protected void invokeObjectUndoRequestCallback(EvlerioObjectUndoEventArgs e)
		{
			if (ObjectUndoRequest != null)
				ObjectUndoRequest(this, e);
		}

		/// <summary>
		/// Asks the owner to record this object for undo with the given action.
		/// </summary>
		protected void invokeObjectUndoRequestCallback(UndoAction action)
		{
			if (ObjectUndoRequest != null)
				ObjectUndoRequest(this, new EvlerioObjectUndoEventArgs(action, this));
		}
		#endregion	// Invoke Callbacks
	}
}
