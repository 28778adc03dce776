/*
 * Reads and writes the header element that marks an Evlerio XML file. A writer calls
 * WriteXMLHeader, then writes the body, then WriteXMLFooter. The result is an EVLERIO root whose
 * first child is an EVLERIO_HEADER element carrying the type, application version, console
 * application and OEM as attributes. Each reader method loads the whole file, selects the
 * EVLERIO_HEADER elements and reads one attribute. A missing file or a logged exception becomes
 * ERROR, null or false. No state is kept between calls, so every call rereads the file from disk.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace Evlerio.Utilities
{
    public class EvlerioXMLFile
    {

        #region Public Constants

        public const string EVLERIO_XML_DEFINITION = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
        #endregion

        #region Private constants
        /// <summary>
        /// Element and attribute names shared by the writer and all readers; renaming one stops the
        /// readers from finding values in files already written under the old name.
        /// </summary>
        private const string TAG_EVLERIO_HEADER = "EVLERIO_HEADER";
        private const string TAG_EVLERIO_COMPANY = "EVLERIO";
        private const string TAG_EVLERIO_TYPE = "XML_TYPE";
        private const string TAG_EVLERIO_APP_VERSION = "XML_APP_VERSION";
        private const string TAG_EVLERIO_CONSOLE_APP = "XML_CONSOLE_APP";
        private const string TAG_EVLERIO_OEM = "XML_OEM";
        /// <summary>
        /// Written into the XML_CONSOLE_APP attribute, not XML_OEM, and compared against that same
        /// attribute by ValidateEvlerioXMLNeuConsoleFile.
        /// </summary>
        private const string XMLFILE_OEM_NEU_CONSOLE = "NeuConsole";
        #endregion

        #region Public static functions
        /// <summary>
        /// Every header is visited and the last one with a non-empty XML_TYPE wins; with none, the
        /// result stays ERROR. For example, headers with "2" then "5" give type 5. A non-numeric
        /// value such as "abc", or one outside the short range such as "70000", makes ToInt16 throw
        /// and yields ERROR. A number that parses is cast even if the enum defines no member for
        /// it.
        /// </summary>
        public static EvlerioXMLType RetrieveEvlerioXMLType(string filename)
        {
            EvlerioXMLType retType = EvlerioXMLType.ERROR;
            XPathDocument xmldoc = null;
            XPathNavigator navigator = null;
            XPathNavigator node = null;
            XPathNodeIterator iter = null;
        
            if (File.Exists(filename) == false )
                return EvlerioXMLType.ERROR;

            try
            {
                // DTDs are skipped and no resolver is set, so nothing external is fetched while
                // loading; the reader is disposed once the XPathDocument holds the content in
                // memory.
                using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmldoc = new XPathDocument(reader);
                }
                navigator = xmldoc.CreateNavigator();

                // The leading // matches header elements at any depth, not only as direct children
                // of the root.
                iter = navigator.Select("//" + TAG_EVLERIO_HEADER);

                while (iter.MoveNext() == true)
                {

                    node = iter.Current.Clone();
                    // GetAttribute returns an empty string rather than null when the attribute is
                    // absent, so the empty check is what skips headers that carry no type.
                    string val = node.GetAttribute(TAG_EVLERIO_TYPE, String.Empty);
                    if (val != null && val != string.Empty)
                    {
                        retType = (EvlerioXMLType)Convert.ToInt16(val);
                    }

                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error reading the XML file : " + e.ToString());
                return EvlerioXMLType.ERROR;
            }
            return retType;
        }

        /// <summary>
        /// Only the first header is read. Null means the file is missing, has no header, or failed
        /// to load; an empty string means a header exists without this attribute.
        /// </summary>
        public static string RetrieveEvlerioXMLApplicationVersion(string filename)
        {
            XPathDocument xmldoc = null;
            XPathNavigator navigator = null;
            XPathNavigator node = null;
            XPathNodeIterator iter = null;

            if (File.Exists(filename) == false)
                return null;

            try
            {
                using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmldoc = new XPathDocument(reader);
                }
                navigator = xmldoc.CreateNavigator();

                iter = navigator.Select("//" + TAG_EVLERIO_HEADER);

                while (iter.MoveNext() == true)
                {

                    node = iter.Current.Clone();
                    return node.GetAttribute(TAG_EVLERIO_APP_VERSION, String.Empty);
                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error reading the XML file : " + e.ToString());
                return null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as RetrieveEvlerioXMLApplicationVersion, but for the XML_CONSOLE_APP
        /// attribute of the first header.
        /// </summary>
        public static string RetrieveEvlerioXMLConsoleApplication(string filename)
        {
            XPathDocument xmldoc = null;
            XPathNavigator navigator = null;
            XPathNavigator node = null;
            XPathNodeIterator iter = null;

            if (File.Exists(filename) == false)
                return null;

            try
            {
                using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmldoc = new XPathDocument(reader);
                }
                navigator = xmldoc.CreateNavigator();

                iter = navigator.Select("//" + TAG_EVLERIO_HEADER);

                while (iter.MoveNext() == true)
                {

                    node = iter.Current.Clone();
                    return node.GetAttribute(TAG_EVLERIO_CONSOLE_APP, String.Empty);
                }
            }

            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error reading the XML file : " + e.ToString());
                return null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the XML_OEM attribute, which WriteXMLHeader fills from the configured
        /// OEM name.
        /// </summary>
        public static string RetrieveEvlerioXMLOEMName(string filename)
        {
            XPathDocument xmldoc = null;
            XPathNavigator navigator = null;
            XPathNavigator node = null;
            XPathNodeIterator iter = null;

            if (File.Exists(filename) == false)
                return null;

            try
            {
                using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmldoc = new XPathDocument(reader);
                }
                navigator = xmldoc.CreateNavigator();

                iter = navigator.Select("//" + TAG_EVLERIO_HEADER);

                while (iter.MoveNext() == true)
                {

                    node = iter.Current.Clone();
                    return node.GetAttribute(TAG_EVLERIO_OEM, String.Empty);
                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error reading the XML file : " + e.ToString());
                return null;
            }
            return null;
        }

        /// <summary>
        /// Only the first header is checked. The result is true when its console-application
        /// attribute is absent, empty, or exactly "NeuConsole" (case-sensitive, so "neuconsole"
        /// gives false). It is false for any other value, a missing file, a file with no header, or
        /// a read error.
        /// </summary>
        public static bool ValidateEvlerioXMLNeuConsoleFile(string filename)
        {
            XPathDocument xmldoc = null;
            XPathNavigator navigator = null;
            XPathNavigator node = null;
            XPathNodeIterator iter = null;

            if (File.Exists(filename) == false)
                return false;

            try
            {
                using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmldoc = new XPathDocument(reader);
                }
                navigator = xmldoc.CreateNavigator();

                iter = navigator.Select("//" + TAG_EVLERIO_HEADER);

                while (iter.MoveNext() == true)
                {

                    node = iter.Current.Clone();
                    string val = node.GetAttribute(TAG_EVLERIO_CONSOLE_APP, String.Empty);
                    if (val == null || (val == string.Empty))
                    {
                        // Not valid for Neu Console.. but it is valid file...
                        return true;
                    }
                    return (val == XMLFILE_OEM_NEU_CONSOLE);
                    
                }
            }

            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error reading the XML file : " + e.ToString());
                return false;
            }
            return false;
        }

        /// <summary>
        /// Opens the EVLERIO root element and writes the header as a closed element inside it, so
        /// that the file body follows as the root's next children (loaders select "EVLERIO/NODE").
        /// WriteXMLFooter must be called last to close the root. For example, a type of 3 gives
        /// &lt;EVLERIO&gt; &lt;EVLERIO_HEADER XML_TYPE="3" ... /&gt;.
        /// </summary>
        public static void WriteXMLHeader(FileStream fs, EvlerioXMLType type)
        {

            string data = EVLERIO_XML_DEFINITION;
            data += Environment.NewLine;
            data += "<" + TAG_EVLERIO_COMPANY + ">" + Environment.NewLine;
            data += "<" + TAG_EVLERIO_HEADER;

            // The type is written as its integer value. RetrieveEvlerioXMLType parses it with
            // ToInt16, so enum values must fit in a short.
            data += String.Format(" {0}=\"{1}\"", TAG_EVLERIO_TYPE, (int)type);

            // The version is taken from EvlerioSystemSettings at write time, so each file records
            // the version that wrote it, and RetrieveEvlerioXMLApplicationVersion reads it back.
            data += String.Format(" {0}=\"{1}\"", TAG_EVLERIO_APP_VERSION, EvlerioSystemSettings._system_version);

            // The console-application attribute is always NeuConsole, so files written here pass
            // ValidateEvlerioXMLNeuConsoleFile.
            data += String.Format(" {0}=\"{1}\"", TAG_EVLERIO_CONSOLE_APP, XMLFILE_OEM_NEU_CONSOLE);

            data += String.Format(" {0}=\"{1}\"", TAG_EVLERIO_OEM, EvlerioSystemSettings._oem_name);

            // The self-closing tag gives the header no children, so the body written afterwards
            // lands as its siblings inside the root.
            data += " />" + Environment.NewLine;


            EvlerioUtility.FileAddText(fs, data);
        }
        public static void WriteXMLFooter(FileStream fs)
        {
            // This closes the root element opened by WriteXMLHeader and must be the final write.
            string data = "</" + TAG_EVLERIO_COMPANY + ">" ;
            EvlerioUtility.FileAddText(fs, data);
        }
        #endregion
    }
}
