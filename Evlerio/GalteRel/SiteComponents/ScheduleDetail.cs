/*
 * Holds one scheduled entry: a preset ID, a start date and time, a recurrence kind and an end
 * date, shown as a templated row inside a SchedulerContainer. State enters through
 * LoadXMLAttribute or the property sheet and leaves through UpdateXML/UpdateXMLAttributes for the
 * project file and GenerateConfigXML for the device configuration. Property-sheet edits are first
 * applied to a scratch clone, which the parent container checks with WillCreateConflict before the
 * real fields change. ConflictSchedule decides whether two entries fire at the same minute on an
 * overlapping day. OnApplyTemplate caches template parts, and RefreshObject copies the fields into
 * them.
 */
using System;
using System.Xml.XPath;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.SiteComponents
{
    public class ScheduleDetail : EvlerioPopupMenuComponent
    {       
       /// <summary>
       /// Starts as X_CURRENT_PRESET_ID; RefreshObject leaves the preset text untouched while it
       /// keeps that value.
       /// </summary>
       private ushort _presetID = EvlerioConstant.X_CURRENT_PRESET_ID;
       /// <summary>
       /// Stored in XML as its ushort value (NONE 0 through YEARLY 4), so reordering members
       /// changes what saved files load as.
       /// </summary>
       public enum RecurringType {NONE, DAILY, WEEKLY, MONTHLY, YEARLY};
       private DateTime _dateTime;
       private RecurringType _recurringType;
       /// <summary>
       /// Only meaningful when _recurringType is not NONE: it is written to XML and used for range
       /// checks only then, with the start date used in its place otherwise.
       /// </summary>
       private DateTime _endDateTime;

       #region COMPONENT XPARTS
       private Label _presetLabel;
       private Label _dateLabel;
       private Label _endDateLabel;
       private TextBlock _preset;
       private TextBlock _date;
       private TextBlock _time;
       private TextBlock _recurrentTypeDisplay;
       private TextBlock _endDate;	
       #endregion

//=================================================================================
//Constructor Method
//=================================================================================
       public ScheduleDetail()
       {
          // FindResource throws if the template key is missing, so each instance, including the
          // scratch copies made in UpdatePropertyAtributes, needs the resource available.
          this.Template = (FindResource(EVLERIO_TEMPLATE) as ControlTemplate);
	  // Start and end both default to today at 08:55 with zero seconds.
	  _dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 8, 55, 0, DateTime.Now.Kind);
          _endDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 8, 55, 0, DateTime.Now.Kind);
       }

       /// <summary>
       /// Copies this entry's values into obj, the target, not the other way round;
       /// UpdatePropertyAtributes relies on this to fill a scratch copy.
       /// </summary>
       public override void EvlerioObjectClone(EvlerioBaseObject obj)
       {
          if (obj == null)
          {
	    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ScheduleDetail->EvlerioObjectClone: Null object passed in");
	    return;
	  }
          base.EvlerioObjectClone(obj);
          ScheduleDetail schedule = (ScheduleDetail)obj;
          schedule._presetID = _presetID;          
          schedule._recurringType = _recurringType;
          // A new DateTime is built from the parts, which also drops sub-second precision.
          schedule._dateTime = new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, _dateTime.Hour, _dateTime.Minute, _dateTime.Second, _dateTime.Kind);
          schedule._endDateTime = new DateTime(_endDateTime.Year, _endDateTime.Month, _endDateTime.Day, _endDateTime.Hour, _endDateTime.Minute, _endDateTime.Second, _endDateTime.Kind);

       }
       public override void Cleanup()
       {
          base.Cleanup();
       }

       #region XML UPDATE
