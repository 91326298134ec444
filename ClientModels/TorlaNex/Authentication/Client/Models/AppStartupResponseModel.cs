using System;


namespace TorlaNex.Authentication.Client.Models
{
    /// <summary>
    /// The response model of the startup request
    /// </summary>
    [Serializable]
    public class AppStartupResponseModel
    {
        /// <summary>
        /// constructor
        /// </summary>
        public AppStartupResponseModel()
        {
            //default values
            ServerHost = "localhost";
            // Until overwritten, the client targets a local server on port 10100, with maintenance
            // mode off.
            ServerPort = 10100;
            AssetServer = "http://localhost/assets";
            MaintenanceMode = false;
        }

        /// <summary>
        /// Gets or sets the host of the authentication server
        /// </summary>
        public String ServerHost;
        /// <summary>
        /// Gets or sets the port number that the authentication server is running on
        /// </summary>
        public Int32 ServerPort;
        public String AssetServer;
        public Boolean MaintenanceMode;
    }
}
