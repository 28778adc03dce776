/*
 * Holds one user record in memory: LoadXML fills it from a USER element, UpdatePropertyAtributes
 * edits it from property data, and UpdateXML appends it to an open stream as a USER element. A
 * status field tracks where the record stands. LoadXML and UpdateXML set it to XML_UPDATED, each
 * accepted edit sets MODIFIED, and UpdateXML writes only in XML_UPDATED, PENDING_UPDATE or
 * MODIFIED. Three events report edits, editing-state changes and saves. Each one is raised through
 * a local copy of its delegate.
 */
using System;
using System.IO;
using System.Security;
using System.Xml.XPath;
using System.ComponentModel;
using Evlerio.Utilities;
using Evlerio.Event;
using Convert = Evlerio.Utilities.EvlerioXMLConvert;
namespace Evlerio.User
{
	public partial class EvlerioUser
	{
		// XML location constants
		private const String c_strUserRoot                   = "./";
		/// <summary>
		/// These element names are used both when reading and when writing, so a field only
		/// round-trips if the two sides use the same name.
		/// </summary>
		private const String c_strUserRootNode               = "USER";
		private const String c_strUserChildUserName          = "NAME";
		private const String c_strUserChildFullName          = "FULL_NAME";
		private const String c_strUserChildPassword          = "PASSWORD";
		private const String c_strUserChildAdmin             = "ADMIN";

		// Property changed event
		private event PropertyChangedEventHandler UserPropertyChangedEvent;
		/// <summary>
		/// These are the backing delegates for the public events below, whose add and remove
		/// accessors lock on this instance.
		/// </summary>
		private event EditingStateChangedEventHandler UserEditingStateChangedEvent;	
		private event UserSavedEventHandler UserSavedEvent;
		// End Event

		public EvlerioUser(String userName)
		{
			m_userName       = userName;
			// UNKNOWN is not one of the statuses UpdateXML writes, so a new user is skipped on
			// save until its status is changed.
			m_userStatus     = EvlerioUserStatus.UNKNOWN;
		}
		
