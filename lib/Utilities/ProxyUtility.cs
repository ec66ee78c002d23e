using System;
using System.Net;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.Utilities
{
    /// <summary>
    /// Turns the stored proxy settings into a proxy object for WebRequest.DefaultWebProxy.
    /// </summary>
    public static class ProxyUtility
    {
        /// <summary>
        /// NoProxy and Direct give null (no proxy). Default gives the system proxy. Any other
        /// option gives a proxy at ProxyAddress:ProxyPort, with the stored credentials when
        /// IsAuthenticationRequired, or the system proxy when no address is stored. A null proxy
        /// throws ArgumentNullException.
        /// </summary>
        public static IWebProxy ConvertProxyToWebProxy(Proxy proxy)
        {
            ArgumentNullException.ThrowIfNull(proxy);

            if (proxy.ProxyOption == EProxyOption.NoProxy || proxy.ProxyOption == EProxyOption.Direct)
            {
                return null;
            }

            if (proxy.ProxyOption == EProxyOption.Default || string.IsNullOrWhiteSpace(proxy.ProxyAddress))
            {
                return WebRequest.GetSystemWebProxy();
            }

            WebProxy webProxy = CreateWebProxy(proxy.ProxyAddress.Trim(), proxy.ProxyPort);
            if (proxy.IsAuthenticationRequired)
            {
                webProxy.Credentials = new NetworkCredential(proxy.ProxyUserName, proxy.ProxySecretCode, proxy.ProxyDomain);
            }

            return webProxy;
        }

        /// <summary>
        /// Accepts a bare host ("proxy.local") or an address with a scheme ("http://proxy.local");
        /// a positive port replaces any port in the address.
        /// </summary>
        private static WebProxy CreateWebProxy(string address, int port)
        {
            if (address.Contains("://", StringComparison.Ordinal))
            {
                UriBuilder builder = new UriBuilder(address);
                if (port > 0)
                {
                    builder.Port = port;
                }

                return new WebProxy(builder.Uri);
            }

            return port > 0 ? new WebProxy(address, port) : new WebProxy(address);
        }
    }
}
