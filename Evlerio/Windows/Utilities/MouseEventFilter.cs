using System;
using System.Threading;
using Evlerio.Event;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Supporting classes
    /// </summary>
    public class MouseEventFilter
    {
        /// <summary>
        /// Quiet period in milliseconds: the worker thread wakes this often and stops after a
        /// period with no new event.
        /// </summary>
        private const int FILTER_DELAY = 200;

        /// <summary>
        /// Guards starting the worker thread; the coordinate fields are guarded by the utility
        /// lock.
        /// </summary>
        private object _dataLock = new object();

        private object _utilityLock = new object();

        private EvlerioMouseEventHandler _eventHandler;

        private Thread _eventThread;

        private int _x;
        private int _y;
        private int _width;
        private int _height;

        private bool _run;
        private bool _newEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseEventFilter"/> class.
        /// </summary>
        public MouseEventFilter()
        {
            //noop
        }

        /// <summary>
        /// Occurs when [EvlerioMouseEvent].<para />
        /// Event Declaration
        /// </summary>
        public event EvlerioMouseEventHandler EvlerioMouseEvent
        {
            add { _eventHandler += value; }
            remove { _eventHandler -= value; }
        }

        /// <summary>
        /// Handles the mouse event.<para />
        /// API for filter engine
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void HandleMouseEvent(Int32 x, Int32 y, Int32 width, Int32 height)
        {
            // Only the first event after an idle period starts a thread; later ones just overwrite
            // the stored rectangle, so only the latest one is kept.
            lock (_dataLock)
            {
                if (!_run)
                {
                    _run = true;

                    _eventThread = new Thread(new ThreadStart(MouseEventFilterThreadRun));

                    lock (_utilityLock)
                    {
                        _newEvent = true;

                        _x = x;
                        _y = y;
                        _width = width;
                        _height = height;
                    }

                    if (_eventThread != null) _eventThread.Start();
                }
                else
                {
                    lock (_utilityLock)
                    {
                        _newEvent = true;

                        _x = x;
                        _y = y;
                        _width = width;
                        _height = height;
                    }
                }
            }
        }

        /// <summary>
        /// Processes the mouse event.<para />
        /// API for filter engine
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void ProcessMouseEvent(ref Int32 x, ref Int32 y, ref Int32 width, ref Int32 height)
        {
            // Reads the latest rectangle and clears the pending flag, so the worker thread stops
            // at its next wake unless another event arrives.
            lock (_utilityLock)
            {
                x = _x;
                y = _y;
                width = _width;
                height = _height;

                _newEvent = false;
            }
        }

        /// <summary>
        /// Mouse event filter thread run.<para />
        /// Runs a mini loop to filter mouse events on a seperate thread
        /// </summary>
        private void MouseEventFilterThreadRun()
        {
            // The handler list is captured once, so subscribers added while the thread runs are
            // not called until the next burst.
            EvlerioMouseEventHandler tempHandler = _eventHandler;

            Int32 __x, __y, __width, __height;

            // Every quiet period the latest rectangle is delivered on this background thread;
            // handlers must marshal to the UI thread themselves.
            while (_run)
            {
                Thread.Sleep(FILTER_DELAY);

                if (_newEvent)
                {
                    lock (_utilityLock)
                    {
                        __x = _x;
                        __y = _y;
                        __width = _width;
                        __height = _height;
                    }

                    if (tempHandler != null)
                    {
                        EvlerioMouseEventArgs e = new EvlerioMouseEventArgs(__x, __y, __width, __height);

                        tempHandler(this, e);
                    }
                }
                else
                {
                    // No new event arrived during the last delay, so the loop ends and the next
                    // event starts a fresh thread.
                    _run = false;
                }
            }
        }
    }
}