		public event PropertyChangedEventHandler UserPropertyChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				// Delegate.Combine returns a new delegate, so the assignment under the
				// synchronized lock keeps two concurrent subscriptions from losing one another.
				UserPropertyChangedEvent = (PropertyChangedEventHandler) Delegate.Combine(UserPropertyChangedEvent, value);
			}

			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				UserPropertyChangedEvent = (PropertyChangedEventHandler) Delegate.Remove(UserPropertyChangedEvent, value);
			}
		}

		public event EditingStateChangedEventHandler UserEditingStateChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				UserEditingStateChangedEvent = (EditingStateChangedEventHandler) Delegate.Combine(UserEditingStateChangedEvent, value);
			}

			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				UserEditingStateChangedEvent = (EditingStateChangedEventHandler) Delegate.Remove(UserEditingStateChangedEvent, value);
			}
		}
		

		public event UserSavedEventHandler UserSaved
		{
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				UserSavedEvent = (UserSavedEventHandler) Delegate.Combine(UserSavedEvent, value);
			}

			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				UserSavedEvent = (UserSavedEventHandler) Delegate.Remove(UserSavedEvent, value);
			}
		}
		
		
		/// <summary>
		/// Always returns true and sets XML_UPDATED, so a later save rewrites the record as loaded;
		/// missing children are requested with an empty-string default.
		/// </summary>
		public bool LoadXML(XPathNavigator nav)
		{
			String strCnv = null;

			m_userName    = Convert.XPathNavigatorGetChildNodeValue(nav, c_strUserChildUserName, String.Empty);
			m_userFullName = Convert.XPathNavigatorGetChildNodeValue(nav, c_strUserChildFullName, String.Empty);
			// The password text is kept as stored and is not hashed here, unlike in
			// UpdatePropertyAtributes.
			m_userPassword = Convert.XPathNavigatorGetChildNodeValue(nav, c_strUserChildPassword, String.Empty);

			strCnv             = Convert.XPathNavigatorGetChildNodeValue(nav, c_strUserChildAdmin, String.Empty);
			// Only an exact match with the converter's true string sets the flag, so an empty or
			// unexpected value means not an administrator.
			m_bAdministrator   = strCnv == Convert.ToTrueString();

			m_userStatus = EvlerioUserStatus.XML_UPDATED;

			return true;
		}


		/// <summary>
		/// Appends one USER element at the stream's current position and writes nothing else around
		/// it. Returns false, writing nothing, for a null stream or a status outside the three
		/// writable ones.
		/// </summary>
		public bool UpdateXML(FileStream fs)
		{
			String strXML = null;
			UserSavedEventHandler eventHandler = UserSavedEvent;

			if(fs == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
					"Attempted to update an XML file using a NULL FileStream");
				return false;
			}

			//
			// Add the user name into the XML document
			//
			if((m_userStatus == EvlerioUserStatus.XML_UPDATED ||
				 m_userStatus == EvlerioUserStatus.PENDING_UPDATE ||
				 m_userStatus == EvlerioUserStatus.MODIFIED ))
			{
				// Create XML Root
				strXML = Convert.ToXMLTag(true, c_strUserRootNode);

				// Values go through SecurityElement.Escape, so a name such as "A&B" is written as
				// "A&amp;B" and cannot break the surrounding markup.
				strXML += Convert.ToXMLTag(true, c_strUserChildUserName) 
					      + SecurityElement.Escape(m_userName)
						  + Convert.ToXMLTag(false, c_strUserChildUserName);
						  
				strXML += Convert.ToXMLTag(true, c_strUserChildFullName) 
					+ SecurityElement.Escape(m_userFullName)
					+ Convert.ToXMLTag(false, c_strUserChildFullName);

				strXML += Convert.ToXMLTag(true, c_strUserChildPassword) 
					+ SecurityElement.Escape(m_userPassword)
					+ Convert.ToXMLTag(false, c_strUserChildPassword);

				// The flag is written with the same true string LoadXML compares against, so it
				// survives a save and reload.
				strXML += Convert.ToXMLTag(true, c_strUserChildAdmin) 
					      + (m_bAdministrator ? Convert.ToTrueString() : Convert.ToFalseString())
						  + Convert.ToXMLTag(false, c_strUserChildAdmin);
				
				EvlerioUtility.FileAddText(fs, strXML);

				// The closing root tag is written separately, after the child elements, so the
				// element is only complete once both writes succeed.
				strXML = Convert.ToXMLTag(false, c_strUserRootNode);
				EvlerioUtility.FileAddText(fs, strXML);


				m_userStatus = EvlerioUserStatus.XML_UPDATED;
			}
			else
			{
				return false;
			}

			if(eventHandler != null)
			{
				EvlerioUserPropertyChangedEventArgs e = new EvlerioUserPropertyChangedEventArgs();
				// UserSaved is raised only after a successful write; the early returns above skip
				// it.
				eventHandler(this, e);
			}
			
			return true;
		}




		/// <summary>
		/// Get the user name of the user.
		/// </summary>
		/// <returns>The user name of this user</returns>
		public String GetUserName()
		{		
			return m_userName;
		}
	
	
		public String GetUserFullName()
		{
			return m_userFullName;
		}

		

		public String GetUserPassword()
		{
			return m_userPassword;
		}


		public EvlerioUserStatus GetUserXMLStatus()
		{
			return m_userStatus;
		}


		public bool IsAdministrator()
		{
			return m_bAdministrator;
		}


		public bool IsEditing()
		{
			return m_bEditing;
		}

		
		/// <summary>
		/// The event fires on every call, even when the value does not change.
		/// </summary>
		public void SetEditing(bool edit)
		{
			EditingStateChangedEventHandler eventHandler;

			eventHandler = UserEditingStateChangedEvent;
			m_bEditing = edit;
			
			if (eventHandler != null) 
			{
				EvlerioUserPropertyChangedEventArgs tempArgs;
				tempArgs = new EvlerioUserPropertyChangedEventArgs();

				eventHandler(this, tempArgs);
			}	
		}


		/// <summary>
		/// The status is not checked here, so a caller can mark the user for deletion or hold it
		/// back from saving.
		/// </summary>
		public void SetUserXMLStatus(EvlerioUserStatus status)
		{
			m_userStatus = status;
		}


		public void Cleanup()
		{		
			// nothing to do right now
		}



		/// <summary>
		///  This function can be used for loading the properties's values
		///  into an EvlerioSystemProperties list.
		/// </summary>
		/// <param name="propertyList">A properties list to fill</param>
		/// <returns>True is the proerties were loaded, false otherwise</returns>
		public bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			// On a null list nothing is added and the error is logged.
			if(propertyList == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
					"EvlerioUser.LoadPropertyAttributes() was passed an empty EvlerioSystemProperties list.");
				return false;
			}
			
			// Four entries are added in a fixed order. The admin value is passed as a bool and the
			// rest as strings, matching the reads in UpdatePropertyAtributes.
			propertyList.AddProperty(EvlerioPropertyType.USER_NAME, m_userName, 
				false, null, null);
			propertyList.AddProperty(EvlerioPropertyType.USER_FULL_NAME, m_userFullName, 
				false, null, null);
			propertyList.AddProperty(EvlerioPropertyType.USER_PASSWORD, m_userPassword, 
				false, null, null);
			propertyList.AddProperty(EvlerioPropertyType.USER_ADMIN, m_bAdministrator, 
				false, null, null);
				
			return true;
		}
		

		/// <summary>
		/// This function can be used to set the property attributes for this object
		/// </summary>
		/// <param name="propertyData">A property structure to change this objects value</param>
		/// <returns>True if a property was updated, false otherwise</returns>
		public bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			EvlerioPropertyType propType;
			String  strValue          = null;
			bool   bBoolValue        = false;
			bool   bUpdated          = false;

			PropertyChangedEventHandler eventHandler = UserPropertyChangedEvent;
			
			propType  = propertyData.GetPropertyType();

			switch(propType)
			{
				case EvlerioPropertyType.USER_NAME:
				propertyData.GetPropertyData(ref strValue);
				m_userName = strValue;
				bUpdated = true;					
				break;

				case EvlerioPropertyType.USER_FULL_NAME:
				propertyData.GetPropertyData(ref strValue);
				m_userFullName = strValue;
				bUpdated = true;					
				break;

				case EvlerioPropertyType.USER_PASSWORD:
					propertyData.GetPropertyData(ref strValue);
					// Only the password's hash is kept and saved, as for the project password.
					m_userPassword = EvlerioUtility.GeneratePasswordHashCode(strValue);
					bUpdated = true;					
					break;

				case EvlerioPropertyType.USER_ADMIN:
					propertyData.GetPropertyData(ref bBoolValue);
					m_bAdministrator = bBoolValue;
					bUpdated = true;					
					break;
					

				default:
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
						"Unknown property type passed to the 'update' function.");
					// An unknown type leaves the status unchanged and raises no event.
					return false;
			}

			// Every case that reaches here sets bUpdated, so any recognized type marks the user
			// MODIFIED and raises UserPropertyChanged, even when the new value equals the old one.
			if(bUpdated)
			{
				m_userStatus = EvlerioUserStatus.MODIFIED;
				if(eventHandler != null)
				{
					EvlerioUserPropertyChangedEventArgs tempArgs;
					tempArgs = new EvlerioUserPropertyChangedEventArgs();

					eventHandler(this, tempArgs);
				}
			}
			return bUpdated;
		}

		

		private String m_userName;
		private EvlerioUserStatus m_userStatus;
		/// <summary>
		/// The editing flag is not written by UpdateXML, so it is not kept between loads.
		/// </summary>
		private bool   m_bEditing;
		private String m_userFullName;
		private String m_userPassword;
		private bool m_bAdministrator;
	}


	/// <summary>
	/// Carries no data; the same type is passed to all three user events.
	/// </summary>
	public class EvlerioUserPropertyChangedEventArgs: EvlerioEventArgs
	{
		public EvlerioUserPropertyChangedEventArgs()
		{

		}
	}

}