//=================================================================================
//Load XML
//=================================================================================
       public override void LoadXMLAttribute(XPathNavigator nav)
       {          
          //load base attribute first
          base.LoadXMLAttribute(nav);
          // A missing or empty attribute becomes DateTime.MinValue, which UpdateXMLAttributes
          // treats as not set and does not write.
          string value = nav.GetAttribute(XML_SCHEDULE_DATETIME, string.Empty);
          if(value != null && value != "")
          {
             // Parsed with the current culture, matching the default ToString formatting used when
             // the value is written.
             _dateTime = Convert.ToDateTime(value);
          }
          else
          {
             _dateTime = DateTime.MinValue;
          }
          value = nav.GetAttribute(XML_SCHEDULE_RECURRING_END, string.Empty);
          if(value != null && value != "")
          {
             _endDateTime = Convert.ToDateTime(value);
          }
          else
          {
             _endDateTime = DateTime.MinValue;
          }
          value = nav.GetAttribute(XML_SCHEDULE_RECURRING_TYPE, string.Empty);
          if(value != null && value != "")
          {
             // The stored number is cast directly to the enum; a value outside 0 to 4 still loads
             // as an unnamed enum value.
             _recurringType = (RecurringType)Convert.ToUInt16(value);
          }
	  value = nav.GetAttribute(XML_SCHEDULE_PRESET_ID, string.Empty);
	  if (value != null && value != "")
          {
	     // When the attribute is absent the preset ID keeps its current value, not a reset
	     // default.
	     _presetID = Convert.ToUInt16(value);
	  }
       }
//=================================================================================
//Update XML
//=================================================================================
       public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
       {
	  // The element is opened without a closing bracket so the base call can append to the same
	  // start tag before the closing tag is written.
	  string xmlStr = string.Format("<{0}",XML_SCHEDULE_NODE);
	  EvlerioUtility.FileAddText(fs, xmlStr);
          base.UpdateXML(fs, fullPreset, fullControl);
          //end of element
	  xmlStr = string.Format("</{0}>\n", XML_SCHEDULE_NODE);
	  EvlerioUtility.FileAddText(fs, xmlStr);
       }
//=================================================================================
//Update XML Property Attributes
//=================================================================================
       public override void UpdateXMLAttributes(FileStream fs)
       {
          // Starting from null is fine here, since string concatenation treats null as empty.
          string xmlStr = null;
	  base.UpdateXMLAttributes(fs);
	  // The preset ID is written on every call, even when it still holds X_CURRENT_PRESET_ID.
	  xmlStr += string.Format(" {0}=\"{1}\"", XML_SCHEDULE_PRESET_ID, _presetID);          
	  if(_dateTime != DateTime.MinValue)
          {
             xmlStr += string.Format(" {0}=\"{1}\"", XML_SCHEDULE_DATETIME, _dateTime);
          }
	  if(_recurringType != RecurringType.NONE)
          {
             xmlStr += string.Format(" {0}=\"{1}\"", XML_SCHEDULE_RECURRING_TYPE, (ushort)_recurringType);
          }
	  // The end date is written only for recurring entries, so a one-time entry reloads with an
	  // end of DateTime.MinValue.
	  if(_recurringType != RecurringType.NONE)
          {
             xmlStr += string.Format(" {0}=\"{1}\"", XML_SCHEDULE_RECURRING_END, _endDateTime);
          }

	  EvlerioUtility.FileAddText(fs, xmlStr);
       }

       /// <summary>
       /// Writes one self-closed SCHEDULE element per call for the device configuration, using the
       /// RECURRING_* strings as TYPE.
       /// </summary>
       public void GenerateConfigXML(FileStream confFS)
       {
          string xmlStr = null;
          int month = 0;
          int day = 0;
          int dayOfWeek = 0;
          month = _dateTime.Month;
          day = _dateTime.Day;
          // DayOfWeek casts to 0 for Sunday through 6 for Saturday.
          dayOfWeek = (int)_dateTime.DayOfWeek; 

	    // For a one-time entry END_DATE repeats the start date; MONTH, DAY and DAY_OF_WEEK all
	    // come from the start, whatever the recurrence.
	    xmlStr = string.Format("<SCHEDULE TYPE=\"{0}\" PRESET=\"{1}\" START_DATE=\"{2}\" END_DATE=\"{3}\" TIME=\"{4}\" MONTH=\"{5}\" DAY=\"{6}\" DAY_OF_WEEK=\"{7}\"></SCHEDULE>\n", RecurringName(_recurringType), _presetID, EvlerioUtility.GetDateComponent(_dateTime), EvlerioUtility.GetDateComponent(_recurringType == RecurringType.NONE ? _dateTime : this._endDateTime), EvlerioUtility.GetTimeComponent(_dateTime), month, day, dayOfWeek);
          EvlerioUtility.FileAddText(confFS,xmlStr);
       }
       #endregion
