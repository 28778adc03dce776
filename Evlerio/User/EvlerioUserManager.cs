using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using Evlerio.Utilities;

namespace Evlerio.User
{
	// The file name we will use for all, since there is only one in the system
	// this is defined here.
	// XML related constants
	public class EvlerioUserManager
	{
		//==========================================================================
		private const String c_SystemUserFileName    = "SystemUser.xml";
		private const String c_TempSystemUserFileName= "TempSystemUser.xml";
		private const String c_OldSystemUserFileName = "OldSystemUser.xml";
		private const String c_strUserRootNode       = "EVLERIO";
		private const String c_strUserChild          = "EVLERIO/USER";
		private const String c_strUserXML            = "USER";
		private const String c_strUserNameXML        = "USER_NAME";
		// events
		private static event DeleteUserEventHandler UserDeleteEvent;
		private static EvlerioUserManager m_evlerioUserManager = null;
		
		//==========================================================================
		
		// This is the global listing of users, allows us to forgo reading the file in
		// from disk every time and having to go off a timer.
		private static Hashtable m_userListing            = new Hashtable();
		private static Object    m_userListingSync        = new Object();
		private static Object    m_FileLock               = new Object();
		private static EvlerioUniqueObjectName m_uniqueUserName   = new EvlerioUniqueObjectName();



		public EvlerioUserManager()
		{}


