using System.Windows;
using System.Xml.Serialization;
using System.Xml.XPath;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.EvlerioComponentDefinition;

using System.Windows.Controls;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Trees;
using Evlerio.GalteRel.Editors;

namespace Evlerio.GalteRel.DSPs
{
    /// <summary>
    /// Buffer cell holding a module's parameters, meters and module info for a device file
    /// container; it adds only the module shape to DSPPreset.
    /// </summary>
    public class DSPParamBuffer : DSPPreset
    {
        //this class is to recorginze a buffer cell to store param, meter, module for device file container
        //Private Variables
        private string      _moduleTypeName; //module name of the cell 
        /// <summary>
        /// Input and output group counts are unsigned while the frequency count is signed, so the
        /// ref arguments must use these exact types.
        /// </summary>
        private uint        _numOfInGroup; //Module's number of input group
        private uint        _numOfOutGroup;//Module's number of output group
        private int         _numOfFrequency;//Module's number of frequency

        public DSPParamBuffer()
        {
        }

        /// <summary>
        /// Before SetBufferInfo runs, returns a null name and zero counts.
        /// </summary>
        public void GetBufferInfo(ref string moduleTypeName, ref uint numIn, ref uint numOut, ref int freq)
        {
            moduleTypeName = _moduleTypeName;
            numIn = _numOfInGroup;
            numOut = _numOfOutGroup;
            freq = _numOfFrequency;
        }

        public void SetBufferInfo(string moduleTypeName, uint numIn, uint numOut, int freq)
        {
            _moduleTypeName = moduleTypeName;
            _numOfInGroup = numIn;
            _numOfOutGroup = numOut;
            _numOfFrequency = freq;
        }

    }
}
