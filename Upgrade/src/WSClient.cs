/*
 * Wraps the SOAP service client used for licences and software updates. Every public call first
 * runs GetWebService, which reads the Servers section of the options ini for the endpoint and the
 * Test flag. It then builds a new client with a plain BasicHttpBinding. Responses come back as raw
 * XML nodes for the caller to parse.
 */
using System;
using System.Xml;
using System.IO;
using System.ServiceModel;
using log4net;
using Upgrade.MicroWebsite;

namespace Upgrade
{
	public class WSClient
	{
		#region Platforms

		/// <summary>
		/// Members are sent to the service as their int values, and their names double as folder
		/// names under the updates folder, so renaming or renumbering changes both.
		/// </summary>
		public enum TigerSoftwareType
		{
			TigerPC = 1,
			TigerFirmware = 2,
			TigerCubPC = 3,
			TigerCubFirmware = 4,
			FirstcheckPC = 5,
			FirstcheckFirmware = 6,
			TigerCubDock = 7,
			CorvusPC = 8,
			CorvusFirmware = 9,
			CorvusRadio = 10,
			TigerPCBeta = 129,
			TigerFirmwareBeta = 130,
			TigerCubPCBeta = 131,
			TigerCubFirmwareBeta = 132,
			FirstcheckPCBeta = 133,
			FirstcheckFirmwareBeta = 134,
			TigerCubDockBeta = 135
		}
		#endregion
		T1WSSoapClient _T1WS;
		string optionsFilePath;
		/// <summary>
		/// Set by each GetWebService call; only the exact string true selects GetBetaSoftware.
		/// </summary>
		bool useTest=false;

		public WSClient()
		{
			string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
			location = Path.GetDirectoryName(location);
			optionsFilePath = Path.Combine(location, "options.ini");
		}
		private T1WSSoapClient GetWebService()
		{
			string licenceServer = Configuration.IniFile.IniReadString(Configuration.Folders.OptionsIniFile, "Servers", "Licence", "http://service.vendor.example/T1WS/T1WS.asmx");
			string test = Configuration.IniFile.IniReadString(Configuration.Folders.OptionsIniFile, "Servers", "Test", "false");
			if ("true".Equals(test))
			{
				useTest = true;
			}
			else
				useTest = false;

			_T1WS = new T1WSSoapClient(new BasicHttpBinding(), new EndpointAddress(licenceServer));
			return _T1WS;
		}
		public System.Xml.XmlNode GetLicence(string username, string password, string serialNo)
		{
			_T1WS = GetWebService();
			System.Xml.XmlNode response = _T1WS.GetLicence(username, password, serialNo);
			return response;
		}
		public System.Xml.XmlNode CreateLicence(string user, string password, string serial, System.Xml.XmlElement licenceData)
		{
			_T1WS = GetWebService();
			System.Xml.XmlNode response = _T1WS.CreateLicence(user, password, serial, licenceData);
			return response;
		}
		/// <summary>
		/// GetWebService must run before useTest is read, since that call is what refreshes the
		/// flag.
		/// </summary>
		public System.Xml.XmlNode CheckSoftwareUpdate(int type)
		{
			_T1WS = GetWebService();
			if (useTest)
			{
				return _T1WS.GetBetaSoftware(type);
			}
			return _T1WS.GetLatestSoftware(type);
		}
		public System.Xml.XmlNode CheckTigerPCUpdate()
		{
			_T1WS = GetWebService();
			return _T1WS.GetLatestTigerPC();
		}
		public System.Xml.XmlNode CheckTigerFirmwareUpdate()
		{
			_T1WS = GetWebService();
			return _T1WS.GetLatestTigerFirmware();
		}
	}
}