		public static event DeleteUserEventHandler DeleteUserUpdate
		{
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				UserDeleteEvent = (DeleteUserEventHandler) Delegate.Combine(UserDeleteEvent, value);
			}

			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				UserDeleteEvent = (DeleteUserEventHandler) Delegate.Remove(UserDeleteEvent, value);
			}
		}


		public static EvlerioUserManager Instance
		{
			get
			{
				if(m_evlerioUserManager == null)
				{
					m_evlerioUserManager = new EvlerioUserManager();
				}
				return m_evlerioUserManager;
			}
		}
		
		
		public static void Initialize()
		{
			String userFilePath;
			
			//
			// First check and see if we have a user file in the storage location
			//
			userFilePath = EvlerioSystemSettings._user_data_directory + "\\" + c_SystemUserFileName;
			if(!File.Exists(userFilePath))
			{
				//
				// The user file does not exist, we look for an install file and copy
				// it over. If we don't find the install file we error.
				//
				String installPath;

				installPath = EvlerioSystemSettings._application_install_directory + 
					EvlerioSystemSettings._init_user_xml_file_path;
				if(!File.Exists(installPath))
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
						"No user XML file found in storage or install path during user intialization!");
					return;
				}

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, 
					"No User file found, copying placeholder over from install directory.");

				//
				// Copy the file in place
				//
				if(File.Exists(installPath))
				{
					File.Copy(installPath, userFilePath);
				}
			}

			if(!File.Exists(userFilePath))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"After XUser initialization attempted to copy placeholder file from install directory, no file was found!");
				return;
			}


			//
			// The file is in place, read in all of the existing users and create
			// the global user list.
			//
			try
			{
				XPathDocument xPathDoc              = null;
				XPathNavigator rootNav              = null;
				XPathNavigator entryNav             = null;
				XPathNodeIterator iter              = null;
				EvlerioUser newUser                   = null;

				String xmlRoot;
				Boolean bValid;

				XmlReaderSettings readerSettings = new XmlReaderSettings();
				readerSettings.DtdProcessing = DtdProcessing.Ignore;
				readerSettings.XmlResolver = null;
				using(XmlReader reader = XmlReader.Create(userFilePath, readerSettings))
				{
					xPathDoc = new XPathDocument(reader);
				}
					
				//
				// Get the root element and get a navigator on it
				//
				rootNav = xPathDoc.CreateNavigator();

				//
				// Get all of the users
				//
				iter = rootNav.Select(c_strUserChild);
				while (iter.MoveNext())
				{
					entryNav = iter.Current.Clone();
					{
						//
						// Need a new user for each entry we read so that
						// no old values are kept.
						//						
						newUser = new EvlerioUser(null);
						bValid = newUser.LoadXML(entryNav);

						xmlRoot = newUser.GetUserName();

						if(xmlRoot != null && !m_uniqueUserName.IsObjectNameUsed(xmlRoot))
						{
							m_uniqueUserName.AddObjectName(xmlRoot);
							lock(m_userListingSync)
							{
								m_userListing[xmlRoot] = newUser;
							}
						}
						else
						{
							EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
								"Error adding userName, the user name is null or already exists: " + xmlRoot);
						}
					}
				}
			}
			catch(Exception e)
			{
				String errorString;

				if(e != null)
					errorString = e.ToString();
				else
					errorString = "Unknown Exception";

				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Caught exception attempting to load user Xml file: " + errorString);
			}

			return;

		} // end Initialize()

		

		/// <summary>
		/// Saves off the XML file on updates.
		/// </summary>
		public static void UpdateSystemUserXML()
		{
			string storageDirectory    = EvlerioSystemSettings._user_data_directory;
			string userFilePath        = storageDirectory + "\\" + c_SystemUserFileName;
			FileStream fs              = null;
			bool bDelArrayChanged      = false;
			ArrayList deletedUserNames = new ArrayList();
			DeleteUserEventHandler eventHandler = UserDeleteEvent;
			EvlerioUserPropertyChangedEventArgs e = null;


			if(m_userListing == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"UpdateSystemUserXML() attempted to update XML with NULL listing");
				return;
			}

			String useTempUserFile     = storageDirectory + "\\" + c_TempSystemUserFileName;

			//
			// All update's get written to the temporary file
			//
			lock(m_FileLock)
			{
				fs = new FileStream(useTempUserFile, FileMode.Create);
				EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.SYSTEM_XML);

				lock(m_userListingSync)
				{
					foreach(string key in m_userListing.Keys)
					{
						if(key != null)
						{
							EvlerioUser thisUser = null;


							thisUser = (EvlerioUser)m_userListing[key];

							if(thisUser != null)
							{
								if(thisUser.GetUserXMLStatus() == EvlerioUserStatus.PENDING_UPDATE ||
									thisUser.GetUserXMLStatus() == EvlerioUserStatus.XML_UPDATED ||
									thisUser.GetUserXMLStatus() == EvlerioUserStatus.MODIFIED)
								{
									thisUser.UpdateXML(fs);
									continue;
								}
							}
							
							if(thisUser != null)
							{
								if(thisUser.GetUserXMLStatus() == EvlerioUserStatus.PENDING_DELETE)
								{
									bDelArrayChanged = true;
									deletedUserNames.Add(key);
								}
							}
						}
					}
				}// end m_userListingSync lock

				if(bDelArrayChanged == true)
				{
					foreach(string szDeletedUserName in deletedUserNames)
					{
						EvlerioUser delUser;
						lock(m_userListingSync)
						{
							delUser = (EvlerioUser)m_userListing[szDeletedUserName];
							m_userListing.Remove(szDeletedUserName);
							m_uniqueUserName.RemoveObjectName(szDeletedUserName);
						}

						if(eventHandler != null)
						{
							e = new EvlerioUserPropertyChangedEventArgs();
							eventHandler(delUser, e);
						}
					}

				}

				EvlerioXMLFile.WriteXMLFooter(fs);

				//
				// Flush and close the file.
				//
				fs.Flush();
				fs.Close();
			}

			//
			// Finished writing to the temporary file, delete the old file and update with this file
			//
			if(File.Exists(userFilePath))
			{
				File.Delete(userFilePath);
			}
			
			if(File.Exists(useTempUserFile))
			{
				File.Copy(useTempUserFile, userFilePath);
			}
			
		} // End UpdateSystemUserXML()

		

		public static EvlerioUser GetUser(String userName)
		{
			if(userName == null || m_userListing == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioUserManager.GetUser() received an invalid argument");
				return null;
			}
			else
			{
				return (EvlerioUser)m_userListing[userName];
			}

		} // end GetUser
		

		public static String GetNextUserName(String basename)
		{
			if(m_uniqueUserName != null)
			{
				return m_uniqueUserName.GenerateName(basename);
			}
			else
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioUserManager.GetNextUserName() is not initialized.");
				return basename;
			}

		}


		public static String[] GetUserNameList()
		{
			int i;
			String[] returnArray = null;

			if (m_userListing == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioUserManager.GetUserNameList() is called but the list is null");
				return null;
			}

			lock (m_userListingSync)
			{
				int arraySize = m_userListing.Count;

				if (arraySize > 0)
				{
					returnArray = new String[arraySize];
					i = 0;
					foreach(String key in m_userListing.Keys)
					{
						returnArray[i++] = key;
					}
				}
				else
				{
					returnArray = null;
				}
			}	

			return returnArray;
		}


		public static EvlerioUser CreateNewUser(String userName)
		{
			EvlerioUser newUser;

			if(userName == null)
				return null;

			//
			// Reserve this user name and create the user object
			//
			if(m_uniqueUserName.IsObjectNameUsed(userName))
			{
				return null;
			}

			newUser = new EvlerioUser(userName);
			m_uniqueUserName.AddObjectName(userName);
			lock(m_userListingSync)
			{
				m_userListing[userName] = newUser;
			}

			newUser.SetUserXMLStatus(EvlerioUserStatus.PENDING_UPDATE);
			//
			// Try to update right away if possible
			//
			
			EvlerioUserManager.UpdateSystemUserXML();
			
			return newUser;

		} // end CreateNewUser

	} // end EvlerioUserManager
} // end Evlerio.User
