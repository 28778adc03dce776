/*
 * Holds schedule entries (ScheduleDetail components) in a designer container and saves them inside
 * a SCHEDULER element whose SORT_TYPE attribute records the layout order. It also writes a
 * separate scheduler.conf that collects each entry's own config XML. Dropping a preset button
 * creates a new entry linked to that preset. The new entry's start time is pushed forward a minute
 * at a time until WillCreateConflict finds no clash with the other entries.
 * SpecialReconstructContainerAfterResizeAndMove stacks the entries in one column, ordered by name
 * or by start time.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;
using System.Linq;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.SiteComponents;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
	public class SchedulerContainer : EvlerioBaseContainer
	{
		public const string	XML_CONTAINER_NODE = "SCHEDULER";

        public const string SCHEDULER_CONFIG_FILENAME = "scheduler.conf";
        public const string DEFAULT_SCHEDULE_NAME = "System Schedule 1";

		// Following settings are for allowed sizes
		private string[]	_allowWHString = { "420 x 10000"} ;

		/// <summary>
		/// Width and height candidates; the constructor takes index 0 of each, so a new container
		/// starts at 420 by 3000.
		/// </summary>
		private uint[]	_allowedW = { 420 } ; 
		private uint[]	_allowedH = {3000};

        public const string SORT_BY_NAME = "Name";
        public const string SORT_BY_TIME = "Time";

        private const string XML_CONF_SCHEDULER = "SCHEDULE_LIST";
        private const string XML_SORT_TYPE = "SORT_TYPE";

        /// <summary>
        /// Only SORT_BY_TIME selects time order; any other value, including one read from a missing
        /// attribute, gives name order.
        /// </summary>
        private string _sortType = SORT_BY_NAME;

		/// <summary>
		/// Passes the size tables to the base fields. The null and length checks keep the base size
		/// if a table is empty.
		/// </summary>
		public SchedulerContainer()
			: base()
		{
			_allowedWidthHeightString = _allowWHString;

			_allowedWidth = _allowedW;
			_allowedHeight = _allowedH;
			if ((_allowedWidth != null) && (_allowedWidth.Count() > 0))
			{
				_container_width = _allowedWidth[0];
			}
			if ((_allowedHeight != null) && (_allowedHeight.Count() > 0))
			{
				_container_height = _allowedHeight[0];
			}

            _showTileBackground = true;
		}

		/// <summary>
		/// The accepted drag source type names are set only after base setup succeeds; a failed
		/// base setup returns false before they are assigned.
		/// </summary>
		public override bool	Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
				return false;

			// Support both PRESET and Control Item droping
			_supportedComponentDropType = new string[] { "EvlerioPresetTreeItem" };
			_supportedDeviceDropType = new string[] { "EvlerioControlProjectItem" };

            return true;
		}

		/// <summary>
		/// After the base reads its own part, each SCHEDULE_OBJECT child is built from its stored
		/// object type, loaded, and added through addComponent. Going through addComponent means
		/// loaded ScheduleDetail entries get the same parent link as dropped ones.
		/// </summary>
		public override void	LoadXML(XPathNavigator nav)
		{
			XPathNavigator	child_nav;
			XPathNodeIterator	iterator;
			EvlerioComponent	child;
			uint			child_type;

			base.LoadXML(nav);

			iterator = nav.Select("./SCHEDULE_OBJECT");
			while (iterator.MoveNext())
			{
				// Cloned because iterator.Current is moved by the next MoveNext call.
				child_nav = iterator.Current.Clone();
				child_type = GetXMLObjectType(child_nav);

				child = ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)child_type) as EvlerioComponent;

				child.LoadXML(child_nav);
				addComponent(child);
			}
		}

        /// <summary>
        /// The opening tag is written without '&gt;', so attribute text such as SORT_TYPE can
        /// follow it before the base writes the rest of the element.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string text = (string.Format("<{0}", XML_CONTAINER_NODE));

            EvlerioUtility.FileAddText(fs, text);
            base.UpdateXML(fs, fullPreset, fullControl);

            text = (string.Format("</{0}>\n", XML_CONTAINER_NODE));
            EvlerioUtility.FileAddText(fs, text);
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
            // GetAttribute returns an empty string when SORT_TYPE is absent, and that later falls
            // back to name sorting.
            _sortType = nav.GetAttribute(XML_SORT_TYPE, string.Empty);
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            string output = null;
            base.UpdateXMLAttributes(fs);
            // Adding to a null string in C# starts from empty, so output holds only this
            // attribute, e.g. SORT_TYPE="Time", written after the base attributes.
            output += (string.Format(" {0}=\"{1}\"", XML_SORT_TYPE, _sortType));
            EvlerioUtility.FileAddText(fs, output);
        }

		/// <summary>
		/// Besides base registration, every ScheduleDetail receives a reference back to this
		/// container.
		/// </summary>
		protected override void addComponent(EvlerioComponent component)
		{
			base.addComponent(component);

			if (component is ScheduleDetail)
			{
				(component as ScheduleDetail).SetupParentScheduleContainer(this);
			}
		}

        /// <summary>
        /// Asks each other ScheduleDetail whether it conflicts with detail, comparing by reference
        /// so the entry passed as itself is skipped. The first clash returns true with message
        /// filled in by ConflictSchedule. A null list, an empty list, or no clash returns false.
        /// Passing null as itself compares against every entry.
        /// </summary>
        public bool WillCreateConflict(ScheduleDetail itself, ScheduleDetail detail, ref string message)
        {
            if (_componentList == null)
            {
                return false;
            }
            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] is ScheduleDetail && _componentList[i] != itself)
                {
                    ScheduleDetail objTest = (ScheduleDetail)_componentList[i];
                    if (objTest.ConflictSchedule(detail, ref message))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites scheduler.conf from scratch in the user system directory, wrapping each
        /// ScheduleDetail's own XML in EVLERIO and SCHEDULE_LIST elements. The result is always
        /// true.
        /// </summary>
        public bool GenerateSchedulerConfigFile()
        {
            // Any existing file is deleted, and a new one is created so only the current entries
            // appear.
            string confFileName = EvlerioSystemSettings._user_system_directory + SCHEDULER_CONFIG_FILENAME;

            if (File.Exists(confFileName))
            {
                File.Delete(confFileName);
            }
            FileStream schedulerFS = File.Open(confFileName, FileMode.Create);

            string text = string.Format("{0}\n", "<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            EvlerioUtility.FileAddText(schedulerFS, text);

            text = string.Format("<EVLERIO>\n<{0}>\n", XML_CONF_SCHEDULER);
            EvlerioUtility.FileAddText(schedulerFS, text);

            // Null slots and non-schedule components are skipped. Each ScheduleDetail writes its
            // own element into the open stream between the SCHEDULE_LIST tags.
            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] != null && _componentList[i] is ScheduleDetail)
                {
                    ScheduleDetail objCtrl = (ScheduleDetail)_componentList[i];
                    objCtrl.GenerateConfigXML(schedulerFS);
                }
            }

            text = string.Format("</{0}>\n</EVLERIO>", XML_CONF_SCHEDULER);
            EvlerioUtility.FileAddText(schedulerFS, text);

            schedulerFS.Close();

            return true;
        }

		/// <summary>
		/// Accepts every component; schedule clashes are handled when a preset is dropped in
		/// createDropComponent.
		/// </summary>
		protected override	bool	allowComponentAdd(EvlerioComponent comp, ref string message)
		{
			return true;
		}

		/// <summary>
		/// Only a dropped EvlerioPresetButton creates anything. The component argument is replaced
		/// by a fresh schedule entry, and other sources are ignored.
		/// </summary>
		protected override	void	createDropComponent(EvlerioBaseObject sourceObj, EvlerioComponent component, int	startX, int	startY)
		{
			int	hopefull_X, hopefull_Y;
			bool good = true;
			string message = null;

			if (sourceObj == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ScheduleContainer->createDropComponent: Null object to be create");
				return;
			}

			if (sourceObj is EvlerioPresetButton)
			{
				// Schedule Detail
				component = ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTROL_SYSTEM_SCHEDULE) as ScheduleDetail;
				component.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);

				// The drop point is offset by the new entry's default position. For example, a
				// drop at (50, 120) with a default of (10, 10) places it at (60, 130).
				hopefull_X = startX + component.Get_X();
				hopefull_Y = startY + component.Get_Y();

				component.SetPosition(hopefull_X, hopefull_Y);
				(component as ScheduleDetail).SetPresetID((sourceObj as EvlerioPresetButton).GetPresetID());
				component.InitializeUIParent(_containerCanvas);
				component.SetEditingState(_editing);

                // The entry is not yet in the list, so null is passed as itself. While any entry
                // clashes, AddMinute moves the time on by one minute. If AddMinute returns false,
                // the loop stops with good false.
                while (WillCreateConflict(null, (ScheduleDetail)component, ref message) && good != false)
                {
                    good = ((ScheduleDetail)component).AddMinute();
                }

                // When no free time is found, the last conflict message is shown and the entry is
                // discarded without being added.
                if (!good)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return; // 无法调整时间了
                }

                // Added only after its time is settled, so the conflict loop never compares the
                // entry with itself.
                addComponent(component);

                component.SetName(DEFAULT_SCHEDULE_NAME);
                selectObject(component);
			}
		}

		/// <summary>
        /// Reordering all layout objects (by name or time)
		/// </summary>
		public override void	SpecialReconstructContainerAfterResizeAndMove()
		{
            int hopefull_Y;

            SortedList objList = new SortedList();

            if (_componentList == null)
                return;

            for (int i = 0; i < _componentList.Count; i++)
            {
                if (!(_componentList[i] is ScheduleDetail)) continue;

                ScheduleDetail ctrl = (ScheduleDetail)_componentList[i];

                switch (_sortType)
                {
                    case SORT_BY_TIME:
                        DateTime s = ctrl.GetStartDate();
                        // Equal start dates would collide as SortedList keys, so the key is bumped
                        // one second at a time until unused. For example, two entries at 09:00:00
                        // become keys 09:00:00 and 09:00:01.
                        while (objList.Contains(s))
                        {
                            s = new DateTime(s.Year, s.Month, s.Day, s.Hour, s.Minute, s.Second + 1, s.Kind);
                        }

                        objList.Add(s, ctrl);

                        break;

                    default:
                        string key = ctrl.GetObjectName();

                        // When names repeat, only the first entry is kept in the list; later
                        // duplicates are not repositioned and stay where they were.
                        if (!objList.Contains(key))
                        {
                            objList.Add(key, ctrl);
                        }
                        break;
                }
            }

            int line = 0;

            for (int i = 0; i < objList.Count; i++)
            {
                ScheduleDetail ctrl = (ScheduleDetail)objList.GetByIndex(i);
                if (ctrl != null)
                {
                    hopefull_Y = line * 80;
                    hopefull_Y += 10;

                    ctrl.SetPosition(10, hopefull_Y);

                    line++;
                }
            }
        }

        public string GetSortType()
        {
            return _sortType;
        }

        /// <summary>
        /// Stored unchecked; it takes effect at the next reordering and is saved by
        /// UpdateXMLAttributes.
        /// </summary>
        public void SetSortType(string sortType)
        {
            _sortType = sortType;
        }

		/// <summary>
		/// Removes color, font, position, size and ID entries from the list built by the base, so
		/// they are not shown for this container.
		/// </summary>
		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			if (!base.LoadPropertyAttributes(propertyList))
				return false;

			// Container properties
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_COLOR);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_TEXT_COLOR);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_FONT_SIZE);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_X);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_Y);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_WIDTH);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_HEIGHT);

			// Component properties
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_ID);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_X);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_Y);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_WIDTH);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_HEIGHT);
			propertyList.ClearProperty(EvlerioPropertyType.PT_CONTROL_COMPONENT_OFF_COLOR);

			propertyList.ClearProperty(EvlerioPropertyType.PT_CONTROL_COMPONENT_OBJECT_ID16);
			
			return true;
		}

		/// <summary>
		/// Returns true only when the base handled the property. Nothing container-specific is
		/// handled here, so any other property yields false.
		/// </summary>
		public override	bool UpdatePropertyAtributes(EvlerioPropertyData	propertyData)
		{
			bool	updated = false;

			if (base.UpdatePropertyAtributes(propertyData))
				return true;

			// Add more outside of EvlerioBaseContrainer's scope here if necessary

			return updated;
		}
	}
}
