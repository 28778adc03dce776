using System.Windows;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for ApplicationLogo.xaml
    /// </summary>
    public partial class ApplicationLogo : Window
    {
        #region Private Member Variables

        /// <summary>
        /// These are the x:Name values that Initialize passes to FindName.
        /// </summary>
        private const string VERSION_LABEL_NAME = "XPART_VersionText";
        private const string APPLICATION_LOGO = "XPART_ApplicationLogo";
        private const string APPLICATION_NAME = "XPART_ApplicationName";
        private const string VERSION_TEXT = "XPART_VersionText";
        private const string COPYRIGHT_TEXT = "XPART_Copyright";
        private const string PLEASEWAIT = "XPART_PleaseWait";

        #endregion Private Member Variables

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ApplicationLogo()
        {
            // This must run before Initialize so the named elements exist when they are looked up.
            InitializeComponent();

            Initialize();
        }

        #endregion Constructors

        #region Private Member Function

        /// <summary>
        /// Initialize the object
        /// </summary>
        private void Initialize()
        {
            //INITIALIZE FROM XAML
            System.Windows.Controls.Image imageControl = this.FindName(APPLICATION_LOGO) as System.Windows.Controls.Image;
            System.Windows.Controls.TextBlock appName = this.FindName(APPLICATION_NAME) as System.Windows.Controls.TextBlock;
            System.Windows.Controls.TextBlock verInfo = this.FindName(VERSION_TEXT) as System.Windows.Controls.TextBlock;
            System.Windows.Controls.TextBlock waitInfo = this.FindName(PLEASEWAIT) as System.Windows.Controls.TextBlock;
            System.Windows.Controls.TextBox copyRight = this.FindName(COPYRIGHT_TEXT) as System.Windows.Controls.TextBox;

            if (appName != null)
            {
                appName.Text = EvlerioSystemSettings._applicationOfficalName;
            }
            if (verInfo != null)
            {
                verInfo.Text = EvlerioSystemSettings._system_version;
            }
            if (copyRight != null)
            {
                // The "\n" puts the rights line on a second line below the company name.
                copyRight.Text = "@ 2014 " + EvlerioSystemSettings._companyName + "\nAll Rights Reserved";
            }

            // The logo is loaded only when an image control was found and the image name is
            // neither null nor empty.
            if (imageControl != null
                && EvlerioSystemSettings._logoImageName != null
                && EvlerioSystemSettings._logoImageName != "")
            {
                var frame = EvlerioWindowsUtility.LoadSystemImage(EvlerioSystemSettings._logoImageName);
                // Only the first frame of the loaded image is shown.
                imageControl.Source = frame.Frames[0];
            }
        }

        #endregion Private Member Function

        #region Public Member Function

        public void Cleanup()
        {
        }

        /// <summary>
        /// Overloaded function for OS Window system to call this
        /// function to load icon.
        /// </summary>
        /// <param name="iconImage"></param>
        public void LoadIcon(System.Windows.Media.ImageSource iconImage)
        {
            // Replaces the window's icon with the given image.
            this.Icon = iconImage;
        }

        #endregion Public Member Function
    }
}
