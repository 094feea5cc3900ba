/*
 * Talks to the app's REST service over HTTPS and turns its JSON replies into the app's models.
 * AsyncGetCall and AsyncPostCall send the stored AuthToken and MobileNumber headers and unwrap the
 * Result envelope (Status plus ResultValue, sometimes nested twice). They store any new AuthToken
 * from the response and leave their outcome in the shared ServiceOutput.ServiceInstance rather
 * than in their return value. GetJsonFromService and PostJsonFromService run those calls
 * synchronously under a lock on that shared object and hand back its Content and SuccessStatus; a
 * failure comes back as a Constants code for timeout, network error, expired session or server
 * error. The Get...FromService parsers then turn a payload into collections or view models, mostly
 * returning empty objects instead of throwing, and errors are reported to the server through
 * ExceptionLogService.
 */
using Java.IO;
using Java.Net;
using Javax.Net.Ssl;
using Newtonsoft.Json;
using BribeRia.EntityModel;
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.ModelClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using Xamarin.Android.Net;
using BribeRia;

namespace BribeRia.HelperClasses
{
    /// <summary>
    /// Keeps no fields: request outcomes live in ServiceOutput.ServiceInstance and the token and
    /// phone number in TempConfigDetails.Instance, so separate HttpHelper instances share that
    /// state.
    /// </summary>
    public class HttpHelper
    {
        public HttpHelper()
        {
        }


        /// <summary>
        /// Blocking GET: runs AsyncGetCall on a pool thread and waits, so the caller gets content
        /// and the success flag in one call. It returns true with the decoded payload in content,
        /// or false with a code such as Constants.server_Timeout or Constants.network_error.
        /// Because the call runs inside Task.Run, the awaits in AsyncGetCall continue on pool
        /// threads, not on the caller's synchronization context.
        /// </summary>
        public bool GetJsonFromService(string url, out string content)
        {
            content = String.Empty;
            // One call at a time: every call hands its outcome back through the one shared ServiceOutput.
            lock (ServiceOutput.ServiceInstance)
            try
            {
                DependencyServicesHelper.IsRunningOnMainThread();
                // Cleared under the lock so nothing from the previous call is read back if this
                // one ends early.
                ServiceOutput.ServiceInstance.Content = string.Empty;
                ServiceOutput.ServiceInstance.SuccessStatus = false;
                Task.Run(async () =>
                 {
                     await AsyncGetCall(url);
                 }).Wait();
                // Read after Wait returns and before the lock is released; AsyncGetCall's own
                // return value is ignored because the outcome lives in ServiceOutput.
                content = ServiceOutput.ServiceInstance.Content;
                return ServiceOutput.ServiceInstance.SuccessStatus;
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
                // Reached if the wait itself throws, since Wait wraps failures in an
                // AggregateException; the caller then sees the generic server error code.
                content = Constants.server_exceptionCode;
                return false;
            }
        }

        /// <summary>
        /// Unlike GetJsonFromService, this takes no lock and returns AsyncGetCall's flag, which is
        /// true whenever the call finishes; the real outcome is in ServiceOutput.ServiceInstance.
        /// </summary>
        public async Task<bool> CallGetAsync(string url)
        {
            return await AsyncGetCall(url);
        }

        /// <summary>
        /// The driver's trips of today (GET GetRideSchedule) as the array of rows that
        /// GetAllTripsMappedToDriver reads; "FAIL" and the error code when the call fails. The
        /// flag does not change the call.
        /// </summary>
        public async Task<string> GetSchedules(string mobileNo, bool isRefresh)
        {
            try
            {
                // Through GetJsonFromService, off the caller's thread: one call at a time on the
                // shared ServiceOutput.
                string content = string.Empty;
                // The URL is relative to the HttpClient base address and ends with the mobile
                // number and today's local date in Constants.date_Format.
                if (await Task.Run(() => GetJsonFromService("988-SP1/restservices/rest/GetRideSchedule/" + mobileNo + "/" + DateTime.Now.ToString(Constants.date_Format), out content)))
                {
                    // Re-serializing only TripCollection drops the other FullTrips fields, so the
                    // caller gets a bare JSON array; a payload that fails to parse lands in the
                    // catch below.
                    return JsonConvert.SerializeObject(JsonConvert.DeserializeObject<FullTrips>(content).TripCollection);
                }
                // On failure, content holds one of the codes set by AsyncGetCall or
                // GetJsonFromService, giving for example "FAIL " followed by
                // Constants.server_Timeout.
                return "FAIL " + content;
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
                return "FAIL " + Constants.server_exceptionCode;
            }
        }