//=================================================================================
// Setup Method
//================================================================================        
       public void SetupParentScheduleContainer(SchedulerContainer parent)
       {
          // Needed before property edits can commit: UpdatePropertyAtributes only applies date,
          // time and recurrence changes when this parent is a SchedulerContainer.
          _parentContainer = parent;
       }

//=================================================================================
// Update Method
//=================================================================================
       public bool AddMinute()
       {
	  //get all elements
	  int year = _dateTime.Year;
	  int month = _dateTime.Month;
	  int day = _dateTime.Day;
	  int hour = _dateTime.Hour;
	  int min  = _dateTime.Minute + 1;
	  //carry over
	  if(min >= 60)
	  {
	    hour ++;
	    min = 0;
	    if(hour >= 24)
	    {
	       day ++;
	       hour = 0;
	       // Because the day never gets past 27 and month and year are never carried, the DateTime
	       // built below is valid in every month.
	       if(day >= 28)
	       {
	          return false;
	       }
	    }
	  }
          _dateTime = new DateTime(year, month, day, hour, min, 0, _dateTime.Kind);
          // The end is reset to the same moment as the new start, so any longer recurrence range
          // is replaced.
          _endDateTime = new DateTime(year, month, day, hour, min, 0, _dateTime.Kind);
	  return true;
       }
//=================================================================================
//Object Component XPart Related
//=================================================================================       
       public override void OnApplyTemplate()
       {
	  // Same values as DEFAULT_COMPONENT_WIDTH and DEFAULT_COMPONENT_HEIGHT.
	  _componentMinWidth = 400;
	  _componentMinHeight = 70;

          // Parts are looked up only while their cached field is null; SwitchObjectTemplate clears
          // the fields so a new template is searched again.
          if (_presetLabel == null)
	  {
	     _presetLabel = GetTemplateChild(XPART_SCHEDULE_PRESET_LABEL) as Label;
	  }
	  if (_dateLabel == null)
	  {
	     _dateLabel = GetTemplateChild(XPART_SCHEDULE_DATE_LABEL) as Label;
	  }
	  if (_endDateLabel == null)
	  {
	     _endDateLabel = GetTemplateChild(XPART_SCHEDULE_END_DATE_LABEL) as Label;
	  }
	  if (_preset == null)
	  {
	     _preset = GetTemplateChild(XPART_SCHEDULE_PRESET) as TextBlock;
	  }
	  if (_date == null)
	  {
	     _date = GetTemplateChild(XPART_SCHEDULE_DATE) as TextBlock;
	  }
	  if (_time == null)
	  {
	     _time = GetTemplateChild(XPART_SCHEDULE_TIME) as TextBlock;
	  }
	  if (_recurrentTypeDisplay == null)
	  {
	     _recurrentTypeDisplay = GetTemplateChild(XPART_SCHEDULE_RECURRING_TYPE) as TextBlock;
	  }
	  if (_endDate == null)
	  {
	     _endDate = GetTemplateChild(XPART_SCHEDULE_END_DATE) as TextBlock;
	  }

          // Called after the parts are cached and before the label texts are set.
          base.OnApplyTemplate();	

	  if (_presetLabel != null)
          {
	     _presetLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.GENERAL_PRESET);
	  }
	  if (_dateLabel != null)
          {
	     _dateLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SCHEDULE_DATE);
	  }
	  if (_endDateLabel != null)
          {
	     _endDateLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SCHEDULE_ENDDATE);
	  }
       }

       public override void SwitchObjectTemplate(string newTemplate)
       {
	  base.SwitchObjectTemplate(newTemplate);

	  // Drops references into the old template so the next OnApplyTemplate fetches the parts from
	  // the new one.
	  _presetLabel = null;
	  _dateLabel = null;
	  _endDateLabel = null;
          _preset = null;
          _date = null;
          _time = null;
          _recurrentTypeDisplay = null;
          _endDate = null;

       }
