using Evlerio.Utilities;

namespace Evlerio.Event
{
    /// <summary>
    /// Evlerio Event class.
    /// </summary>
    public class EvlerioPropertyUpdatedEventArgs : EvlerioEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">Property data.</param>
        public EvlerioPropertyUpdatedEventArgs(EvlerioPropertyData data)
        {
            _propertyData = data;
        }

        /// <summary>
        /// Holds the data object given to the constructor. Null is stored unchecked.
        /// </summary>
        public EvlerioPropertyData _propertyData;
    }
} //namespace Evlerio.Event
