// Stand-in for the trip back end the app calls at https://services.example (the device stand-in's
// hosts map points that host here). An ASP.NET Core minimal API on loopback serving every endpoint of
// shared/SERVER.md under /988-SP1/restservices/rest/, with the app's envelopes: request PostDetails
// {Flag, ZippedObjInString = Base64(gzip?(ASCII JSON))}; reply Result {Status, Description, Result}
// where GET nests a plain inner envelope in a Base64 outer Result and POST a Base64 payload in a plain
// inner envelope. Envelope calls need the session token from OTP_MATCHED in the AuthToken header (a bad
// one answers ERROR, which the app reads as 101) and every reply to them echoes it back.
// Outside the app's paths: POST /admin/allocate/{trip}/{mobile} (the desk allocates a trip; sends the
// new-trip push), POST /admin/board/{trip}/{associate}/checkin|noshow|checkout (the associate boards a
// running trip, or is marked a no-show; answers the TripAction code) and GET /admin/outbox (the SMS and pushes it would have sent to phones).
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BribeRia.Server
{
    public static class ServerHost
    {
        const string Rest = "/988-SP1/restservices/rest";

        /// <summary>Starts the server on <paramref name="url"/> (port 0 = a free port) with the embedded seed.json, or the seed file given.</summary>
        public static async Task<ServerHandle> StartAsync(string url = "http://127.0.0.1:0", string seedPath = null)
        {
            var state = new ServerState(Seed.Load(seedPath));
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            Map(app, state);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Console.WriteLine($"[server] trip back-end stand-in listening on {address}");
            return new ServerHandle(app, state, new Uri(address));
        }

        static void Map(WebApplication app, ServerState state)
        {
            #region Login (no session needed)
            app.MapPost(Rest + "/ValidateLogDriverMobileNumber", async (HttpContext http) =>
            {
                var (flag, body, gzip) = await ReadPost(http);
                var (payload, newToken) = state.Validate(flag, body, Header(http, "AuthToken"), Header(http, "MobileNumber"));
                if (payload == null)
                {
                    return Error();
                }
                // TRANSPORT and OTP have no session yet; OTP_MATCHED hands out the new token, AUTHENTICATE echoes its own.
                var token = newToken ?? (flag == "AUTHENTICATE" ? Header(http, "AuthToken") : null);
                return PostReply(http, payload, gzip, token);
            });
            #endregion

            #region Envelope GETs
            app.MapGet(Rest + "/GetRideSchedule/{mobile}/{date}", (HttpContext http, string mobile, string date) =>
                Session(http, state, out var token) == null ? Error() : GetReply(http, state.Schedule(mobile, date), state.GzipReplies, token));

            app.MapGet(Rest + "/GetRideDetails/{trip}", (HttpContext http, string trip) =>
                Session(http, state, out var token) == null ? Error() : GetReply(http, state.RideDetails(trip), state.GzipReplies, token));

            app.MapGet(Rest + "/MasterReasons/{n}", (HttpContext http, string n) =>
                Session(http, state, out var token) == null ? Error() : GetReply(http, state.MasterReasons(n) ?? new JsonArray(), state.GzipReplies, token));

            app.MapGet(Rest + "/GetDriverProfile/{mobile}", (HttpContext http, string mobile) =>
                Session(http, state, out var token) == null ? Error() : GetReply(http, state.Profile(mobile), state.GzipReplies, token));
            #endregion

            #region Envelope POSTs
            app.MapPost(Rest + "/TripAction", async (HttpContext http) =>
            {
                var (_, body, gzip) = await ReadPost(http);
                var mobile = Session(http, state, out var token);
                return mobile == null ? Error() : PostReply(http, state.TripAction(mobile, body), gzip, token);
            });

            app.MapPost(Rest + "/GetGPSBasedDistance", async (HttpContext http) =>
            {
                var (_, body, gzip) = await ReadPost(http);
                return Session(http, state, out var token) == null ? Error() : PostReply(http, state.GpsDistance(body), gzip, token);
            });

            app.MapPost(Rest + "/PanicAlert", async (HttpContext http) =>
            {
                var (_, body, gzip) = await ReadPost(http);
                var mobile = Session(http, state, out var token);
                if (mobile == null)
                {
                    return Error();
                }
                state.Store("PanicAlert", mobile, body.ToJsonString());
                return PostReply(http, state.RideDetails((string)body["TripNumber"]), gzip, token);
            });

            foreach (var operation in new[] { "PushGPSData", "PushGeofenceData", "PushOverSpeedData" })
            {
                app.MapPost(Rest + "/" + operation, async (HttpContext http) =>
                {
                    var (_, body, gzip) = await ReadPost(http);
                    var mobile = Session(http, state, out var token);
                    if (mobile == null)
                    {
                        return Error();
                    }
                    state.Store(operation, mobile, body.ToJsonString());
                    return PostReply(http, 0, gzip, token);
                });
            }
            #endregion

            #region Raw JSON posts (no envelope, no headers; the reply is not read)
            foreach (var operation in new[] { "pushinstancetoken", "ExceptionLogMobile" })
            {
                app.MapPost(Rest + "/" + operation, async (HttpContext http) =>
                {
                    var json = await new StreamReader(http.Request.Body, Encoding.UTF8).ReadToEndAsync();
                    state.Store(operation, null, json);
                    return Results.Text("{\"Status\":\"OK\"}", "application/json");
                });
            }
            #endregion

            #region Desk (tests and the launcher)
            app.MapPost("/admin/allocate/{trip}/{mobile}", (string trip, string mobile) =>
                state.AllocateTrip(trip, mobile) ? Results.Ok() : Results.NotFound());
            app.MapPost("/admin/board/{trip}/{associate}/{action}", (string trip, string associate, string action) =>
                Results.Text(state.BoardingAction(trip, associate, Array.IndexOf(new[] { "checkin", "noshow", "checkout" }, action) + 5).ToString()));
            app.MapGet("/admin/outbox", () => Results.Text(JsonSerializer.Serialize(state.Outbox), "application/json"));
            #endregion
        }

        #region Envelopes
        static string Header(HttpContext http, string name) =>
            http.Request.Headers.TryGetValue(name, out var v) ? v.ToString() : null;

        /// <summary>The session's mobile number for the AuthToken header, or null (bad or missing token).</summary>
        static string Session(HttpContext http, ServerState state, out string token)
        {
            token = Header(http, "AuthToken");
            return state.SessionMobile(token);
        }

        /// <summary>Reads PostDetails: Flag, and ZippedObjInString decoded (Base64, gunzip when it starts 1F 8B, ASCII) and parsed.</summary>
        static async Task<(string Flag, JsonNode Body, bool Gzip)> ReadPost(HttpContext http)
        {
            var post = await JsonNode.ParseAsync(http.Request.Body);
            var bytes = Convert.FromBase64String((string)post?["ZippedObjInString"] ?? "");
            bool gzip = bytes.Length > 1 && bytes[0] == 0x1F && bytes[1] == 0x8B;
            if (gzip)
            {
                using var unzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress);
                using var plain = new MemoryStream();
                unzip.CopyTo(plain);
                bytes = plain.ToArray();
            }
            var text = Encoding.ASCII.GetString(bytes);
            return ((string)post?["Flag"] ?? "", text.Length > 0 ? JsonNode.Parse(text) : new JsonObject(), gzip);
        }

        /// <summary>Base64 of the ASCII bytes, gzipped first when asked.</summary>
        static string Encode(string text, bool gzip)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            if (gzip)
            {
                using var zipped = new MemoryStream();
                using (var zip = new GZipStream(zipped, CompressionLevel.Optimal))
                {
                    zip.Write(bytes, 0, bytes.Length);
                }
                bytes = zipped.ToArray();
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>JSON with every non-ASCII character escaped (the app reads replies as ASCII).</summary>
        static string Json(object value) => value as string ?? JsonSerializer.Serialize(value);

        static string Envelope(string status, string result) =>
            JsonSerializer.Serialize(new { Status = status, Description = status == "OK" ? "Success" : "Session is expired", Result = result });

        static IResult Reply(HttpContext http, string body, string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                http.Response.Headers["AuthToken"] = token;
            }
            return Results.Text(body, "application/json");
        }

        /// <summary>GET: {"Status":"OK","Result":"Base64 of {"Status":"OK","Result":"payload JSON"}"}.</summary>
        static IResult GetReply(HttpContext http, object payload, bool gzip, string token) =>
            Reply(http, Envelope("OK", Encode(Envelope("OK", Json(payload)), gzip)), token);

        /// <summary>POST: {"Status":"OK","Result":"{"Status":"OK","Result":"Base64 of payload JSON"}"}; a bare number goes as its text.</summary>
        static IResult PostReply(HttpContext http, object payload, bool gzip, string token) =>
            Reply(http, Envelope("OK", Envelope("OK", Encode(payload is int code ? code.ToString() : Json(payload), gzip))), token);

        static IResult Error() => Results.Text(Envelope("ERROR", null), "application/json");
        #endregion
    }

    /// <summary>A running server: its address, its state (outbox, stored pushes, trips) and its stop.</summary>
    public sealed class ServerHandle : IAsyncDisposable
    {
        readonly WebApplication app;
        bool stopped;

        internal ServerHandle(WebApplication app, ServerState state, Uri baseAddress)
        {
            this.app = app;
            State = state;
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }
        public ServerState State { get; }
        public IReadOnlyList<OutboxMessage> Outbox => State.Outbox;

        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async Task StopAsync()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            await app.StopAsync();
            await app.DisposeAsync();
        }

        public async ValueTask DisposeAsync() => await StopAsync();
    }
}