//=================================================================================
//RefreshObject Method
//=================================================================================
       public override void RefreshObject()
       {
          base.RefreshObject();
	  if (_componentGrid != null)
	  {
	     // One-time entries get a light gray background and recurring ones a darker gray.
	     _componentGrid.Background = _recurringType == RecurringType.NONE ? Brushes.LightGray : Brushes.Gray;
	  }
          if (_preset != null && _presetID != EvlerioConstant.X_CURRENT_PRESET_ID)
	  {
	     // The preset ID is shown one-based, so ID 0 appears as "(1) name". This needs
	     // _projectContainer and its preset set to be non-null.
	     _preset.Text = string.Format("({0}) {1}", _presetID + 1, _projectContainer.GetProjectPreset().GetPresetName(_presetID));  
	  }
	  if (_date != null)
	  {
	     // "D" is the culture's long date pattern and "t" its short time pattern.
	     _date.Text = _dateTime.ToString("D");
	  }
	  if (_time != null)
	  {
	     _time.Text = _dateTime.ToString("t");
	  }
	  if (_endDate != null)
	  {
	     _endDate.Text = _endDateTime.ToString("D");
	  }      
	  if (_recurrentTypeDisplay != null)
	  {
	     _recurrentTypeDisplay.Text = RecurringName(_recurringType);
	  }
	  // The end date and its label are shown only for recurring entries and collapsed for one-time
	  // ones.
	  if (_recurringType != RecurringType.NONE)
	  {
	     if (_endDate != null)
	     {
	        _endDate.Visibility = Visibility.Visible;
	     }
	     if (_endDateLabel != null)
	     {
	        _endDateLabel.Visibility = Visibility.Visible;
	     }
	  }
	  else
	  {
	     if (_endDate != null)
	     {
	        _endDate.Visibility = Visibility.Collapsed;
	     }
	     if (_endDateLabel != null)
	     {
	        _endDateLabel.Visibility = Visibility.Collapsed;
	     }
	  }
       }
       /// <summary>
       /// Returns true when both entries fire at the same hour and minute on a shared day, and
       /// fills message from this entry's name, type, start, end and time. The day check is settled
       /// by the first matching recurrence kind among DAILY, WEEKLY, MONTHLY, YEARLY on either
       /// side. For example, a weekly entry starting on a Monday and a monthly entry on a Monday in
       /// its range conflict because the weekly branch compares only DayOfWeek, while two one-time
       /// entries on different days never conflict.
       /// </summary>
       public bool ConflictSchedule(ScheduleDetail schedule, ref string message)
       {
	 // message is only written when a conflict is found; otherwise the caller's string is
	 // unchanged.
	 bool ConflictDetected = false;
	 //we only concern about the case that we are moving
	 //if its in the same time
	 if (_dateTime.Hour != schedule._dateTime.Hour)
         {
	   return false;
	 }
         if (_dateTime.Minute != schedule._dateTime.Minute)
         {
	    return false;
         } 
	 //if track same date
	 if (_dateTime.CompareTo(schedule._dateTime) == 0)
	 {
	    ConflictDetected = true;
	 }
	 else
	 {
	    //check the range period
	    if ((_recurringType == RecurringType.NONE ? _dateTime : _endDateTime).Date < schedule._dateTime.Date)
	    {
	       return false;
	    }
	    if ((schedule._recurringType == RecurringType.NONE ? schedule._dateTime : schedule._endDateTime).Date < _dateTime.Date)
	    {
	       return false;
	    }
	    //check daily
	    if (_recurringType == RecurringType.DAILY || schedule._recurringType == RecurringType.DAILY)
	    {
	       ConflictDetected = true;
	    }
	    else if (_recurringType == RecurringType.WEEKLY || schedule._recurringType == RecurringType.WEEKLY)
	    {
	       if (_dateTime.DayOfWeek == schedule._dateTime.DayOfWeek)
	       {
		  ConflictDetected = true;
	       }
	    }
	    else if (_recurringType == RecurringType.MONTHLY || schedule._recurringType == RecurringType.MONTHLY)
	    {
	       if (_dateTime.Day == schedule._dateTime.Day)
	       {
		  ConflictDetected = true;
	       }
	    }
	    else if (_recurringType == RecurringType.YEARLY || schedule._recurringType == RecurringType.YEARLY)
	    {
	       // DayOfYear shifts by one after February in leap years, so the same calendar day can
	       // compare as different across years.
	       if (_dateTime.DayOfYear == schedule._dateTime.DayOfYear)
	       {
		  ConflictDetected = true;
	       }
	    }
	 } //conflict range search
	 if(ConflictDetected)
	 {
	    message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.CONFLICT_SCHEDULE_DEDUCTED), _name, RecurringName(_recurringType), EvlerioUtility.GetDateComponent(_dateTime), EvlerioUtility.GetDateComponent(_recurringType == RecurringType.NONE ? _dateTime : this._endDateTime), EvlerioUtility.GetTimeComponent(_dateTime));
         }
	 return ConflictDetected;
       }

