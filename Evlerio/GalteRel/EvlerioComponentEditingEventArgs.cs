using System.Runtime.CompilerServices;

using Evlerio.Event;
using Evlerio.Utilities;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// Event payload for an in-progress component edit; the start and end flags are only ever set
    /// here, never cleared, so one instance describes a single edit.
    /// </summary>
    public class EvlerioComponentEditingEventArgs : EvlerioEventArgs
    {
        public EvlerioComponent _component;         //  component being edited
        public int _objectDeltaX;                           //  delta x between component & original						
        public int _objectDeltaY;                           //  delta y between component & original
        public int _objectWidth;                            //  change of object width from original	
        public int _objectHeight;                       //  change of object height from original
        public bool _startModify;                           //  flag modification is started
        public bool _endModify;                         //  flag modification is ended

        public EvlerioComponentEditingEventArgs()
        {

        }

        /// <summary>
        /// Offsets and size changes are stored as given, with no range or sign check.
        /// </summary>
        public void SetXYWidthHeight(int deltax, int deltay, int width, int height)
        {
            _objectDeltaX = deltax;
            _objectDeltaY = deltay;
            _objectWidth = width;
            _objectHeight = height;
        }

        public void StartModify()
        {
            _startModify = true;
        }

        public void EndModify()
        {
            _endModify = true;
        }
    }

}
