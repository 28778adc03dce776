/*
 * Builds the About dialog. After InitializeComponent it looks up five named parts of the window
 * and fills each one it finds with text or an image taken from EvlerioSystemSettings. Any part
 * that is missing, or is not of the expected control type, comes back null from the `as` cast and
 * is skipped, so the layout can leave parts out. The close button hides the window rather than
 * closing it, so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
	public partial class About : Window
	{

		#region Constants

		/// <summary>
		/// These must match the x:Name values in the window's markup; FindName finds nothing for a
		/// name that has no match.
		/// </summary>
		private const string CLOSE_BUTTON_OK		= "XPART_Close";
		private const string HEADING_TEXT			= "XPART_Heading";
		private const string VERSION_TEXT			= "XPART_Version";
		private const string COPYRIGHT_TEXT			= "XPART_Copyright";
		private const string LOGO_IMAGE				= "XPART_Logo";

		#endregion

	
		#region Private Global Veriables

		private Button				_closeButton;
		private TextBox				_headingText;
		private TextBox				_versionText;
		private TextBox				_copyrightText;
		private Image				_logoImage;

		#endregion
		
	
		#region Public Interface	
	
		public About()
		{
			this.InitializeComponent();

			// FindName returns null for an unknown name, and `as` turns a control of another type
			// into null; every use below checks for null.
			_closeButton		= this.FindName(CLOSE_BUTTON_OK) as Button;
			_headingText		= this.FindName(HEADING_TEXT) as TextBox;
			_versionText		= this.FindName(VERSION_TEXT) as TextBox;
			_copyrightText		= this.FindName(COPYRIGHT_TEXT) as TextBox;
			_logoImage			= this.FindName(LOGO_IMAGE) as Image;

			if (_closeButton != null)
			{
				// The button caption comes from the label table rather than a literal.
				_closeButton.Content	= EvlerioLabelText.GetLabel (EvlerioLabelTextID.XIL_DIALOG_BUTTON_OK) ;
				_closeButton.Click		+= _closeButton_Click;
			}

			if (_headingText != null)
			{
				_headingText.Text		= EvlerioSystemSettings._applicationOfficalName ;
			}

			if (_versionText != null)
			{
				_versionText.Text		= EvlerioSystemSettings._system_version;
			}

			if (_copyrightText != null)
			{
				_copyrightText.Text		= "@ 2014 " + EvlerioSystemSettings._companyName + "\nAll Rights Reserved";
			}

			if (_logoImage != null )
			{
				// With no logo name configured, the image keeps the source set in markup.
				if (EvlerioSystemSettings._logoImageName != null && EvlerioSystemSettings._logoImageName != "")
				{
					PngBitmapDecoder imgDecoder = EvlerioWindowsUtility.LoadSystemImage(EvlerioSystemSettings._logoImageName);
					// Only the first frame of the decoded PNG is shown.
					this._logoImage.Source = (ImageSource)imgDecoder.Frames[0] ;
				}
			}
		}

		public void Cleanup()
		{
		}

		public void LoadIcon(ImageSource iconImage)
		{
			this.Icon = iconImage;
		}

		#endregion
		
		#region Private Events Handlers

		void _closeButton_Click(object sender, RoutedEventArgs e)
		{
			// Hide keeps the window object alive, so Show can be called on it again; after Close
			// it could not be.
			this.Hide();
		}
		
		#endregion
		
	}
}
