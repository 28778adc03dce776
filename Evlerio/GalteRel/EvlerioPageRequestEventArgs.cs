/*
 * Defines two event-argument payloads: one carries a preset ID and the six fields that identify a
 * DSP parameter (definition name, permanent ID, type, channel, aux and parameter ID), and the
 * other carries the name of a page to show. Both only hold public fields for handlers to read.
 */
using System.Runtime.CompilerServices;

using Evlerio.Event;
using Evlerio.Utilities;

namespace Evlerio.GalteRel
{
    public class EvlerioPresetRequestEventArgs : EvlerioEventArgs
    {
        public uint _presetID;                            //  preset id
        public string _moduleDefName;                   //  module definition name
        public ushort _modulePermID;                            //  module permanent ID (16bits)
        public ushort _moduleType;                              //  module type			
        public ushort _channelID;                       //  channel id
        public ushort _auxID;                                   //  aux Id
        public ushort _paramID;                         //  param grp Id

        public EvlerioPresetRequestEventArgs()
        {

        }

        /// <summary>
        /// Sets only the six identity fields; _presetID is not touched here and must be assigned
        /// separately.
        /// </summary>
        public void SetPresetKey(string moduleDefName,
                                     ushort modulePermID,
                                     ushort modType,
                                     ushort channelID,
                                     ushort auxID,
                                     ushort paramID)
        {
            _moduleDefName = moduleDefName;
            _modulePermID = modulePermID;
            _moduleType = modType;
            _channelID = channelID;
            _auxID = auxID;
            _paramID = paramID;
        }
    }

    public class EvlerioPageRequestEventArgs : EvlerioEventArgs
    {
        public string _pageName;                            //  next page Name

        /// <summary>
        /// The page name is fixed at construction and stored as given, including null.
        /// </summary>
        public EvlerioPageRequestEventArgs(string pageName)
        {
            _pageName = pageName;
        }
    }

}
