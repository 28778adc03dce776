/*
 * Lays out one UI element per device reported by the device manager on a canvas, in rows that wrap
 * at the canvas width. Each device gets a red polyline running to it, and the router rectangle
 * widens to span the widest row. Initialize must run first: it finds the named scroll viewer,
 * canvas and router in the grid, adds the devices the manager already holds, and then subscribes
 * to resize and new-device events. New devices are marshalled to the UI thread and added under the
 * shared lock. A resize or a device deletion resets the layout cursor and lays out the whole table
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Evlerio.GalteRel;
using Evlerio.GalteRel.DeviceUIs;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.NeuConsolePanels
{
    public class NetworkViewPanel : Control
    {
        /// <summary>
        /// Static, so one lock is shared by every NetworkViewPanel instance; it is taken around
        /// enumeration and changes of _deviceList in cleanup, relayout, UI-thread addition and
        /// deletion.
        /// </summary>
        private static readonly Object _updateLock = new Object();
        private const string XPART_SCROLL = "XPART_Network_Main_Scroll";
        private const string XPART_CANVAS = "XPART_Network_Main_Canvas";
        private const string XPART_ROUTER = "XPART_Router";
        /// <summary>
        /// Each device takes a 270 by 170 cell, and the first cell starts at (50, 50).
        /// </summary>
        private const int X_POSITION_INCREMENT = 270;
        private const int Y_POSITION_INCREMENT = 170;
        private const int X_START_POS = 50;
        private const int Y_START_POS = 50;
        /// <summary>
        /// Lines get a lower z-index than device UIs, so in addDeviceToPanel connectors are drawn
        /// beneath the devices they lead to.
        /// </summary>
        private const int LINE_ZINDEX = 99;
        private const int NORMAL_ZINDEX = 100;
        /// <summary>
        /// Router width starts here and is reset to this value before every relayout regrows it.
        /// </summary>
        private const int MIN_ROUTER_WIDTH = 200;

        private Grid _networkGrid = null;
        private ScrollViewer _scrollviewer = null;
        private Canvas _canvas = null;
        private Rectangle _router = null;

        // Properties
        private int _current_X = X_START_POS;
        /// <summary>
        /// With _current_X this forms the layout cursor, the top-left of the next device slot;
        /// _max_width is the canvas width used for wrapping and _max_height the bottom of the
        /// lowest slot so far.
        /// </summary>
        private int _current_Y = Y_START_POS;
        private int _max_width = 0;
        private int _max_height = 0;

        /// <summary>
        /// Keyed by the UInt64 device ID, so a device already present is skipped; Hashtable
        /// enumeration is not guaranteed to follow insertion order, so a relayout can place devices
        /// differently from their first placement.
        /// </summary>
        private Hashtable _deviceList = new Hashtable();  // this is regarding device:device ui
        /// <summary>
        /// Connector lines currently on the canvas, kept so a relayout can remove them before
        /// drawing new ones.
        /// </summary>
        private ArrayList _polylineList = new ArrayList();

        public NetworkViewPanel()
        {
        }

        /// <summary>
        /// A missing grid, scroll viewer or canvas logs and returns before any device is added or
        /// any event subscribed, leaving the panel empty; a missing router only skips the width
        /// setup.
        /// </summary>
        public virtual void Initialize(Grid grid)
        {
            if (grid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkViewPanel->Initialize: Null Grid");
                return;
            }

            _networkGrid = grid;
            _scrollviewer = _networkGrid.FindName(XPART_SCROLL) as ScrollViewer;
            _canvas = _networkGrid.FindName(XPART_CANVAS) as Canvas;
            if (_canvas == null || _scrollviewer == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkViewPanel->Initialize: Null Scroll or Null Canvas");
                return;
            }

            _router = _canvas.FindName(XPART_ROUTER) as Rectangle;
            if (_router != null)
            {
                // initialize the width
                _router.Width = MIN_ROUTER_WIDTH;
            }

            // Seeds the panel with devices the manager already knows; null entries from GetDevice
            // are skipped.
            ulong[] deviceIDList = EvlerioDeviceManager.GetDeviceIDList();
            if (deviceIDList != null)
            {
                for (int count = 0; count < deviceIDList.Count(); count++)
                {
                    EvlerioDevice d = EvlerioDeviceManager.GetDevice(deviceIDList[count]);
                    if (d != null)
                    {
                        addDeviceToPanel(d);
                    }
                }
            }

            // Any size change of the scroll viewer triggers a full relayout through
            // canvasResizeHandler.
            _scrollviewer.SizeChanged += new SizeChangedEventHandler(canvasResizeHandler);
            EvlerioDeviceManager.NewDeviceUpdate += new NewDeviceEventHandler(NetworkThread_NewDeviceUpdateHandler);
        }

        /// <summary>
        /// Detaches from the manager event before tearing down, so no device can be added while the
        /// table is being emptied; removing a freshly built delegate works because delegate
        /// equality compares target and method.
        /// </summary>
        public void Cleanup()
        {
            EvlerioDeviceManager.NewDeviceUpdate -= new NewDeviceEventHandler(NetworkThread_NewDeviceUpdateHandler);
            lock (_updateLock)
            {
                foreach (UInt64 item in _deviceList.Keys)
                {
                    NetworkNeutrinoDeviceUI deviceUI = (NetworkNeutrinoDeviceUI)_deviceList[item];
                    if(deviceUI != null)
                    {
                        deviceUI.Cleanup();
                    }
                }
                _deviceList.Clear();
            }
        }

        /// <summary>
        /// Places one device UI in the next slot, wrapping when the slot would pass the canvas
        /// width, then advances the cursor. With a 600-wide canvas: the first goes at X 50 (320 ≤
        /// 600) and the cursor moves to 320; the second goes at 320 (590 ≤ 600); at 590, 860 &gt;
        /// 600 wraps, so the third goes to (50, 220).
        /// </summary>
        private void addDeviceToPanel(EvlerioDeviceID deviceID)
        {
            if (deviceID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoViewPanel->addDeviceToPanel: Null device object");
                return;
            }

            if (_canvas != null)
            {
                // Width is re-read on each add so wrapping follows the canvas's current size.
                _max_width = Convert.ToInt32(_canvas.ActualWidth);
            }

            if (_deviceList.ContainsKey(deviceID.GetDeviceID()) == false)
            {
                if (_current_X + X_POSITION_INCREMENT > _max_width)
                {
                    _current_X  = X_START_POS;
                    _current_Y += Y_POSITION_INCREMENT;
                }

                // The canvas grows to cover the lowest row but never falls below the viewport
                // height, so scrolling starts only once rows pass what is visible; the first row
                // at Y 50 gives max(220, viewport height).
                if (_current_Y + Y_POSITION_INCREMENT > _max_height)
                {
                    _max_height = _current_Y + Y_POSITION_INCREMENT;
                    _canvas.Height = (_max_height > _scrollviewer.ActualHeight) ? _max_height : _scrollviewer.ActualHeight;
                }

                NetworkNeutrinoDeviceUI netDeviceUI = new NetworkNeutrinoDeviceUI();
                netDeviceUI.InitializeDevice(deviceID, _canvas, _scrollviewer);
                netDeviceUI.ObjectDeleted += new ObjectSelectedEventHandler(deviceObjectDeletedHandler);
                netDeviceUI.ObjectSelected += new ObjectSelectedEventHandler(deviceObjectSelectedHandler);
                _canvas.Children.Add(netDeviceUI);
                Panel.SetZIndex(netDeviceUI, NORMAL_ZINDEX);
                netDeviceUI.SetPosition(_current_X, _current_Y);

                // create polyline here
                Polyline polyline = new Polyline();
                polyline.StrokeThickness = 5;
                polyline.Stroke = Brushes.Red;
                PointCollection pc = new PointCollection();
                // The connector drops from Y 35 at 20 pixels left of the slot to the slot's row,
                // then runs right into it; a slot at (50, 50) gives points (30, 35), (30, 65),
                // (65, 65).
                pc.Add(new Point(_current_X - 20, 35));
                pc.Add(new Point(_current_X - 20, _current_Y + 15));
                pc.Add(new Point(_current_X + 15, _current_Y + 15));
                polyline.Points = pc;
                _canvas.Children.Add(polyline);
                Panel.SetZIndex(polyline, LINE_ZINDEX);
                _polylineList.Add(polyline);
                // end here

                _deviceList.Add(deviceID.GetDeviceID(), netDeviceUI);
                // The router reaches the right edge of the rightmost slot; a slot at X 320 makes
                // it 590 wide.
                if (_current_X + X_POSITION_INCREMENT > _router.Width)
                {
                    _router.Width = _current_X + X_POSITION_INCREMENT;
                }
                _current_X += X_POSITION_INCREMENT;
            }
        }

        /// <summary>
        /// Rebuilds the layout from the start position: every connector is removed and redrawn, and
        /// each device UI in the table is placed again, in table enumeration order, with the same
        /// wrap rule as addDeviceToPanel. A UI that reports isRemoved is taken off the canvas
        /// instead and takes no slot.
        /// </summary>
        private void repositionDeviceUI()
        {
            _current_X = X_START_POS;
            _current_Y = Y_START_POS;
            _max_height = 0;
            _router.Width = MIN_ROUTER_WIDTH;

            // clean up the polyline
            foreach(Polyline polyline in _polylineList)
            {
                if (polyline != null)
                {
                    _canvas.Children.Remove(polyline);
                }
            }
            _polylineList.Clear();

            lock (_updateLock)
            {
                foreach (UInt64 item in _deviceList.Keys)
                {
                    NetworkNeutrinoDeviceUI netDeviceUI = (NetworkNeutrinoDeviceUI)_deviceList[item];
                    if (netDeviceUI != null)
                    {
                        if (netDeviceUI.isRemoved() == true)
                        {
                            _canvas.Children.Remove(netDeviceUI);
                        }
                        else
                        {
                            if (_current_X + X_POSITION_INCREMENT > _max_width)
                            {
                                _current_X = X_START_POS;
                                _current_Y += Y_POSITION_INCREMENT;
                            }

                            if (_current_Y + Y_POSITION_INCREMENT > _max_height)
                            {
                                _max_height = _current_Y + Y_POSITION_INCREMENT;
                            }
                            netDeviceUI.SetPosition(_current_X, _current_Y);

                            // create polyline here
                            Polyline polyline = new Polyline();
                            polyline.StrokeThickness = 5;
                            polyline.Stroke = Brushes.Red;
                            PointCollection pc = new PointCollection();
                            pc.Add(new Point(_current_X - 20, 35));
                            pc.Add(new Point(_current_X - 20, _current_Y + 15));
                            pc.Add(new Point(_current_X + 15, _current_Y + 15));
                            polyline.Points = pc;
                            _canvas.Children.Add(polyline);
                            // End here

                            _polylineList.Add(polyline);
                            _polylineList.Add(polyline);

                            if (_current_X + X_POSITION_INCREMENT > _router.Width)
                            {
                                _router.Width = _current_X + X_POSITION_INCREMENT;
                            }
                            _current_X += X_POSITION_INCREMENT;
                        }
                    }
                }
                // Height is set once after all rows are placed; with no placed devices _max_height
                // stays 0, so the canvas takes the viewport height.
                _canvas.Height = (_max_height > _scrollviewer.ActualHeight) ? _max_height : _scrollviewer.ActualHeight;
            }

        }

        /// <summary>
        /// May be raised off the UI thread; Dispatcher.Invoke blocks the caller until the UI thread
        /// has added the device, because WPF elements can only be changed on the thread that owns
        /// them.
        /// </summary>
        private void NetworkThread_NewDeviceUpdateHandler(Object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            if (e == null || e._deviceIDObject == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkViewPanel->EvlerioDeviceManager_NewDeviceUpdate: Null device detected");
                return;
            }
            this.Dispatcher.Invoke(new NewDeviceUI(UIThread_NewDeviceUpdateHandler), new Object[] { sender, e });
        }
        private void UIThread_NewDeviceUpdateHandler(Object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            lock (_updateLock)
            {
                addDeviceToPanel(e._deviceIDObject);
            }
        }

        /// <summary>
        /// Takes the canvas's new width so the relayout wraps rows to the resized area.
        /// </summary>
        private void canvasResizeHandler(Object sender, SizeChangedEventArgs e)
        {
            _max_width = Convert.ToInt32(_canvas.ActualWidth);
            _max_height = 0;
            repositionDeviceUI();
        }

        /// <summary>
        /// Unhooks itself so the same UI cannot trigger this twice, and relays out while the entry
        /// is still in the table, so repositionDeviceUI can take the UI off the canvas if it
        /// reports isRemoved; only then is the ID dropped.
        /// </summary>
        private void deviceObjectDeletedHandler(Object sender, EvlerioObjectEditingEventArgs e)
        {
            ((NetworkNeutrinoDeviceUI)sender).ObjectDeleted -= deviceObjectDeletedHandler;
            repositionDeviceUI();

            UInt64 deviceID = ((NetworkNeutrinoDeviceUI)sender).GetDeviceID();
            lock (_updateLock)
            {
                if (_deviceList.ContainsKey(deviceID))
                    _deviceList.Remove(deviceID);
            }
        }

        /// <summary>
        /// Keeps a single selection: the UI that is the event's _object, compared by reference, is
        /// selected and every other one in the table is deselected.
        /// </summary>
        private void deviceObjectSelectedHandler(Object sender, EvlerioObjectEditingEventArgs e)
        {
            if (_deviceList != null && _deviceList.Count > 0)
            {
                foreach (UInt64 item in _deviceList.Keys)
                {
                    NetworkNeutrinoDeviceUI netDeviceUI = (NetworkNeutrinoDeviceUI)_deviceList[item];
                    if (netDeviceUI != null)
                    {
                        netDeviceUI.SetSelectState(netDeviceUI == e._object);
                    }
                }
            }
        }
    }
}
