/*
 * Event data for editing an IO point. It carries the point, its selection flag and its label.
 * Subscribers can write a target point type and index back through the two setters for the raiser
 * to read after dispatch.
 */
using System.Windows;
using Evlerio.Event;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel
{
    public class EvlerioIOEditingEventArgs : EvlerioEventArgs
    {
        public EvlerioIO _ioObject;
        public bool _selected;
        public string _label;
        /// <summary>
        /// The constructor leaves these unset, so they stay at the enum's default value and 0 until
        /// a subscriber calls a setter.
        /// </summary>
        public IOPointType _targetPointType;
        public int _targetPointIndex;

        public EvlerioIOEditingEventArgs(EvlerioIO ioObject, bool selected, string label)
        {
            _ioObject = ioObject;
            _selected = selected;
            _label = label;
        }

        /// <summary>
        /// Sets a response from one of the subscribers.
        /// </summary>
        /// <param name="type"></param>
        public void SetTargetPointType(IOPointType type)
        {
            _targetPointType = type;
        }

        /// <summary>
        /// Overwrites any earlier value, so with several subscribers the last one to call this
        /// wins.
        /// </summary>
        public void SetTargetPointIndex(int index)
        {
            _targetPointIndex = index;
        }
    }
}
