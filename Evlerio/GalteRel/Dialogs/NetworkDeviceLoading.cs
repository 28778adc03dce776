/*
 * Shows a waiting dialog for one physical device while it loads. LoadDeviceDetail attaches the
 * device and subscribes five handlers to its events. RefreshObject redraws the name, image, status
 * light, addresses, model, version and flag icons from the device each time one of those events
 * fires. Property changes call RefreshObject directly; the other four events go through
 * Dispatcher.Invoke, which runs the matching uiThread_ method on the window's dispatcher thread
 * and blocks the raiser until it returns. The window closes itself when DeviceReady reports the
 * device online, or when the user presses close, which also sets the flag read by IsAborted. Both
 * paths unsubscribe all five handlers first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;

namespace Evlerio.GalteRel.Dialogs
{
	public partial class NetworkDeviceLoading : Window
	{
		/// <summary>
		/// Each name must match an x:Name in the window's markup. A part that is absent or of
		/// another type becomes null in the constructor, and every later use checks for that.
		/// </summary>
		private const string XPART_DEVICE_STATUS 	    		= "XPART_DeviceStatus";
		private const string XPART_DEVICE_STATUS_TEXT 		    = "XPART_DeviceStatusText";
		private const string XPART_DEVICE_COLOR 	    		= "XPART_DeviceColor";
		private const string XPART_DEVICE_IMAGE 	    		= "XPART_DeviceImage";
		private const string XPART_DEVICE_NAME 		    		= "XPART_DeviceName";
		private const string XPART_DEVICE_MUTE			    	= "XPART_DeviceMute";
		private const string XPART_DEVICE_OVERHEAT		    	= "XPART_DeviceOverheat";
		private const string XPART_DEVICE_FLASH			    	= "XPART_DeviceFlash";
		private const string XPART_DEVICE_IP			    	= "XPART_DeviceIp";
		private const string XPART_DEVICE_MAC			    	= "XPART_DeviceMac";
		private const string XPART_DEVICE_MODEL			    	= "XPART_DeviceModel";
		private const string XPART_DEVICE_VERSION	    		= "XPART_DeviceFWVersion";
		private const string XPART_DEVICE_UPLOAD_PROGRESS		= "XPART_DeviceUploadProgress";
		private const string XPART_DEVICE_UPLOAD_PROGRESS_LABEL	= "XPART_DeviceUploadProgressLabel";
		private const string XPART_PLEASEWAIT			    	= "XPART_PleaseWait";
		private const string XPART_CLOSE 			    		= "XPART_Close" ;

		/// <summary>
		/// Set by LoadDeviceDetail and cleared by closeHandler; while it is null, RefreshObject
		/// draws nothing.
		/// </summary>
		protected EvlerioPhysicalDevice _device ;

		private Image _deviceImage ;
		private	TextBlock _deviceName ;
		private	Rectangle _deviceColor ;

		private Rectangle _onlineIndicator ;
		private Label _onlineText ;
		private Image _deviceMute ;
		private Label _deviceFlash ;
		private Image _deviceOverheat ; 

		private TextBlock _deviceIp ;
		private TextBlock _deviceMac ;
		private TextBlock _deviceModel;
		private TextBlock _deviceVersion ;
		private ProgressBar _deviceUploadProgress ;
		private Label _deviceUploadProgressLabel;
		private TextBlock _pleaseWait;

		private Button _close;
		
		/// <summary>
		/// Holds the last known online state. It is written by status events and re-read from the
		/// device partway through RefreshObject.
		/// </summary>
		private bool _online ;
		/// <summary>
		/// Becomes true only in closeHandler; LoadDeviceDetail resets it to false.
		/// </summary>
		private bool _aborted;

		public  NetworkDeviceLoading ()
		{
			this.InitializeComponent();

			_onlineIndicator 	= this.FindName(XPART_DEVICE_STATUS) as Rectangle ;
			_onlineText 		= this.FindName(XPART_DEVICE_STATUS_TEXT) as Label;
			_deviceImage 		= this.FindName(XPART_DEVICE_IMAGE) as Image ;
			_deviceName 		= this.FindName(XPART_DEVICE_NAME) as TextBlock ;
			_deviceColor 		= this.FindName(XPART_DEVICE_COLOR) as Rectangle ;
			_deviceIp			= this.FindName(XPART_DEVICE_IP) as TextBlock ;
			_deviceMac 			= this.FindName(XPART_DEVICE_MAC) as TextBlock ;
			_deviceModel		= this.FindName(XPART_DEVICE_MODEL) as TextBlock;
			_deviceVersion		= this.FindName(XPART_DEVICE_VERSION) as TextBlock ;
			_deviceMute			= this.FindName(XPART_DEVICE_MUTE) as Image;
			_deviceFlash		= this.FindName(XPART_DEVICE_FLASH) as Label;
			_deviceOverheat 	= this.FindName(XPART_DEVICE_OVERHEAT) as Image;
			_deviceUploadProgress = this.FindName(XPART_DEVICE_UPLOAD_PROGRESS) as ProgressBar ;
			_deviceUploadProgressLabel = this.FindName(XPART_DEVICE_UPLOAD_PROGRESS_LABEL) as Label;

			_pleaseWait 		= this.FindName(XPART_PLEASEWAIT) as TextBlock;

			_close 				= this.FindName(XPART_CLOSE) as Button;

			if (_close != null)
			{
				// Pressing close detaches the device and marks the dialog aborted.
				_close.Click += closeHandler ;
			}

			if (_pleaseWait != null)
			{
				_pleaseWait.Text 	= EvlerioLabelText.GetLabel(EvlerioLabelTextID.XIL_DIALOG_NETWORK_DEVICE_LOADING_DESCRIPTION) ;
			}

			// The dialog starts out shown as offline until a device reports otherwise.
			_online = false ;

			if (_device != null )
			{
				_online = _device.IsOnline();
				RefreshObject();
			}
		}

		public void Cleanup()
		{
		}

		public void LoadIcon(ImageSource iconImage)
		{
			this.Icon = iconImage;
		}

		/// <summary>
		/// Call at most once per window: each call adds the five handlers again, and only
		/// closeHandler and uiThread_EnableDeviceHandler remove them.
		/// </summary>
		public void LoadDeviceDetail(EvlerioPhysicalDevice device)
		{
			// A null device is logged and ignored, and the window keeps whatever it already shows.
			if (device == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
						"NetworkDeviceLoading->LoadDeviceDetail: Device is NULL cannot proceed.");
				return;
			}

			_device = device ;
			// These five subscriptions must match the removal lists in closeHandler and
			// uiThread_EnableDeviceHandler.
			_device.DevicePropertyChanged += devicePropertyChangedHandler ;
			_device.DeviceStatusUpdate += netThread_DeviceStatusUpdateHandler ;
			_device.NetworkModified += netThread_DeviceNetworkModifiedHandler;
			_device.DeviceReady += netThread_DeviceReady;
			_device.UploadProgress += netThread_DeviceUploadProgressHandler;

			_aborted = false;
			// Draws at once rather than waiting for the first device event.
			RefreshObject();
		}

		public void RefreshObject()
		{
			if (_device != null)
			{
				// The extended version line is used only when the device supports firmware upgrade
				// and its type string is exactly "Neutrino_img".
				bool supportFWUpgrade = _device.IsSupportFWUpgrade() && _device.GetSupportFWType() == "Neutrino_img";

				if (_deviceName != null)
				{
					_deviceName.Text 		= _device.GetDeviceName();
					// The name colour uses _online as it stood on entry, from the previous refresh
					// or a status event; the status light below uses the value re-read from the
					// device.
					_deviceName.Foreground 	= (_online == true) ? Brushes.White : Brushes.Pink ;
				}

				if (_deviceImage != null)
				{
					PngBitmapDecoder imgDecoder = EvlerioWindowsUtility.LoadSystemImage(_device.GetDeviceModelImageFile());

					// When the decoder is null, the image keeps its previous source.
					if (imgDecoder != null)
					{
						this._deviceImage.Source = (ImageSource)imgDecoder.Frames[0] ;
					}
				}

				_online = _device.IsOnline();

				// The light is chosen in priority order: offline gives red OFF; online with a DSP
				// status other than 1 gives yellow with the DSP message; otherwise an upgrade
				// error code other than 255 gives yellow with the upgrade message; otherwise a
				// device that is not ready gives yellow; otherwise green ON. For example, online
				// with DSP 1, code 255 and IsReady false gives yellow "Not Ready".
				if ((_onlineIndicator != null) && (_onlineText != null))
				{
					if (_online == true)
					{
						if (_device.GetDeviceDSPStatus() != 1)
						{
							// The error text goes on the whole window's tooltip, with the code
							// formatted into the literal.
							this.ToolTip 		= String.Format ( EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _device.GetDeviceDSPStatus());
							_onlineIndicator.Fill = Brushes.Yellow ;
							_onlineText.ToolTip = "Not Ready";
							_onlineText.Content = "";
						}
						else if (_device.GetDeviceUpgradeErrorCode() != 255)
						{
							this.ToolTip 		= String.Format ( EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _device.GetDeviceUpgradeErrorCode()) ;
							_onlineIndicator.Fill = Brushes.Yellow ;
							_onlineText.ToolTip = "Not Ready";
							_onlineText.Content = "";
						}
						else if (_device.IsReady() == false)
						{
							this.ToolTip = String.Format( EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_NOT_READY) );
							_onlineIndicator.Fill = Brushes.Yellow;
							_onlineText.ToolTip = "Not Ready";
							_onlineText.Content = "";
						}
						else
						{
							// Clearing the window tooltip keeps an earlier error text from
							// lingering once the device is ready.
							this.ToolTip 		= null ;
							_onlineIndicator.Fill = Brushes.Green ;
							_onlineText.ToolTip = "Online";
							_onlineText.Content = "ON";
						}
					}
					else
					{
						this.ToolTip 		= null ;
						_onlineIndicator.Fill = Brushes.Red ;
						_onlineText.ToolTip = "Offline";
						_onlineText.Content = "OFF";
					}
				}

				if (_deviceColor != null)
				{
					_deviceColor.Fill		= (_online == true) ? Brushes.Black : Brushes.Black ;
				}

				if (_deviceIp != null)
				{
					_deviceIp.Text = "IP : " + EvlerioUtility.IpAddressToString(_device.GetDeviceIp());
				}

				if (_deviceMac != null)
				{
					_deviceMac.Text = "MAC : " + EvlerioUtility.MacAddressToString(_device.GetDeviceMac());
				}
				
				if (_deviceModel != null)
				{
					_deviceModel.Text =	 "Model : " + _device.GetDeviceModelDescription() + " (" + _device.GetDeviceModelName() + ")" ;
				}

				if (_deviceVersion != null)
				{
					if (supportFWUpgrade)
					{
						// Elements 0 and 1 of the analog and front-panel info are joined as "a:b";
						// for example, analog info {3, 1} gives "Analog Board (3:1)".
						_deviceVersion.Text = 	"Version :" + 
													"   Firmware (" + _device.GetDeviceVersion() + ")" +
													"   Analog Board (" + _device.GetDeviceAnalogInfo()[0] + ":" + _device.GetDeviceAnalogInfo()[1] + ")" +
													"   FrontPanel (" + _device.GetDeviceFrontPanelInfo()[0] + ":" + _device.GetDeviceFrontPanelInfo()[1] + ")" ;
					}
					else
					{
						_deviceVersion.Text = 	"Version : " + _device.GetDeviceVersion();
					}
				}

				if (_deviceMute != null)
				{
					// Hidden, not Collapsed, so the icon keeps its layout space and the other
					// parts don't shift.
					_deviceMute.Visibility		= ( _device.IsMute() == true ) ? Visibility.Visible : Visibility.Hidden ;
				}

				if (_deviceFlash != null)
				{
					_deviceFlash.Visibility	= ( _device.IsFlashing() == true ) ? Visibility.Visible : Visibility.Hidden ;
				}

				if (_deviceOverheat != null)
				{
					_deviceOverheat.Visibility	= ( _device.IsOverheat() == true ) ? Visibility.Visible : Visibility.Hidden ;
				}
			}
		}

		public bool IsAborted()
		{
			// Closing through DeviceReady leaves this false, so a closed dialog reporting false
			// did not go through the close button.
			return _aborted;
		}

		private void closeHandler(object sender, RoutedEventArgs e)
		{
			if (_device != null)
			{
				// Unsubscribing before dropping the reference stops the device from calling into a
				// closed window.
				_device.DevicePropertyChanged -= devicePropertyChangedHandler;
				_device.DeviceStatusUpdate -= netThread_DeviceStatusUpdateHandler;
				_device.NetworkModified -= netThread_DeviceNetworkModifiedHandler;
				_device.DeviceReady -= netThread_DeviceReady;
				_device.UploadProgress -= netThread_DeviceUploadProgressHandler;

				_device = null ;
			}

			_aborted = true;

			Close();
		}

		private void devicePropertyChangedHandler(object sender, EvlerioDevicePropertyChangedEventArgs e)
		{
			RefreshObject();
		}

		/// <summary>
		/// The lock is static, so it is shared by every instance of this dialog; only the
		/// NetworkModified path takes it, which serialises those dispatches.
		/// </summary>
		private static Object _updateLock = new Object();

		private void netThread_DeviceStatusUpdateHandler(Object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
		{
			if (e == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
						"NetworkDeviceLoading->netThread_DeviceStatusUpdateHandler: Event argument is null. not processed");
				return;
			}

			// This write happens on the raising thread before the dispatch. RefreshObject then
			// uses it for the name colour before re-reading IsOnline.
			this._online = e._online;

			// The cast gives the method group a delegate type, which Dispatcher.Invoke needs
			// because it takes a plain Delegate.
			this.Dispatcher.Invoke((UpdateUIObject)uiThread_SetDeviceOnlineStatusHandler);
		}

		private void netThread_DeviceNetworkModifiedHandler(Object sender, EvlerioDevicePropertyChangedEventArgs e)
		{
			lock( _updateLock )
			{
				this.Dispatcher.Invoke((UpdateUIDeviceModified)uiThread_DeviceNetworkModifiedHandler);
			}
		}

		private void netThread_DeviceReady(Object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
		{
			if (e == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
						"NetworkDeviceLoading->netThread_DeviceReady: Event argument is null. not processed");
				return;
			}

			// Online means the device is ready: refresh, then detach and close. Offline only
			// refreshes.
			if (e._online == true)
			{
				this.Dispatcher.Invoke((UpdateUIObject)uiThread_EnableDeviceHandler);
			}
			else
			{
				this.Dispatcher.Invoke((UpdateUIObject)uiThread_DisableDeviceHandler);
			}
		}
				
		private void netThread_DeviceUploadProgressHandler(Object sender, EvlerioDeviceUploadProgressEventArgs e)
		{
			// The trailing arguments are passed in the order of the UploadProgressHandler
			// parameters: percent, command, done.
			this.Dispatcher.Invoke(new UploadProgressHandler(uiThread_DeviceUploadProgressHandler), e._percentage, e._commandName, e._done);
		}

		private void uiThread_SetDeviceOnlineStatusHandler()
		{
			this.RefreshObject();
		}

		private void uiThread_DeviceNetworkModifiedHandler()
		{
			this.RefreshObject();
		}

		private void uiThread_DisableDeviceHandler()
		{
			this.RefreshObject();
		}

		/// <summary>
		/// Refresh first so the final state is drawn, then detach the device handlers and close.
		/// </summary>
		private void uiThread_EnableDeviceHandler()
		{
			// Refreshing first draws the final state before the window goes away.
			this.RefreshObject();
			// Unlike closeHandler, this path keeps _device set and leaves _aborted false.
			if (_device != null)
			{
				_device.DevicePropertyChanged -= devicePropertyChangedHandler;
				_device.DeviceStatusUpdate -= netThread_DeviceStatusUpdateHandler;
				_device.NetworkModified -= netThread_DeviceNetworkModifiedHandler;
				_device.DeviceReady -= netThread_DeviceReady;
				_device.UploadProgress -= netThread_DeviceUploadProgressHandler;
			}
			this.Close();
		}

		private void uiThread_DeviceUploadProgressHandler(Int32 percent, String command, Boolean done)
		{
			if (_deviceUploadProgress != null && _deviceUploadProgressLabel != null)
			{
				// When done, the bar and label are hidden, and their last value and text stay set.
				if (done == false)
				{
					_deviceUploadProgress.Visibility = Visibility.Visible;
					_deviceUploadProgressLabel.Visibility = Visibility.Visible;

					_deviceUploadProgress.Value = percent;
					_deviceUploadProgressLabel.Content = command;
				}
				else
				{
					_deviceUploadProgress.Visibility = Visibility.Hidden;
					_deviceUploadProgressLabel.Visibility = Visibility.Hidden;
				}
			}
		}
	}
}