//=================================================================================
//SetPosition Method
//=================================================================================
       public override void SetPosition(int x, int y)
       {
	  //this is special container, force y no overlap layout
	  base.SetPosition(10,y);
       }
//=================================================================================
//SetPresetID Method
//=================================================================================
       public void SetPresetID(ushort presetID)
       {
          _presetID = presetID;
       }
//=================================================================================
//GetStartDate Method
//=================================================================================
       public DateTime GetStartDate()
       {
          return _dateTime;
       }
//=================================================================================
//GetRecurringType Method
//=================================================================================
       public RecurringType GetRecurringType(string value)
       {
	  // Unknown strings and null fall to the default and map to NONE.
	  switch(value)
	  {
	    // These are the same strings RecurringName produces, so display text and property-sheet
	    // values parse back to the same enum.
	    case RECURRING_DAILY:
                 return RecurringType.DAILY;
	    case RECURRING_WEEKLY:
                 return RecurringType.WEEKLY;
	    case RECURRING_MONTHLY:
                 return RecurringType.MONTHLY;
	    case RECURRING_YEARLY:
                 return RecurringType.YEARLY;
	    case RECURRING_NONE:
	    default:
                 return RecurringType.NONE;
	  }
       }

//=================================================================================
//GetRecurringName Method
//=================================================================================
       public string RecurringName(RecurringType type)
       {
	  switch(type)
	  {
	    case RecurringType.DAILY:
                 return RECURRING_DAILY;
	    case RecurringType.WEEKLY:
                 return RECURRING_WEEKLY;
	    case RecurringType.MONTHLY:
                 return RECURRING_MONTHLY;
	    case RecurringType.YEARLY:
                 return RECURRING_YEARLY;
	    case RecurringType.NONE:
	    default:
                 return RECURRING_NONE;
	  }
       }

//=================================================================================
//Keypanel Notification and Callback
//=================================================================================
    #region PROPERTY SHEET
       public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
       {
          // readOnly is true unless the object is being edited, is not in control mode and is not
          // itself read-only.
          bool readOnly;
          string[] presetList = null;
          string presetName = null;

          if (!base.LoadPropertyAttributes(propertyList))
          {
             return false;
          }
          readOnly = !(_editing && !_controlling && !_readOnly);
          // With no project or project preset, the preset list and name go to the sheet as null.
          if(_projectContainer != null && _projectContainer.GetProjectPreset() != null)
	  {
	     presetList = _projectContainer.GetProjectPreset().GetPresetList();
	     presetName = _projectContainer.GetProjectPreset().GetPresetName(_presetID);
	  }	     
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_ALLOW_PRESET_NAME, presetList, readOnly);
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_PRESET_NAME, presetName, readOnly);
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_RECURRING_TYPE, RecurringName(_recurringType), readOnly);
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_DATE, _dateTime, readOnly);
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_TIME, _dateTime,  readOnly);
	  propertyList.AddProperty(EvlerioPropertyType.SCHEDULE_END_DATE, _endDateTime, readOnly);
	  //clear unnecessary attributes
	  propertyList.ClearProperty(EvlerioPropertyType.OBJECT_NAME);	    
	  propertyList.ClearProperty(EvlerioPropertyType.OBJECT_ID);	    
	  propertyList.ClearProperty(EvlerioPropertyType.GROUP);	    
          propertyList.ClearProperty(EvlerioPropertyType.DESCRIPTION);	    		  
          propertyList.ClearProperty(EvlerioPropertyType.READ_ONLY);	    		  
          propertyList.ClearProperty(EvlerioPropertyType.LOCKED);
          propertyList.ClearProperty(EvlerioPropertyType.ViSCA_ID);	    		  
	  return true;
       }
