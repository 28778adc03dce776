/*
 * Produces the files a web control server needs. webserver.conf carries the DSP data. index.html
 * has one button per web panel child, and password.conf lists the panels that have a password. It
 * also records parallel lists of local and remote file paths, returned by GetFileList. Children
 * are web panels, loaded from WEB_PANEL elements or created through createChildObject.
 * GenerateNeutrinoWebFiles has to build the lists before GetFileList returns anything other than
 * null.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;
using System.Linq;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
	public class WebServerContainer : NeuPanelDeviceContainer
	{
		public const	string	XML_CONTAINER_NODE = "WEB_SERVER";
		private	const	string	HOME_WEB_PAGE_FILE_NAME = "index.html";
		private const string PASSWORD_FILE_NAME = "password.conf";
		private const string WEB_CONFIG_FILENAME = "webserver.conf";
		private	const	int	DEFAULT_COMPONENT_WIDTH = 100;
		private	const	int	DEFAULT_COMPONENT_HEIGHT = 100;
		private const	string	WEB_DIR = "Web\\";
		private const string WEB_STYLE_DIR = "styles";
		private const string WEB_JAVASCRIPT_DIR = "javascript";
		private const string WEB_CGI_DIR = "cgi"; 
		private const string WEB_IMAGE_DIR = "images"; 
		private const string CONF_DIR = "../conf";

		/// <summary>
		/// Parallel arrays: entry i of _localFileList pairs with remote path i of _remoteFileList.
		/// </summary>
		private	string[]	_localFileList;
		private string[]	_remoteFileList;

		// The following arrays have the names that can be options as the container sizes. 
		private string[] _allowWHString = new string[0];
		// Static files in web directory
		private string[] _htmlFileList = new string[0];
		/// <summary>
		/// Static assets copied from the Web subfolders of the install directory; their lengths
		/// feed the file count, and the styles list holds 24 names.
		/// </summary>
		private string[] _stylesFileList = { "Dial10X.png", "Dial1X.png", "Dial5X.png", "DialDown.png", "DialUp.png", "HMeterMask.png", "HorizontalThumb.png",  "Image.png", "RotateThumb.png", "ToggleButtonOff.png", "ToggleButtonOn.png", "VerticalThumb.png", "VMeterMask.png", "XButton.css", "XHome.css", "XImage.css", "XLabel.css", "XMeter.css", "XOption.css", "XPresetButton.css", "XRectangle.css", "XSlider.css", "XTextDial.css", "XLed.css"};
		private string[] _javascriptFileList = {"XBaseCore.js", "XButton.js", "XImage.js", "XLabel.js", "XMeter.js", "XOption.js", "XPresetButton.js", "XRectangle.js", "XSlider.js", "XTextDial.js", "XLed.js"};
		private string[] _cgiFileList = { "XDSPRead.php", "XDSPReadPage.php", "XDSPUpdate.php", "XDSPWrite.php", "XLogin.php" };

		public WebServerContainer()
		{
		}

		public override bool	Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
				return false;

			// Prevent a reloded system from get a second arutomatic panel
			if ((_componentList == null) || (_componentList.Count <= 0))
				GetPanel(_name);
			return true;
		}

		public override void	LoadXML(XPathNavigator nav)
		{
			XPathNavigator	child_nav;
			XPathNodeIterator	iterator;
			EvlerioComponent	child;
			uint			child_type;

			base.LoadXML(nav);

			iterator = nav.Select("./WEB_PANEL");
			// Existing children, such as a panel added during Initialize, are cleared so that only
			// the panels stored in the XML remain.
			_componentList.Clear();
			while (iterator.MoveNext())
			{
				child_nav = iterator.Current.Clone();
				child_type = GetXMLObjectType(child_nav);

				child = ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)child_type) as EvlerioComponent;

				child.LoadXML(child_nav);
				addComponent(child);
			}
		}

		public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			// The opening tag is left without '>', so the base call can write attributes and body
			// before the closing tag.
			string text = (string.Format("<{0}", XML_CONTAINER_NODE));

			EvlerioUtility.FileAddText(fs, text);
			
			base.UpdateXML(fs, fullPreset, fullControl);

			text = (string.Format("</{0}>\n", XML_CONTAINER_NODE));
			EvlerioUtility.FileAddText(fs, text);
		}

		/// <summary>
		/// The incoming confFS is not used; it is replaced by a newly created webserver.conf
		/// stream. Base page generation runs first. Then the DSP config is written between DSP_DATA
		/// tags, and either base call returning false ends the method with false.
		/// </summary>
		public override	bool	GenerateNeutrinoWebFiles(FileStream confFS,	FileStream webFS, FileStream jsFS, ref Hashtable ctlHash,ref int pageIndex, ref int ctlIndex)
		{
			FileStream	webPageFS = null;
			FileStream passwordFS = null;
			string	htmlFileName = EvlerioSystemSettings._user_system_directory + HOME_WEB_PAGE_FILE_NAME;
			string passwordFn = EvlerioSystemSettings._user_system_directory + PASSWORD_FILE_NAME;

            string webConfigFn = EvlerioSystemSettings._user_system_directory + WEB_CONFIG_FILENAME;
            if (File.Exists(webConfigFn))
            {
                File.Delete(webConfigFn);
            }
            confFS = File.Open(webConfigFn, FileMode.Create);

			if(!base.GenerateNeutrinoWebFiles(confFS,	webFS, jsFS,	ref	ctlHash, ref pageIndex, ref ctlIndex))
				return false;

			// Prepare webserver.conf
			EvlerioUtility.FileAddText(confFS, string.Format("{0}\n", "<?xml version=\"1.0\" encoding=\"utf-8\" ?>"));
			EvlerioUtility.FileAddText(confFS, 	"<EVLERIO>\n<DSP_DATA>\n");

			if(!base.GenerateNeutrinoWebConfigFiles(confFS, ref ctlHash))
				return false;

			EvlerioUtility.FileAddText(confFS, 	"</DSP_DATA>\n</EVLERIO>");

			confFS.Close();

			// Failures while writing index.html or password.conf, or while building the lists, are
			// logged. Any open streams are closed and false is returned.
			try	// Protect to avoid exceptions
			{
				string	text;
				string pageFileName;

				// Generated seperaet index.html				
				if(File.Exists(htmlFileName))
				{
					File.Delete(htmlFileName);
				}
				webPageFS = File.Open(htmlFileName, FileMode.Create);
				
				if (File.Exists(passwordFn))
				{
					File.Delete(passwordFn);
				}
				passwordFS = File.Open(passwordFn, FileMode.Create);
				EvlerioUtility.FileAddText(passwordFS, string.Format("<EVLERIO>\n"));


				EvlerioUtility.FileAddText(webPageFS, "<!DOCTYPE html>\n<html lang=\"en\">\n");
				EvlerioUtility.FileAddText(webPageFS,	"<head>\n<meta charset=\"utf-8\" name=\"viewport\" content=\"width=device-width; initial-scale=1.0; maximum-scale=1.0;\">\n");
				EvlerioUtility.FileAddText(webPageFS,	string.Format("<title>{0} Web Control Home</title>\n", EvlerioSystemSettings._oem_name));
				EvlerioUtility.FileAddText(webPageFS, "<link rel=\"stylesheet\" href=\"styles/XHome.css\" />\n");
				EvlerioUtility.FileAddText(webPageFS,	"</head>\n<body bgcolor=\"black\">\n");
				EvlerioUtility.FileAddText(webPageFS,	string.Format("<div class=\"XHeader\">\n<p>{0} Web Control Home</p></div>\n", EvlerioSystemSettings._oem_name));
				EvlerioUtility.FileAddText(webPageFS, "<div class=\"XButtonList\" align=\"center\">\n");
				
				// Six fixed entries cover four conf files, index.html and password.conf. Each
				// non-null child adds two more: its page and its XObjectList script.
				int allFileCount = 6;	// conf files + index.html + password conf
				
				if(_componentList != null && _componentList.Count > 0)
				{
					foreach(EvlerioComponent	obj in _componentList)
					{
						if(obj == null)
							continue;
						allFileCount += 2;
						
						string	compoName = obj.GetObjectName();

						// The label shows the raw name, while the URL uses the web-safe form. The
						// button routes through XLogin.php with PAGE set to that panel's html
						// file.
						text = string.Format("<div><input class=\"XPageButton\" type=\"button\" value=\"{0}\" onClick=\"window.location='cgi/XLogin.php?PAGE={1}.html'\"></div>\n",	compoName, EvlerioUtility.ToWebString(compoName));
						EvlerioUtility.FileAddText(webPageFS, text);
						
						if (obj is WebPanelContainer)	// Password
						{
							if ((obj as WebPanelContainer).HasPassword())
							{
								// A password entry is written only for WebPanelContainer children
								// whose HasPassword is true.
								text = string.Format("<PAGE>\n  <PAGE_NAME>{0}.html</PAGE_NAME>\n  <PASSWORD>{1}</PASSWORD>\n</PAGE>\n",	EvlerioUtility.ToWebString(compoName), (obj as WebPanelContainer).GetPassword());
								EvlerioUtility.FileAddText(passwordFS, text);
							}
						}
					}
				}
				else
				{
						// With no children, the home page shows a notice instead of buttons.
						EvlerioUtility.FileAddText(webPageFS, "<div class=\"XMessage\">\n<p>No control page defined!</p></div>\n");							
					text = string.Format("<div class=\"XMessage\">\n<p>Please use \"{0}\" to setup web control page</p></div>\n", EvlerioSystemSettings._applicationOfficalName);							
					EvlerioUtility.FileAddText(webPageFS, text);
				}

				EvlerioUtility.FileAddText(webPageFS, "</div>\n</body>\n</html>\n");
				EvlerioUtility.FileAddText(passwordFS, "</EVLERIO>");
				webPageFS.Close();
				passwordFS.Close();

				// Generate File List for this	WebPanel Container, 
				allFileCount += _htmlFileList.Length + _stylesFileList.Length + _javascriptFileList.Length + _cgiFileList.Length;
				if(_compiledPanelImages != null)
					allFileCount += _compiledPanelImages.Count;		// All pages image

				int	iPointer = 0;
				int	obj_count = 0;
				if ( allFileCount > 0)
				{					
					_localFileList = new string[allFileCount];
					_remoteFileList = new string[allFileCount];

					// Conf files map to ../conf on the remote side, matching CONF_DIR, while
					// index.html goes to the web root.
					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + "project.conf";
					_remoteFileList[iPointer++] = "../conf/project.conf";
					
					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + WEB_CONFIG_FILENAME;
					_remoteFileList[iPointer++] = "../conf/webserver.conf";
					
					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + "translator.conf";
					_remoteFileList[iPointer++] = "../conf/translator.conf";

					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + "scheduler.conf";
					_remoteFileList[iPointer++] = "../conf/scheduler.conf";

					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + HOME_WEB_PAGE_FILE_NAME;
					_remoteFileList[iPointer++] = HOME_WEB_PAGE_FILE_NAME;

					_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + PASSWORD_FILE_NAME;
					_remoteFileList[iPointer++] = "../conf/password.conf";

					// Need to generate dymanic XObjectList\d.js

					if (_componentList != null)
					{
						foreach(EvlerioComponent obj in _componentList)
						{
							if(obj == null)
								continue;
							// Uses the same web-safe name as the home page button URL, so the link
							// and the file name agree.
							pageFileName = EvlerioUtility.ToWebString(obj.GetObjectName()) + ".html";
							_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory  + pageFileName;
							_remoteFileList[iPointer++] = pageFileName;
							// obj_count numbers the scripts in child order, so the first panel
							// pairs with XObjectList_0.js. Null children are skipped without using
							// a number.
							_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory  + "XObjectList_" + obj_count + ".js";
							_remoteFileList[iPointer++] = "javascript/XObjectList_"  + obj_count++ + ".js";
						}
					}

					if(_htmlFileList != null && _htmlFileList.Length > 0)
					{
						obj_count = 0;
						for(; obj_count < _htmlFileList.Length; obj_count++)
						{
							// Local paths use backslash subfolders, and remote paths use forward
							// slashes relative to the web root.
							_localFileList[iPointer] = EvlerioSystemSettings._application_install_directory + WEB_DIR + _htmlFileList[obj_count];
							_remoteFileList[iPointer++] = _htmlFileList[obj_count];
						}
					}
					if(_stylesFileList != null && _stylesFileList.Length > 0)
					{
						obj_count = 0;
						for(; obj_count < _stylesFileList.Length; obj_count++)
						{
							_localFileList[iPointer] = EvlerioSystemSettings._application_install_directory + WEB_DIR + "styles\\" + _stylesFileList[obj_count];
							_remoteFileList[iPointer++] = "styles/" + _stylesFileList[obj_count];
						}
					}
					if(_javascriptFileList != null && _javascriptFileList.Length > 0)
					{
						obj_count = 0;
						for(; obj_count < _javascriptFileList.Length; obj_count++)
						{
							_localFileList[iPointer] = EvlerioSystemSettings._application_install_directory + WEB_DIR + "javascript\\" + _javascriptFileList[obj_count];
							_remoteFileList[iPointer++] = "javascript/" + _javascriptFileList[obj_count];
						}
					}
					if(_cgiFileList != null && _cgiFileList.Length > 0)
					{
						obj_count = 0;
						for(; obj_count < _cgiFileList.Length; obj_count++)
						{
							_localFileList[iPointer] = EvlerioSystemSettings._application_install_directory + WEB_DIR + "cgi\\" + _cgiFileList[obj_count];
							_remoteFileList[iPointer++] = "cgi/" + _cgiFileList[obj_count];
						}
					}
					if(_compiledPanelImages != null && _compiledPanelImages.Count > 0)
					{
						obj_count = 0;
						for(; obj_count < _compiledPanelImages.Count; obj_count++)
						{
							// Image names are cast to string and taken from the user data
							// directory; they are placed under images/ remotely.
							pageFileName = (string)_compiledPanelImages[obj_count];
							_localFileList[iPointer] = EvlerioSystemSettings._user_data_directory + pageFileName;
							_remoteFileList[iPointer++] = "images/" + pageFileName;
						}
					}

				}
			}
			catch(Exception om)
			{
				string exMessage;
				if (om != null)
					exMessage = om.Message;
				else
					exMessage = "Null Exception e";
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("WebServerContainer->GenerateNeutrinoWebFiles: Save Error {0}", exMessage));
			
				if (webPageFS != null)
					webPageFS.Close();
				if (passwordFS != null)
					passwordFS.Close();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Children created here are web panels.
		/// </summary>
		protected override EvlerioBaseObject createChildObject()
		{
			return	ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_WEB);
		}

		/// <summary>
		/// Hands back the arrays themselves, so changes made by the caller alter this container's
		/// lists. Both are null until GenerateNeutrinoWebFiles has built them.
		/// </summary>
		public void GetFileList(ref string[] localFiles, ref string[] remoteFiles)
		{
			localFiles = _localFileList;
			remoteFiles = _remoteFileList;
		}
	}

}
