using System;
using System.Collections;
using System.Xml.XPath;


namespace Evlerio.GalteRel
{
    /// <summary>
    /// The Backup Project store the information for the backup
    /// project. It includes the project name and the list of 
    /// files that should be saved
    /// </summary>
    public class EvlerioBackupProject
    {
        #region XML parsing/writing constants
        /// <summary>
        /// XML tag for file directory
        /// </summary>
        public const string XML_DIRECTORY = "DIRECTORY";

        /// <summary>
        /// XML tag for file name
        /// </summary>
        public const string XML_NAME = "NAME";
        #endregion

        #region file constants
        /// <summary>
        /// Notes file name filter
        /// </summary>
        public const string FILE_NAME_NOTE_FILTER = "Note";

        /// <summary>
        /// CA Project file name filter
        /// </summary>
        public const string FILE_NAME_PROJECT_FILTER = ".pjxml";
        #endregion

        /// <summary>
        /// Private storage for the project name
        /// </summary>
        private string _projectName = null;

        /// <summary>
        /// Private storage for a list of all the files that inside this
        /// project
        /// </summary>
        public ArrayList _fileList = new ArrayList();

        /// <summary>
        /// Default constructor
        /// </summary>
        public EvlerioBackupProject()
        {
        }

        /// <summary>
        /// This method will load the XML data from the navigator.
        /// It will parse all the attribute node for this node
        /// </summary>
        /// <param name="nav">XPath Navagator</param>
        public void LoadXML(XPathNavigator nav)
        {
            XPathNodeIterator iterator0 = null;
            XPathNodeIterator iterator1 = null;
            XPathNavigator navTemp = null;

            // get the project name
            iterator0 = nav.Select("./NAME");
            // Assumes a NAME child exists; without one, Current does not point at a NAME node and
            // the wrong value is read.
            iterator0.MoveNext();
            _projectName = iterator0.Current.Value;

            // now get all the files for this project
            iterator1 = nav.Select("./FILE");

            _fileList.Clear();
            while (iterator1.MoveNext())
            {
                EvlerioBackupFile file = new EvlerioBackupFile();
                // The file is added before loading, so a load failure still leaves it in the list.
                _fileList.Add(file);

                navTemp = iterator1.Current.Clone();

                file.LoadXML(navTemp);
            }
        }

        /// <summary>
        /// Get the project name
        /// </summary>
        /// <returns>string. Name of the project</returns>
        public string GetProjectName()
        {
            return _projectName;
        }

        /// <summary>
        /// Return the number of CA project
        /// existed in the project
        /// </summary>
        /// <returns>integer. Number of project</returns>
        public int GetNumberOfFile()
        {
            int numberOfFile = 0;

            numberOfFile = 0;

            // Entries with a null file name are skipped, and only names ending in ".pjxml" are
            // counted; for "a.pjxml", "Note1" and null the result is 1.
            for (int i = 0; i < _fileList.Count; i++)
            {
                if(((EvlerioBackupFile)_fileList[i]).GetFileName() == null)
                {
                    continue;
                }

                if (((EvlerioBackupFile)_fileList[i]).GetFileName().EndsWith(FILE_NAME_PROJECT_FILTER))
                {
                    numberOfFile++;
                }
            }

            return numberOfFile;
        }
    }
}