        /// <summary>
        /// Sends one GET and records the outcome in ServiceOutput.ServiceInstance: Content gets the
        /// decoded payload or a Constants code, and SuccessStatus becomes true only after a full OK
        /// unwrap. The token and phone are read once before the request, so a token stored by
        /// UpdateToken during this call affects only later calls.
        /// </summary>
        public async Task<bool> AsyncGetCall(string url)
        {
            string content = string.Empty;
            string token = TempConfigDetails.Instance.Token;
            var phone = TempConfigDetails.Instance.MobileNumber;
            string tag = string.Empty;
            try
            {
                // As in AsyncPostCall, a call that fails in a handler below never reads as an
                // earlier call's success.
                ServiceOutput.ServiceInstance.SuccessStatus = false;
                // A new handler and client are made for each call and disposed once the response
                // has been read, so the DefaultRequestHeaders added below apply to this request
                // alone.
                using (var handler = new AndroidClientHandler())
                {
                    handler.UseDefaultCredentials = true;
                    using (var client = new HttpClient(handler))
                    {
                        // AppTimeout is in milliseconds; when it elapses, HttpClient cancels the
                        // request, which lands in the TaskCanceledException handler as
                        // Constants.server_Timeout.
                        client.Timeout = TimeSpan.FromMilliseconds(ConfigurationHelper.AppTimeout);
                        client.BaseAddress = new Uri("https://services.example");
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        client.DefaultRequestHeaders.Add("AuthToken", token);
                        client.DefaultRequestHeaders.Add("MobileNumber", phone);
                        #region Get Call
                        using (HttpResponseMessage response = await client.GetAsync(url))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                string result = await response.Content.ReadAsStringAsync();
                                // The body is a Result envelope: Status says whether the call
                                // worked and ResultValue holds the payload as a string.
                                var resultObject = JsonConvert.DeserializeObject<Result>(result);
                                if (resultObject.Status == "OK")
                                {
                                    // Here the payload goes through CheckandDecompress before any
                                    // further parsing; AsyncPostCall does it the other way round,
                                    // parsing the nested envelope first and decompressing only its
                                    // inner value.
                                    result = DependencyServicesHelper.CheckandDecompress(resultObject.ResultValue);
                                    // A decoded payload containing the text "Status" anywhere is
                                    // read as a second Result envelope; one without it is returned
                                    // as it stands in the else branch.
                                    if (result.Contains("Status"))
                                    {
                                        var value = JsonConvert.DeserializeObject<Result>(result);
                                        if (value.Status == "OK")
                                        {
                                            // GetResponseHeaderAuthToken returns an empty string
                                            // when the header is absent, and the comparison treats
                                            // that like any other new value.
                                            tag = GetResponseHeaderAuthToken(response);
                                            if (tag != token)
                                            {
                                                GetMobileDetails.UpdateToken(tag);
                                            }
                                            // Only the inner ResultValue is kept; it is not passed
                                            // through CheckandDecompress a second time.
                                            result = value.ResultValue;
                                            ServiceOutput.ServiceInstance.Content = result;
                                            ServiceOutput.ServiceInstance.SuccessStatus = true;
                                        }
                                        else
                                        {
                                            // An inner status of "ERROR" maps to
                                            // server_sessionExpiredCode; any other non-OK value
                                            // maps to server_exceptionCode.
                                            ServiceOutput.ServiceInstance.Content = (value.Status == "ERROR") ? Constants.server_sessionExpiredCode : Constants.server_exceptionCode;
                                            ServiceOutput.ServiceInstance.SuccessStatus = false;
                                        }
                                    }
                                    else
                                    {
                                        ServiceOutput.ServiceInstance.Content = result;
                                        ServiceOutput.ServiceInstance.SuccessStatus = true;
                                    }
                                }
                                else
                                {
                                    // The same mapping applies at the outer level, so callers get
                                    // the same codes whichever envelope reported the failure.
                                    ServiceOutput.ServiceInstance.Content = (resultObject.Status == "ERROR") ? Constants.server_sessionExpiredCode : Constants.server_exceptionCode;
                                    ServiceOutput.ServiceInstance.SuccessStatus = false;
                                }
                            }
                            else
                            {

                                // Non-2xx HTTP status: the body is not read and no token is taken
                                // from the headers.
                                ServiceOutput.ServiceInstance.Content = Constants.server_exceptionCode;
                                ServiceOutput.ServiceInstance.SuccessStatus = false;
                            }

                        }
                        #endregion
                    }
                }

            }

