// Stand-in for Xamarin.Android.Net.AndroidClientHandler (Mono.Android): the HTTP handler the shared code sends its requests through.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
