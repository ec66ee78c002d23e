/*
 * Holds the proxy settings: the chosen option, address, port, domain and user name, together with
 * a flag saying whether authentication is required.
 */
using System;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// The proxy settings used to reach the network.
    /// </summary>
    public class Proxy
    {
        public EProxyOption ProxyOption { get; set; }
        public string ProxyAddress { get; set; }
        /// <summary>
        /// An int with no range check here, though TCP ports run from 0 to 65535.
        /// </summary>
        public int ProxyPort { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxySecretCode { get; set; }
        public string ConnectionType { get; set; }
        public bool IsAuthenticationRequired { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
