// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the phone's HTTP stack. A request for a host
// in the device's hosts map goes to the address the map gives (this is how https://services.example
// reaches the stand-in server on loopback); network off or a failed connection raise the Java
// exceptions the phone's stack raises.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var uri = request.RequestUri;
            if (!Phone.Settings.Network.Connected)
                throw new Java.Net.UnknownHostException("Unable to resolve host \"" + uri.Host + "\": No address associated with hostname", null);
            if (Phone.Hosts.TryGetValue(uri.Host, out var target) && !string.IsNullOrEmpty(target))
            {
                var to = new Uri(target);
                request.RequestUri = new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
                request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Authority;
            }
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException se)
            {
                if (se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.TryAgain)
                    throw new Java.Net.UnknownHostException("Unable to resolve host \"" + uri.Host + "\"", ex);
                throw new Java.Net.ConnectException("Failed to connect to " + uri.Host, ex);
            }
        }
    }
}