            catch (System.Threading.Tasks.TaskCanceledException taskcancelled)
            {
                // HttpClient.Timeout expiry surfaces as TaskCanceledException; it is caught ahead
                // of OperationCanceledException, its base type, as C# requires for the more
                // derived type.
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(taskcancelled);
                }
                // SuccessStatus is not set in these handlers; the reset at the start of the call
                // leaves it false.
                ServiceOutput.ServiceInstance.Content = Constants.server_Timeout;
            }
            catch (UnknownHostException hostException)
            {
                // The Java exceptions in this and the following handlers come from
                // AndroidClientHandler's Java networking stack; each of them maps to
                // Constants.network_error.
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(hostException);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;

            }
            catch (OperationCanceledException oce)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(oce);
                }
                ServiceOutput.ServiceInstance.Content = Constants.server_Timeout;
            }
            catch (EOFException eofExcep)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(eofExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }
            catch (SSLException sslExcep)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(sslExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }
            catch (IOException ioExcep)
            {
                // UnknownHostException, EOFException and SSLException all derive from
                // Java.IO.IOException, so their handlers sit before this one; IOException here is
                // Java's, not System.IO's, and catches the remaining transport failures.
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ioExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }

            catch (Exception ex)
            {
                // Anything else ends here as server_exceptionCode, for example a body that fails
                // to parse as JSON.
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
                ServiceOutput.ServiceInstance.Content = Constants.server_exceptionCode;
            }
            // True on every path that finishes, success or not; SuccessStatus carries the outcome.
            return true;

        }

        /// <summary>
        /// Sends the mobile number and instance token as a JSON body, without the AuthToken and
        /// MobileNumber headers, and blocks on .Result until the reply arrives or the fixed
        /// 10-second timeout (10000 ms) passes. It returns true only for a 2xx status, and since it
        /// does not use ServiceOutput it takes no lock.
        /// </summary>
        public bool PostInstanceTokenToServer(string mobilenumber,string instancetoken)
        {
            var RequestData = new RequestData
            {
                MobileNumber = mobilenumber,
                InstanceToken= instancetoken
            };
            try
            {
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(RequestData);
                // Against the path-less base address, the leading slash resolves to the same host
                // root as the other calls.
                string url = "/988-SP1/restservices/rest/pushinstancetoken";
                using (var handler = new AndroidClientHandler())
                {
                    handler.UseDefaultCredentials = true;
                    using (var client = new HttpClient(handler))
                    {
                        client.Timeout = TimeSpan.FromMilliseconds(10000);
                        client.BaseAddress = new Uri("https://services.example");
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        var postContent = new StringContent(json, Encoding.UTF8, "application/json");
                        // .Result wraps failures in AggregateException, which the general catch
                        // below handles; the body of the reply is not read.
                        var response = client.PostAsync(url, postContent).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            return true;
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
            }
            // Non-2xx replies and exceptions both end here.
            return false;
        }

        /// <summary>
        /// Awaitable POST without PostJsonFromService's lock; the outcome is read from
        /// ServiceOutput.ServiceInstance after the await.
        /// </summary>
        public async Task<bool> CallPostAsync(string url, PostDetails postObj, string flag)
        {
            return await AsyncPostCall(url, postObj, flag);
        }
        /// <summary>
        /// Blocking POST, built like GetJsonFromService: it locks the shared ServiceOutput, resets
        /// it, runs AsyncPostCall on a pool thread and waits, then reads Content and SuccessStatus.
        /// flag passes through unchanged and picks the token and config handling in AsyncPostCall.
        /// </summary>
        public bool PostJsonFromService(string url, PostDetails postObj, string flag, out string content)
        {
            content = String.Empty;
            lock (ServiceOutput.ServiceInstance)
            try
            {
                ServiceOutput.ServiceInstance.Content = string.Empty;
                ServiceOutput.ServiceInstance.SuccessStatus = false;
                Task.Run(async () =>
                    {
                        await AsyncPostCall(url, postObj, flag);
                    }).Wait();
                // The codes are the same as for GET; AuthenticateService copies this content into
                // MobileDetails.Error when the result is false.
                content = ServiceOutput.ServiceInstance.Content;
                return ServiceOutput.ServiceInstance.SuccessStatus;
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
                content = Constants.server_exceptionCode;
                return false;
            }
        }

        /// <summary>
        /// Serializes postObj as the JSON body, sends the stored AuthToken and MobileNumber
        /// headers, and unwraps the reply like AsyncGetCall, except that the nested-envelope check
        /// comes before CheckandDecompress. flag decides the side effects of a nested OK reply.
        /// "OTP_MATCHED" writes a temp file with the response token, "AUTHENTICATE" refreshes the
        /// stored config, an empty or null flag only stores a changed token, and any other flag
        /// changes nothing.
        /// </summary>
        public async Task<bool> AsyncPostCall(string url, PostDetails postObj, string flag)
        {
            string resultofPost = string.Empty;
            string tag = String.Empty;
            string token = TempConfigDetails.Instance.Token;
            // For "OTP_MATCHED", AuthenticateService sets TempConfigDetails.Instance.MobileNumber
            // just before posting, so this is the number being verified and the one written to the
            // temp file.
            var phone = TempConfigDetails.Instance.MobileNumber;
            try
            {
                // Reset here as well as in PostJsonFromService, so calls through CallPostAsync
                // also start clean.
                ServiceOutput.ServiceInstance.Content = string.Empty;
                ServiceOutput.ServiceInstance.SuccessStatus = false;

                string postData = Newtonsoft.Json.JsonConvert.SerializeObject(postObj);

              
                using (var handler = new AndroidClientHandler())
                {
                    handler.UseDefaultCredentials = true;
                    using (var client = new HttpClient(handler))
                    {
                        client.Timeout = TimeSpan.FromMilliseconds(ConfigurationHelper.AppTimeout);
                        client.BaseAddress = new Uri("https://services.example");
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        var postContent = new StringContent(postData, Encoding.UTF8, "application/json");
                        client.DefaultRequestHeaders.Add("AuthToken", token);
                        client.DefaultRequestHeaders.Add("MobileNumber", phone);
                        #region Post Call

                        using (HttpResponseMessage response = await client.PostAsync(url, postContent))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                string result = await response.Content.ReadAsStringAsync();

                                Result resultObject = JsonConvert.DeserializeObject<Result>(result);
                                if (resultObject.Status == "OK")
                                {

                                    // The nested-envelope test runs on the raw outer ResultValue,
                                    // before any decompression; a value containing "Status"
                                    // anywhere is parsed as a second Result.
                                    if (resultObject.ResultValue.Contains("Status"))
                                    {
                                        Result value = JsonConvert.DeserializeObject<Result>(resultObject.ResultValue);
                                        if (value.Status == "OK")
                                        {
                                            // Only the inner payload is decompressed; result is
                                            // what Content gets below and what the flag handlers
                                            // parse.
                                            result = DependencyServicesHelper.CheckandDecompress(value.ResultValue);
                                            tag = GetResponseHeaderAuthToken(response);
                                            // Example: flag null, header token "B", stored token
                                            // "A" leads to UpdateToken("B"); flag "OTP_MATCHED"
                                            // always stores the header token, even when it equals
                                            // the stored one.
                                            if (flag == "OTP_MATCHED" || (string.IsNullOrEmpty(flag) && tag != token))
                                            {
                                                if (flag == "OTP_MATCHED")
                                                {
                                                    // The payload is a ValidationObject whose
                                                    // ConfigDetails field is itself a JSON string, hence
                                                    // the second deserialization.
                                                    ValidationObject Details = JsonConvert.DeserializeObject<ValidationObject>(result);
                                                    Collection<ConfigDetails> configValidate = JsonConvert.DeserializeObject<Collection<ConfigDetails>>(Details.ConfigDetails);
                                                    // SetTempFile gets the response token, the phone
                                                    // read at the start and the parsed config;
                                                    // SetConfigValInStaticVars is called only after the
                                                    // file is written.
                                                    GetMobileDetails.SetTempFile(tag, phone, configValidate);
                                                    CommonUtility.SetConfigValInStaticVars();
                                                }
                                                else
                                                {
                                                    GetMobileDetails.UpdateToken(tag);
                                                }
                                            }
                                            else if (flag == "AUTHENTICATE")
                                            {
                                                // Reached only when flag is "AUTHENTICATE". The
                                                // token and number already in the temp file are kept
                                                // and only the config is replaced; nothing is
                                                // written when either field is empty, the file is
                                                // missing or ConfigDetails parses to null.
                                                ValidationObject Details = JsonConvert.DeserializeObject<ValidationObject>(result);
                                                Collection<ConfigDetails> configValidate = JsonConvert.DeserializeObject<Collection<ConfigDetails>>(Details.ConfigDetails);
                                                if (configValidate != null)
                                                {
                                                    if (CommonUtility.IsTempFileExist())
                                                    {
                                                        var tok = GetMobileDetails.ReadTempField("Token");
                                                        var mob = GetMobileDetails.ReadTempField("MobileNo");
                                                        if (!string.IsNullOrEmpty(tok) && !string.IsNullOrEmpty(mob))
                                                        {
                                                            GetMobileDetails.SetTempFile(tok, mob, configValidate);
                                                            CommonUtility.SetConfigValInStaticVars();
                                                        }
                                                    }
                                                }
                                            }
                                            // The success flags are set only after the flag
                                            // handling, so an exception there leaves SuccessStatus
                                            // false and Content set to a failure code by a catch.
                                            ServiceOutput.ServiceInstance.Content = result;
                                            ServiceOutput.ServiceInstance.SuccessStatus = true;

                                        }
                                        else
                                        {
                                            ServiceOutput.ServiceInstance.Content = (value.Status == "ERROR") ? Constants.server_sessionExpiredCode : Constants.server_exceptionCode;
                                            ServiceOutput.ServiceInstance.SuccessStatus = false;
                                        }
                                    }
                                    else
                                    {
                                        // No nested envelope: the outer ResultValue is
                                        // decompressed and returned, and no token or config is
                                        // touched.
                                        result = DependencyServicesHelper.CheckandDecompress(resultObject.ResultValue);
                                        ServiceOutput.ServiceInstance.Content = result;
                                        ServiceOutput.ServiceInstance.SuccessStatus = true;
                                    }
                                }
                                else
                                {
                                    ServiceOutput.ServiceInstance.SuccessStatus = false;
                                    ServiceOutput.ServiceInstance.Content = (resultObject.Status == "ERROR") ? Constants.server_sessionExpiredCode : Constants.server_exceptionCode;
                                }
                            }
                            else
                            {

                                ServiceOutput.ServiceInstance.Content = Constants.server_exceptionCode;
                                ServiceOutput.ServiceInstance.SuccessStatus = false;


                            }
                        }
                        #endregion
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException taskcancelled)
            {
                // The cancellation and timeout handlers mirror AsyncGetCall's, in the same
                // derived-before-base order.
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(taskcancelled);
                }
                ServiceOutput.ServiceInstance.Content = Constants.server_Timeout;

            }
            catch (OperationCanceledException oce)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(oce);
                }
                ServiceOutput.ServiceInstance.Content = Constants.server_Timeout;

            }
            catch (UnknownHostException hostException)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(hostException);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;

            }
            catch (EOFException eofExcep)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(eofExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }
            catch (SSLException sslExcep)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(sslExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }
            catch (IOException ioExcep)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ioExcep);
                }
                ServiceOutput.ServiceInstance.Content = Constants.network_error;
            }
            catch (Exception ex)
            {
                // Unlike the handlers above, this one logs without checking IsHttpLogExcepEnabled.
                ExceptionLogService(ex);
                ServiceOutput.ServiceInstance.Content = Constants.server_exceptionCode;
            }
            // As in AsyncGetCall, true on every path that finishes; callers read SuccessStatus.
            return true;
        }

        /// <summary>
        /// Posts the exception to the server's ExceptionLogMobile endpoint and blocks on .Result
        /// until it is sent or the app timeout passes. Every failure inside is swallowed, so it can
        /// be called from catch blocks without throwing again, and the reply is ignored.
        /// </summary>
        public void ExceptionLogService(Exception ex)
        {
            try
            {
                var url = "988-SP1/restservices/rest/ExceptionLogMobile";
                // Each field is URL-encoded before going into the JSON body. Only InnerException
                // carries the phone number, as "<number> - <inner>", or with the no-number prefix
                // when none is stored; with no inner exception it is empty.
                var exceptionObject = new ExceptionObject
                {
                    Source = WebUtility.UrlEncode(ex.Source),
                    Message = WebUtility.UrlEncode(ex.Message),
                    InnerException = (ex.InnerException == null) ? "" : WebUtility.UrlEncode(((!string.IsNullOrEmpty(TempConfigDetails.Instance.MobileNumber)) ? TempConfigDetails.Instance.MobileNumber + " - " + ex.InnerException.ToString() : "No Mobile Number in Temp File  - " + ex.InnerException.ToString())),
                    StackTrace = WebUtility.UrlEncode(ex.StackTrace)
                };

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(exceptionObject);
                // No AuthToken or MobileNumber headers are sent with the log.
                using (var handler = new AndroidClientHandler())
                {
                    handler.UseDefaultCredentials = true;

                    using (var client = new HttpClient(handler))
                    {
                        // The app's timeout, as for its other calls: the blocking .Result waits no
                        // longer than the call whose failure it reports.
                        client.Timeout = TimeSpan.FromMilliseconds(ConfigurationHelper.AppTimeout);
                        client.BaseAddress = new Uri("https://services.example");
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        var postContent = new StringContent(json, Encoding.UTF8, "application/json");
                        var response = client.PostAsync(url, postContent).Result;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Getting Authorization token from Response Header
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public string GetResponseHeaderAuthToken(HttpResponseMessage response)
        {
            IEnumerable<string> values;
            // Only the first value is used when the header repeats; an absent header gives an
            // empty string, which callers compare against the stored token.
            if (response.Headers.TryGetValues("AuthToken", out values))
            {
                return values.First();
            }
            return string.Empty;
        }

        /// <summary>
        /// Posts the phone details to ValidateLogDriverMobileNumber with details.ValidateFlag as
        /// the flag, so AsyncPostCall also stores the token or config. On success it returns the
        /// first MobileDetails from the reply; otherwise it returns a MobileDetails whose Error
        /// holds the failure code.
        /// </summary>
        public MobileDetails AuthenticateService(PhoneDetails details )
        {
            // A fresh HttpHelper has no state of its own, so this behaves like calling the method
            // on this instance; the lock on the shared ServiceOutput still applies.
            HttpHelper objHelper = new HttpHelper();
            MobileDetails userDetails = new MobileDetails();
            string result = string.Empty;
            if (details.ValidateFlag == "OTP_MATCHED")
            {
                // Must happen before the post: AsyncPostCall reads this number for the
                // MobileNumber header and the temp file.
                TempConfigDetails.Instance.MobileNumber = details.MobileNumber;
            }
            string serverResut = string.Empty;
            var postDetails = CommonUtility.SetAuthenticatePostObject(details);

            if (objHelper.PostJsonFromService("988-SP1/restservices/rest/ValidateLogDriverMobileNumber", postDetails, details.ValidateFlag, out serverResut))
            {
                try
                {
                    userDetails.Error = String.Empty;
                    // The payload is a ValidationObject whose ValidateDetails string holds a JSON
                    // array of MobileDetails, and only the first element is kept. An empty array
                    // gives null, so the next line throws and the catch reports
                    // server_Connection_Failure.
                    userDetails = JsonConvert.DeserializeObject<Collection<MobileDetails>>(JsonConvert.DeserializeObject<ValidationObject>(serverResut).ValidateDetails).FirstOrDefault();
                    // Copies the server's current time from the reply into ConfigurationHelper.
                    ConfigurationHelper.Sql_Curr_Datetime = userDetails.SqlCurrentDatetime;
                }
                catch (Exception e)
                {
                    // A fresh object, as deserialization may have replaced userDetails with null.
                    userDetails = new MobileDetails { Error = Constants.server_Connection_Failure };
                    if (ConfigurationHelper.IsHttpLogExcepEnabled)
                    {
                        ExceptionLogService(e);
                    }
                }
            }
            else
            {
                // Here serverResut is one of the failure codes, for example
                // Constants.network_error when the host could not be reached.
                userDetails.Error = serverResut;
            }
            return userDetails;
        }
        void setConfigFile()
        {
        }


        /// <summary>
        ///  Get Trips data from the Web api call.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>


        public ViewData GetTripDataFromService(string json)
        {
            try
            {
                // Empty input gives a ViewData of empty collections with TotalTolls left at its
                // default; only an exception returns null.
                if (!string.IsNullOrEmpty(json))
                {
                    // The ResultObject fields AssociateDetails, TripSummary and DirectionInfo are
                    // JSON strings, each parsed on its own; "[]" or "{}" skips the parse and keeps
                    // the empty default.
                    ResultObject rootObject = JsonConvert.DeserializeObject<ResultObject>(json);
                    var associate = new Collection<Associate>();
                    var summay = new Collection<Summary>();
                    var dirInfo = new DAOutputInfo();
                    if (rootObject.AssociateDetails != "[]")
                    {
                        associate = JsonConvert.DeserializeObject<Collection<Associate>>(rootObject.AssociateDetails);
                    }

                    if (rootObject.TripSummary != "[]")
                    {
                        summay = JsonConvert.DeserializeObject<Collection<Summary>>(rootObject.TripSummary);
                    }
                    if (rootObject.DirectionInfo != "{}")
                    {
                        dirInfo = JsonConvert.DeserializeObject<DAOutputInfo>(rootObject.DirectionInfo);
                    }

                    // Summary takes the first element, so a TripSummary of "[]" makes First()
                    // throw and the method returns null through the catch.
                    return new ViewData
                    {
                        Associates = associate,
                        Summary = summay.First(),
                        Eta = dirInfo.EtaInfo,
                        Waypoints = dirInfo.WaypointInfo,
                        TotalTolls = dirInfo.TotalTolls
                    };
                }
                return new ViewData
                {
                    Associates = new Collection<Associate>(),
                    Summary = new Summary(),
                    Eta = new Collection<ETA>(),
                    Waypoints = new Collection<Location>()
                };
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return null;

        }

        /// <summary>
        /// Get Driver Actions from HTTP Call
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public CollectionDriver GetDriverActionsFromService(string json)
        {
            try
            {
                // Empty input and parse failures both give a CollectionDriver with an empty list,
                // never null.
                if (!string.IsNullOrEmpty(json))
                {
                    var reasons = JsonConvert.DeserializeObject<Collection<DriverAction>>(json);
                    return new CollectionDriver
                    {
                        RideRejectReasons = reasons
                    };
                }
                return new CollectionDriver
                {
                    RideRejectReasons = new Collection<DriverAction>()
                };
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new CollectionDriver
            {
                RideRejectReasons = new Collection<DriverAction>()
            };
        }
        /// <summary>
        /// Get GeoFenceZoneList from HTTP Call
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public Collection<GeoFenceZoneList> GetGeofenceListFromService(string json)
        {
            try
            {
                // Same pattern as the list parsers below: empty input or a parse error gives an
                // empty collection, and the error is logged only when IsHttpLogExcepEnabled is
                // set.
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<GeoFenceZoneList>>(json);
                }
                return new Collection<GeoFenceZoneList>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<GeoFenceZoneList>();
        }

        /// <summary>
        /// Parses a JSON array of ServerPortList rows; empty or unparsable input gives an empty
        /// collection.
        /// </summary>
        public Collection<ServerPortList> GetServerPortsListFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<ServerPortList>>(json);
                }
                return new Collection<ServerPortList>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<ServerPortList>();
        }

        /// <summary>
        /// Logging a parse error posts to the server and blocks until it finishes, so a bad payload
        /// here also costs one network round trip.
        /// </summary>
        public Collection<GPSFacilitiesForBatch> GetGPSFacilitiesListFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<GPSFacilitiesForBatch>>(json);
                }
                return new Collection<GPSFacilitiesForBatch>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<GPSFacilitiesForBatch>();
        }

        public Collection<StartEndRangeFacilitiesList> GetStartEndFacilitiesListFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<StartEndRangeFacilitiesList>>(json);
                }
                return new Collection<StartEndRangeFacilitiesList>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<StartEndRangeFacilitiesList>();
        }

        public Collection<DeviationRadiusFacilities> GetDeviationRadiusListFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<DeviationRadiusFacilities>>(json);
                }
                return new Collection<DeviationRadiusFacilities>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<DeviationRadiusFacilities>();
        }

        public Collection<SpeedList> GetServerSpeedListFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    return JsonConvert.DeserializeObject<Collection<SpeedList>>(json);
                }
                return new Collection<SpeedList>();
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new Collection<SpeedList>();
        }

        /// <summary>
        /// Wraps the parsed ProfileDetails rows in a ProfileCollection; empty or failed input gives
        /// an empty list, never null.
        /// </summary>
        public ProfileCollection GetProfileDetailsFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    var profileDetails = JsonConvert.DeserializeObject<Collection<ProfileDetails>>(json);
                    return new ProfileCollection
                    {
                        DriverProfileDetails = profileDetails
                    };
                }
                return new ProfileCollection
                {
                    DriverProfileDetails = new Collection<ProfileDetails>()
                };
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new ProfileCollection
            {
                DriverProfileDetails = new Collection<ProfileDetails>()
            };
        }

        /// <summary>
        /// Wraps the parsed NoShowAction rows in a CollectionNoShow; empty or failed input gives an
        /// empty list, never null.
        /// </summary>
        public CollectionNoShow GetNoShowActionsFromService(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                {
                    var reasons = JsonConvert.DeserializeObject<Collection<NoShowAction>>(json);
                    return new CollectionNoShow
                    {
                        NoShowReasons = reasons
                    };
                }
                return new CollectionNoShow
                {
                    NoShowReasons = new Collection<NoShowAction>()
                };
            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }

            return new CollectionNoShow
            {
                NoShowReasons = new Collection<NoShowAction>()
            };
        }

        /// <summary>
        /// Has no try/catch, unlike the other parsers: malformed JSON throws to the caller, and the
        /// result is whatever ResultObject.ToString returns.
        /// </summary>
        public string InitiatePanic(string json)
        {
            var rootObject = JsonConvert.DeserializeObject<ResultObject>(json);
            return rootObject.ToString();
        }

        // Get All Trips Per Driver
        public FullTrips GetAllTripsMappedToDriver(string json)
        {
            try
            {
                // Empty input and "[]" both give a placeholder FullTrips with "NA" text and no
                // trips.
                if ((!string.IsNullOrEmpty(json)) && json != "[]")
                {
                    var tripJson = JsonConvert.DeserializeObject<Collection<TripDetailsViewModel>>(json);

                    // Counts rows whose ScheduleType is exactly "Scheduled" (case-sensitive), and
                    // duplicate TripNumbers each count. Example: rows Scheduled, another type,
                    // Scheduled give TotalRides "2 Rides", while TripCollection keeps all three.
                    var totalRides = (from rides in tripJson where rides.ScheduleType == "Scheduled" select rides.TripNumber).Count();

                    return new FullTrips
                    {
                        DriverID = string.Empty,
                        TotalRides = totalRides + " Rides",
                        TripDate = DateTime.Now,
                        TripCollection = tripJson
                    };
                }
                return new FullTrips
                {
                    DriverID = "NA",
                    TotalRides = "NA",
                    TripDate = DateTime.Now,
                    TripCollection = new Collection<TripDetailsViewModel>()
                };

            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }
            }
           // Parse failures give the same placeholder as empty input.
           return new FullTrips
            {
                DriverID = "NA",
                TotalRides = "NA",
                TripDate = DateTime.Now,
                TripCollection = new Collection<TripDetailsViewModel>()
            };
        }

        // Get Result Value
        public string GetResult(string json)
        {
            try
            {
                // Returns the ResultValue of a Result envelope as is, without CheckandDecompress;
                // empty input or a parse error gives an empty string.
                if (!string.IsNullOrEmpty(json))
                {
                     return JsonConvert.DeserializeObject<Result>(json).ResultValue;
                }
                return "";

            }
            catch (Exception ex)
            {
                if (ConfigurationHelper.IsHttpLogExcepEnabled)
                {
                    ExceptionLogService(ex);
                }

            }
            return "";
        }
    }
}