//=================================================================================
//UpdatePropertyAtributes Method
//=================================================================================
      public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
      {
	  // Each change below is first applied to newGeom, a clone of this entry, which the parent
	  // checks for conflicts before the real fields are updated.
	  EvlerioPropertyType type;
	  string textValue = null;
	  DateTime dateValue = new DateTime();

          ScheduleDetail newGeom = new ScheduleDetail();
	  string conflictMessage = EvlerioLiteral.GetString(EvlerioLiteralID.CONFLICT_TIME_IN_SCHEDULE);
          bool value = false;
	  //First check whether the attribute updated is from base object
          if(base.UpdatePropertyAtributes(propertyData))
          {
             return true;
          }
          if(_readOnly)
          {
             EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "ScheduleDetail->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
             // Returns true, meaning the property was taken, even though nothing is changed.
             return true;
          }
          type = propertyData.GetPropertyType();
	  switch(type)
          {
	     case EvlerioPropertyType.SCHEDULE_PRESET_NAME:
                  propertyData.GetPropertyData(ref textValue);
		  //get the preset id from name
	          if(_projectContainer != null && _projectContainer.GetProjectPreset() != null && textValue != null && textValue != "")
	          {
		     // The preset ID found by name is cast to ushort and applied without a conflict check.
		     _presetID = (ushort)_projectContainer.GetProjectPreset().GetPresetIDFromName(textValue);
                     value = true;
	          }
		  break;	  
	     case EvlerioPropertyType.SCHEDULE_RECURRING_TYPE:
                  propertyData.GetPropertyData(ref textValue);
                  EvlerioObjectClone(newGeom);
                  newGeom._recurringType = GetRecurringType(textValue);
		  // The change is kept only when the parent is a SchedulerContainer reporting no conflict;
		  // with no such parent the message box shows the default CONFLICT_TIME_IN_SCHEDULE text.
		  if (_parentContainer != null && _parentContainer is SchedulerContainer && !((SchedulerContainer)_parentContainer).WillCreateConflict(this, newGeom, ref conflictMessage))	    
		  {
                     _recurringType = GetRecurringType(textValue);
		     value = true;
		  }
		  else
		  {
                     EvlerioWindowsUtility.ShowErrorMessageBox(conflictMessage);
		  }
	          break;
	     case EvlerioPropertyType.SCHEDULE_DATE:
                  propertyData.GetPropertyData(ref dateValue);
                  if (dateValue.Date != _dateTime.Date)
		  {
                     EvlerioObjectClone(newGeom);
                     // Only the date changes; hour and minute stay as before and seconds become 0.
                     newGeom._dateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _dateTime.Hour, _dateTime.Minute, 0, _dateTime.Kind);	   
                     // Keeps the end date at or after the start. For example, a start on day 10
                     // with an end on day 12 moved to day 15 gets its end set to day 15 at the
                     // start's time.
                     if (newGeom._endDateTime < newGeom._dateTime)
                     {
			newGeom._endDateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _dateTime.Hour, _dateTime.Minute, 0, _dateTime.Kind);	   
		     }
		     if (_parentContainer != null && _parentContainer is SchedulerContainer && !((SchedulerContainer)_parentContainer).WillCreateConflict(this, newGeom, ref conflictMessage))	    
		     {
			_dateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _dateTime.Hour, _dateTime.Minute, 0, _dateTime.Kind);	   
			if (_endDateTime < _dateTime)
			{
			   _endDateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _dateTime.Hour, _dateTime.Minute, 0, _dateTime.Kind);	   
			}
	 	        value = true;
		     }
		     else
		     {
                        EvlerioWindowsUtility.ShowErrorMessageBox(conflictMessage);
		     }
		  }
		  break;
	     case EvlerioPropertyType.SCHEDULE_TIME:
                  propertyData.GetPropertyData(ref dateValue);
                  if (dateValue.Hour != _dateTime.Hour || dateValue.Minute != _dateTime.Minute)
		  {
                     EvlerioObjectClone(newGeom);
                     // Only hour and minute change; the date stays and seconds become 0. The end
                     // date is left as it is.
                     newGeom._dateTime = new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, dateValue.Hour, dateValue.Minute, 0, _dateTime.Kind);	   
                     value = true;
		     if (_parentContainer != null && _parentContainer is SchedulerContainer && !((SchedulerContainer)_parentContainer).WillCreateConflict(this, newGeom, ref conflictMessage))	    
		     {
			_dateTime = new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, dateValue.Hour, dateValue.Minute, 0, _dateTime.Kind);	   
		        value = true;
		     }
		     else
		     {
                        EvlerioWindowsUtility.ShowErrorMessageBox(conflictMessage);
		     }
		  }
	          break;
	     case EvlerioPropertyType.SCHEDULE_END_DATE:
                  propertyData.GetPropertyData(ref dateValue);
                  // An end date is accepted only if it differs from the current one and falls on a
                  // later day than the start; other values are ignored without a message.
                  if (dateValue.Date != _endDateTime.Date && dateValue.Date > _dateTime.Date)
		  {
                     EvlerioObjectClone(newGeom);
                     // Keeps the end's own hour and minute, so only its date changes.
                     newGeom._endDateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _endDateTime.Hour, _endDateTime.Minute, 0, _endDateTime.Kind);	   
		     if (_parentContainer != null && _parentContainer is SchedulerContainer && !((SchedulerContainer)_parentContainer).WillCreateConflict(this, newGeom, ref conflictMessage))	    
		     {
			_endDateTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, _endDateTime.Hour, _endDateTime.Minute, 0, _endDateTime.Kind);	   
		        value = true;
		     }
		     else
		     {
                        EvlerioWindowsUtility.ShowErrorMessageBox(conflictMessage);
		     }
	    	  }
		  break;
	     default:
		value = false;
                break;
	  }	//switch
	  //change the pa position
          if (value && _parentContainer != null && _parentContainer is SchedulerContainer)
	  {
	     ((SchedulerContainer)_parentContainer).SpecialReconstructContainerAfterResizeAndMove();
	  }
	  // Marks the object modified and notifies listeners only when a change was applied.
	  if (value)
          {
             MarkUIModified();
	     invokeObjectModifiedCallback();
	  }
	  return value;
      } 
   #endregion

