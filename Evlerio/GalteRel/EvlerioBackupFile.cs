/*
 * Records one backup file entry: its path comes from the text of an XML node, and a version note
 * is set and read separately in code.
 */
using System.Windows;
using System.Xml.XPath;
using System.Xml.Serialization;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel
{
    public class EvlerioBackupFile
    {
        //XML Defines
        public const string XML_FILE = "FILE";

        //Private variables
        private string      _fileName;    //name of the file including path
        private string      _versionNote;

        public EvlerioBackupFile()
        {
        }

        public void LoadXML(XPathNavigator nav)
        {
            // nav.Value is the node's whole text content, so the path must be the node's only
            // text.
            _fileName = nav.Value;
        }

        public string GetFileName()
        {
            return _fileName;
        }

        public string GetVersionNote()
        {
            return _versionNote;
        }
        
        public void SetVersionNote(string note)
        {
            _versionNote = note;
        }
    }
}
