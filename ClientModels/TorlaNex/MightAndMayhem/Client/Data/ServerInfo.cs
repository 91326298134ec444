/*
 * Holds relay, instance, asset and receipt-validation endpoints and a maintenance flag. These are
 * set through the public fields or parsed from key=value pairs joined by ampersands, and any
 * parsing failure resets every field to an empty, zero, Sandbox or false value.
 */
using System;
using System.Web;

namespace TorlaNex.MightAndMayhem.Client.Data
{
	public class ServerInfo
	{
		public string _relayServer;
		public int _relayPort;
		public string _instanceServer;
		public int _instancePort;
		public string _assetServer;
		public string _receiptValidationServer;
		public ReceiptValidationTypes _receiptValidationServerMode;
		public bool _maintenanceMode;

		public ServerInfo()
		{

		}

		public ServerInfo(string serializedData)
		{
			try
			{
				var queryStringCollection = HttpUtility.ParseQueryString(serializedData);

				_relayServer = queryStringCollection["RelayServer"];
				// A missing key yields null, which Int32.Parse rejects, so an absent or
				// non-numeric port such as RelayPort=abc jumps to the catch block.
				_relayPort = Int32.Parse(queryStringCollection["RelayPort"]);
				_instanceServer = queryStringCollection["InstanceServer"];
				_instancePort = Int32.Parse(queryStringCollection["InstancePort"]);
				_assetServer = queryStringCollection["AssetServer"];
				_receiptValidationServer = queryStringCollection["ReceiptValidationServer"];
				// The cast accepts any integer, whether or not it names a defined enum member.
				_receiptValidationServerMode =
					(ReceiptValidationTypes) Int32.Parse(queryStringCollection["ReceiptValidationServerMode"]);
				_maintenanceMode = bool.Parse(queryStringCollection["MaintenanceMode"]);
			}
			catch (Exception)
			{
				// At this point, the server information is invalid and possibly corrupt.
				// We want to inform the client not to use this server information

				_relayServer = "";
				_relayPort = 0;
				_instanceServer = "";
				_instancePort = 0;
				_assetServer = "";
				_receiptValidationServer = "";
				_receiptValidationServerMode = ReceiptValidationTypes.Sandbox;
				_maintenanceMode = false;
			}
		}
	}
}