//=================================================================================
//Constant Member
//=================================================================================
    #region CONSTANT MEMBER
       public const int DEFAULT_COMPONENT_WIDTH = 400;
       public const int DEFAULT_COMPONENT_HEIGHT = 70;
       public const int LEFT_ALIGNMENT = 10;
       public const int SPACING = 10;      
       public const string XML_SCHEDULE_NODE = "SCHEDULE_OBJECT";
       private const string EVLERIO_TEMPLATE = "XScheduleDetailComponentTemplate";
       /// <summary>
       /// Attribute names read by LoadXMLAttribute and written by UpdateXMLAttributes; renaming one
       /// stops older files from loading that value.
       /// </summary>
       private const string XML_SCHEDULE_DATETIME     = "DATETIME";
       private const string XML_SCHEDULE_RECURRING_END = "END_DATE";
       private const string XML_SCHEDULE_RECURRING_TYPE = "TYPE";
       private const string XML_SCHEDULE_PRESET_ID = "PRESET_ID";

       /// <summary>
       /// These strings are at once the displayed recurrence text, the property-sheet values parsed
       /// by GetRecurringType and the TYPE written by GenerateConfigXML.
       /// </summary>
       public const string RECURRING_NONE = "OneTime";
       public const string RECURRING_DAILY = "Daily";
       public const string RECURRING_WEEKLY = "Weekly";
       public const string RECURRING_MONTHLY = "Monthly";
       public const string RECURRING_YEARLY = "Yearly";
       #region  XPART_NAME 
       /// <summary>
       /// Part names looked up in the control template; a part missing from the template stays null
       /// and is skipped wherever it is used.
       /// </summary>
       private const string XPART_SCHEDULE_PRESET_LABEL = "XPART_ComponentPresetLabel";
       private const string XPART_SCHEDULE_DATE_LABEL = "XPART_ComponentDateLabel";
       private const string XPART_SCHEDULE_END_DATE_LABEL = "XPART_ComponentEndDateLabel";
       private const string XPART_SCHEDULE_PRESET = "XPART_ComponentPreset";
       private const string XPART_SCHEDULE_DATE = "XPART_ComponentDate";
       private const string XPART_SCHEDULE_TIME = "XPART_ComponentTime";
       private const string XPART_SCHEDULE_RECURRING_TYPE = "XPART_ComponentRecurringType";
       private const string XPART_SCHEDULE_END_DATE = "XPART_ComponentEndDate";	
     #endregion   
    #endregion
    }	
    
}
