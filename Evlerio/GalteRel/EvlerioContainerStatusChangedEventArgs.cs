/*
 * Event data that carries a container and the status it has moved to. The constructor fills both
 * public fields, and handlers read them directly.
 */
using System.Windows;
using Evlerio.Event;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel
{
    public class EvlerioContainerStatusChangedEventArgs : EvlerioEventArgs
    {
        /// <summary>
        /// Holds the container passed to the constructor; it may be null if the caller passed null.
        /// </summary>
        public EvlerioBaseContainer _object;
        public ContainerXMLStatus _status;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">The container in operation.</param>
        /// <param name="status">New container status</param>
        public EvlerioContainerStatusChangedEventArgs(EvlerioBaseContainer container, ContainerXMLStatus status)
        {
            _object = container;
            _status = status;
        }
    }
}
