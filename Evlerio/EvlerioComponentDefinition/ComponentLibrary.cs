/*
 * Loads component definitions from an XML file under the install directory's XMLs folder into one
 * table keyed by definition ID, then answers lookups and lists from that table. LoadLibraryXML
 * selects every EVLERIO/LIBRARY/DEFINITION node and asks the virtual GenerateNewDefinition factory
 * for an empty definition object. That object parses the node, and the table keys it by the ID it
 * returns. The base factory returns null, so subclasses such as DeviceLibrary and EditorLibrary
 * decide which definition type is built. All query methods read the same table, which holds
 * whatever earlier LoadLibraryXML calls added; repeated loads accumulate into it.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.XPath;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        Component Library Construction Class
    */

    public class ComponentLibrary
    {
        /// <summary>
        /// Absolute XPath from the document root; each matching node becomes one definition object.
        /// </summary>
        private const string LIBRARY_DEFINITION_NODE = "EVLERIO/LIBRARY/DEFINITION";
        /// <summary>
        /// Display-order slot where GetDefinitionIDList starts placing a definition whose own
        /// display order is already taken.
        /// </summary>
        private const uint UNKNOWN_DISPLAY_ORDER = 10000;

        // Protected members
        protected Hashtable     _componentDefList = new Hashtable();

        //Constructor
        public ComponentLibrary()
        {
        }

        /// <summary>
        /// Returns false when the file is missing, when it is not of the SYSTEM_XML type, or when
        /// anything throws while parsing. Otherwise it returns true, even if nodes were skipped as
        /// duplicates or because the factory returned null. Definitions added before an exception
        /// stay in the table.
        /// </summary>
        public bool LoadLibraryXML(string filename)
        {
            string              absPath;    // Absolute path for the xml file to be Loaded
            string              te;         // general Exception e
            // If the Library xml file doesn't exist, stop
             absPath = System.IO.Path.Combine(EvlerioSystemSettings._application_install_directory, "XMLs", filename);
            // The path joins the install directory, the XMLs folder and filename; as Path.Combine
            // does, a rooted filename replaces the earlier parts.
            if (!System.IO.File.Exists(absPath))   
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioComponentLibrary->LoadLibraryXML: File not exists: {0}", absPath));
                return false;
            }

            // Check if the file is the xml file for library
			if (EvlerioXMLFile.RetrieveEvlerioXMLType(absPath) != EvlerioXMLType.SYSTEM_XML)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioComponentLibrary->LoadLibraryXML: Invalid XML file: {0}", absPath));
				return false;
            }
                        
            // Load and parse it
            try
            {
                // Create the XPath Document
                XmlReaderSettings   readerSettings       = new XmlReaderSettings();
                // The DOCTYPE is ignored, and with no resolver no external entity or schema is
                // fetched while reading.
                readerSettings.DtdProcessing             = DtdProcessing.Ignore;
                readerSettings.XmlResolver               = null;
                XPathDocument       xpathDoc;
                // The reader is disposed once XPathDocument has read the whole file into memory,
                // so the navigators below stay usable afterwards.
                using (XmlReader reader = XmlReader.Create(absPath, readerSettings))
                {
                    xpathDoc = new XPathDocument(reader);
                }

                // Create the XPath navigators
                XPathNavigator      xpathNav             = xpathDoc.CreateNavigator();
                XPathNavigator      curDefinitionNav     = null;
                XPathNodeIterator   definitionIterator   = null;

                // Iterate through the definition nodes
                definitionIterator = xpathNav.Select(ComponentLibrary.LIBRARY_DEFINITION_NODE);
                while (definitionIterator.MoveNext())
                {
                    // Current moves with the next MoveNext, so the clone gives the definition a
                    // navigator fixed on this node.
                    curDefinitionNav = definitionIterator.Current.Clone();
                    // A fresh object per node; for a plain ComponentLibrary this is null, and the
                    // node is logged and skipped.
                    ComponentDefinition newDefinition = this.GenerateNewDefinition();
                    if (newDefinition!=null)
                    {
                        // Call sub component definition to load the xml into the defintion
                        uint definitionID = newDefinition.LoadXML(curDefinitionNav);

                        // Add to the list
                        if (_componentDefList.ContainsKey(definitionID))
                        {
                            // The first definition with a given ID wins, including one loaded from
                            // an earlier file into the same table.
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
                                String.Format("EvlerioComponentLibrary->LoadLibraryXML: Duplicate definition ID {0}. Definition ignored", definitionID));
                        }
                        else
                        {                            
                            _componentDefList.Add(definitionID, newDefinition);
                        }
                    }
                    else
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioComponentLibrary->LoadLibraryXML: Failed to generate Component Definition Object");
                    }
                }
            }
            catch (Exception e)
            {
                if (e != null)
                    te = e.Message;
                else
                    te = "Null Exception e";

                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioComponentLibrary->LoadLibraryXML: Load Error {0}",te));
                return false;
            }
            
            // Return true
            return true;
        }

        /// <summary>
        /// Factory hook: override it to return a new, empty definition of the library's own type.
        /// </summary>
        protected virtual ComponentDefinition GenerateNewDefinition()
        {
            return null;
        }

        // Data Extraction
        public ComponentDefinition GetComponentDefinition(uint id)
        {
            // Hashtable returns null for a missing key, so an unknown ID yields null without any
            // log entry.
            return _componentDefList[id] as ComponentDefinition;
        }

        /// <summary>
        /// Linear scan with case-sensitive equality; when names repeat, the match returned depends
        /// on Hashtable enumeration order.
        /// </summary>
        public ComponentDefinition GetComponentDefinition(string name)
        {
            foreach(uint id in _componentDefList.Keys)
            {
                ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
                if (definition != null && definition.GetName() == name)
                {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes two passes over the same unchanged table. The first counts visible definitions
        /// (not hidden, not obsolete) of the given type, and the second fills an array of exactly
        /// that size in the same order. A null type matches every type. Returns null, not an empty
        /// array, when the table is empty or nothing matches. The order follows Hashtable
        /// enumeration and is not sorted.
        /// </summary>
        public string [] GetDefinitionNameList(string type)
        {
            if (_componentDefList.Count > 0)
            {
                string [] nameList = null;
                // Count the valid entry
                int count = 0;
                foreach(uint id in _componentDefList.Keys)
                {
                    ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
                    if (definition != null                       &&
                        definition.IsHidden() == false           &&
                        definition.IsObsolete() == false)
                    {
                        if (type == null || type == definition.GetComponentType())
                        {
                            count++;
                        }
                    }
                }

                if (count == 0)
                    return null;

                // allocate nameList
                nameList = new string[count];
                int index = 0;
                foreach(uint id in _componentDefList.Keys)
                {
                    ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
                    if (definition != null                       &&
                        definition.IsHidden() == false           &&
                        definition.IsObsolete() == false)
                    {
                        if (type == null || type == definition.GetComponentType())
                        {
                            nameList[index++] = definition.GetName();
                        }                        
                    }
                }                
                return nameList;
            }
            return null;
        }

        /// <summary>
        /// Returns visible definition IDs sorted by display order, or null when none are visible.
        /// SortedList keys must be unique, so colliding orders are moved. With three definitions
        /// all at order 2, the first seen keeps 2, the second moves to 10000 and the third to
        /// 10001. Which definition keeps the original slot follows Hashtable enumeration order.
        /// </summary>
        public uint [] GetDefinitionIDList()
        {
            uint [] IDList = null;

            // Count the valid entry
            int count = 0;

            // sorted list
            SortedList slist = new SortedList();

            foreach(uint id in _componentDefList.Keys)
            {
                ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
                if (definition != null              &&
                    definition.IsHidden() == false  &&
                    definition.IsObsolete() == false)
                {
                    uint displayOrder = definition.GetComponentDisplayOrder();
                    // Keep increasing by 1 until it's not matching any in the list
                    if (slist.ContainsKey(displayOrder))
                        displayOrder = UNKNOWN_DISPLAY_ORDER;
                    while (slist.ContainsKey(displayOrder))
                        displayOrder++;

                    slist.Add(displayOrder, definition);
                    count++;
                }
            }

            if (count <= 0)
                return null;

            // allocate IDList
            IDList = new uint[count];
            for (int i=0;i<count;i++)
            {
                // Only non-null definitions were added to slist, so GetByIndex yields one for
                // every index below count.
                ComponentDefinition definition = slist.GetByIndex(i) as ComponentDefinition;
                IDList[i] = definition.GetDefinitionID();            
            }
            return IDList;                        
        }

        /// <summary>
        /// Unlike GetComponentDefinition(uint), this logs an error and returns null when the ID is
        /// absent.
        /// </summary>
        public string ComponentIDToName (uint id)
        {
            ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
            if (definition != null)
                return definition.GetName();
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("ZalronixComponentLibrary->ComponentIDToName: ID \"{0}\" not found", id));
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ComponentIDToName, returning the description; a missing ID is logged and
        /// yields null.
        /// </summary>
        public string ComponentIDToDesc (uint id)
        {
            ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
            if (definition != null)
                return definition.GetDescription();
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("ZalronixComponentLibrary->ComponentIDToDesc: ID \"{0}\" not found", id));
                return null;
            }
        }

        /// <summary>
        /// Returns the ID of the first name match in Hashtable enumeration order. It returns 0,
        /// with an error log, when nothing matches, so 0 also means not found.
        /// </summary>
        public uint ComponentNameToID (string name)
        {
            foreach(uint id in _componentDefList.Keys)
            {
                ComponentDefinition definition = _componentDefList[id] as ComponentDefinition;
                if (definition != null && definition.GetName() == name)
                {
                    return definition.GetDefinitionID();
                }
            }
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("ZalronixComponentLibrary->ComponentNametoID: Name \"{0}\" not found", name));
            return 0;
        }
    }

    /// <summary>
    /// Makes LoadLibraryXML build a DeviceDefinition for each DEFINITION node.
    /// </summary>
    public class DeviceLibrary : ComponentLibrary
    {
        public DeviceLibrary()
        {
        }

        protected override ComponentDefinition GenerateNewDefinition()
        {
            return new DeviceDefinition();
        }
    }

    /// <summary>
    /// Makes LoadLibraryXML build an EditorDefinition for each DEFINITION node.
    /// </summary>
    public class EditorLibrary : ComponentLibrary
    {
        public EditorLibrary()
        {
        }

        protected override ComponentDefinition GenerateNewDefinition()
        {
            return new EditorDefinition();
        }
    }

}
