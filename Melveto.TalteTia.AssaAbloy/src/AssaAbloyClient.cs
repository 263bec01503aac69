/*
 * Wraps a signed REST API for doors, nodes, alarms and event callbacks. Connect replaces any
 * existing session with a new one from CreateSession, and the access key it returns then signs
 * every later request that SendRequest sends while a key is held, through GetBearerToken and
 * SignWithKey. A new session starts two background loops. One pings the server every 5 or 10
 * seconds and polls gateway and lock alarms to raise DoorConnectionStateChanged. The other
 * long-polls a registered callback and raises EventReceived for the subscribed event codes. The
 * session ID, access key and callback ID are shared fields: ConnectionBroken clears all three and
 * cancels both loops, and errors are logged rather than thrown, so failures show up as null or
 * empty results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using BIG.Shared.Classes;
using System.Net;
using System.Web;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Globalization;
using Melveto.TalteTia.AssaAbloy.JSON;

namespace Melveto.TalteTia.AssaAbloy
{

    /// <summary>
    /// An instance is usable only after Connect. Until then _server is null, so SendRequest builds
    /// a relative URI, SendAsync throws, and the request returns null.
    /// </summary>
    public class AssaAbloyClient
    {
        #region Constants
        /// <summary>
        /// Paths are relative: SendRequest prefixes them with _server and "/". The helpers only
        /// append "/" and the ID, so GetDoorsURI("12") yields "api/v1/doors/12". Escaping is left
        /// to the UrlPathEncode call in SendRequest.
        /// </summary>
        public static class ApiCall
        {
            public const string ALARM_TYPES = "api/v1/alarmTypes";
            public const string BLOCKING_GROUPS = "api/v1/blockingGroups";
            public const string ALARMS = "api/v1/alarms";
            public const string CARDS = "api/v1/cards";
            public const string DOORS = "api/v1/doors";
            public const string NODES = "api/v1/nodes";
            public const string SESSIONS = "api/v1/sessions";
            public const string COUNTERS = "api/v1/counters";
            public const string CALLBACK = "api/v1/callback";

            public static string GetAlarmTypeURI(string IDAlarmType) { return ALARM_TYPES + "/" + IDAlarmType; }
            public static string GetAlarmsURI(string IDAlarm) { return ALARMS + "/" + IDAlarm; }
            public static string GetBlockingGroupURI(string IDBlockingGroup) { return BLOCKING_GROUPS + "/" + IDBlockingGroup; }
            public static string GetCallbackURI(string IDCallback) { return CALLBACK + "/" + IDCallback; }
            public static string GetSessionURI(string IDSession) { return SESSIONS + "/" + IDSession; }
            public static string GetCardsURI(string IDCard) { return CARDS + "/" + IDCard; }
            public static string GetDoorsURI(string IDDoor) { return DOORS + "/" + IDDoor; }
        }

        /// <summary>
        /// HandleErrors compares the Code of an error body against these values, and only for 401
        /// responses. InternalServerError is the only one acted on; every other listed code is just
        /// logged as unhandled.
        /// </summary>
        public enum ErrorCode
        {
            InternalServerError = 500,
            BadRequestBody = 40003,
            UnknownPropertyFound = 40004,
            ParseRequestError = 40005,
            MissingProperty = 40006,
            InvalidID = 40007,
            BadFormatDateTime = 40008,
            BadFormatCard = 40009,
            ClientAndServerTimeNotMatch = 40101,
            BadCredentials = 40102,
            SessionNotFound = 40103,
            InvalidRequestSignature = 40104,
            InvalidContentMD5 = 40105,
            InvalidHeader = 40106,
        }

        /// <summary>
        /// GetAlarm casts the alarm's numeric AlarmType string to this enum. UpdateNodeStatus
        /// requests only ZigbeeGatewayOffline and ZigbeeNodeStoppedPinging, and the switch in
        /// GetAlarm handles only those two.
        /// </summary>
        public enum AlarmType
        {
            // https://developer.assaabloy.com/doc/aac/openapi/csharp/ref/html/Assa.Aac.OpenApi.WebSdk.Sample.Console.AlarmTypeId.htm

            DoorOpenTooLong = 916,
            DoorOffline = 3001,
            ZigbeeGatewayOffline = 3011,
            SeveralGatewayDisconnected = 3037,
            ZigbeeNodeStoppedPinging = 3048
        }
        #endregion

        #region Variables

        /// <summary>
        /// Every use goes through ?., so a null logger simply turns logging off.
        /// </summary>
        private IWCSLogger _logger;

        // (Set at Connect and CreateSession):
        private string _sessionID;
        /// <summary>
        /// This is the HMAC key for request signing. Connected is true exactly while it is
        /// non-null, so clearing it is what marks the client as disconnected.
        /// </summary>
        private string _accessKey;
        /// <summary>
        /// GetBearerToken removes this many characters from the front of the request's absolute URI
        /// to get the signed path. The stored string must therefore match how Uri renders that
        /// prefix, and it must not end in "/", because SendRequest adds one.
        /// </summary>
        private string _server;
        /// <summary>
        /// The username and password are kept so that each CreateSession can log in again with the
        /// last settings passed to Connect.
        /// </summary>
        private string _username;
        private string _password;

        // (Set at Callback request):
        private string _callbackID;

        // Time between sentMessage time and gatewayTime
        private TimeSpan _delayFromServer = TimeSpan.Zero;

        /// <summary>
        /// This source belongs to the long-poll loop of the active callback. ChangeActiveCallback
        /// cancels it when the callback ID changes, and ConnectionBroken cancels it on disconnect.
        /// </summary>
        private CancellationTokenSource _ctTaskGetCallback;
        /// <summary>
        /// This source belongs to the ping and alarm-poll loop.
        /// StartTaskCheckConnectionToAssaAbloyWS and ConnectionBroken cancel it.
        /// </summary>
        private CancellationTokenSource _ctTaskCheckConnectionToAssaAbloyWS;

        // Events Subscription
        private List<KeyValuePair<int, string>> _listEventsSubscription = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// Only TaskGetCallback uses this value, as the HttpClient timeout of its GET. That gives
        /// the server up to 300 s to hold the poll open before the client gives up.
        /// </summary>
        private int _longPollingTimeoutSeconds = 300;
        /// <summary>
        /// Every request other than the callback long poll uses this timeout.
        /// </summary>
        private int _defaultHTTPTimeoutSeconds = 10;

        /// <summary>
        /// This holds the newest alarm UpdateTime seen so far. While it is MinValue, GetAlarms
        /// omits updatedSince and fetches every matching alarm, and GetAlarm skips completed ones.
        /// </summary>
        private DateTime _lastAlarmUpdate = DateTime.MinValue;
        #endregion

        #region Constructor
        /// <summary>
        /// No connection is made here; the caller must call Connect.
        /// </summary>
        public AssaAbloyClient(IWCSLogger Logger)
        {
            // A null logger is allowed.
            _logger = Logger;
        }
        #endregion

        #region Events
        /// <summary>
        /// TaskGetCallback raises this for each event from the current callback, passing the event
        /// code, the door ID and the parsed event time.
        /// </summary>
        public event EventReceived EventReceived;

        /// <summary>
        /// CreateSession raises this with true after it stores a session. ConnectionBroken raises
        /// it with false after clearing the session.
        /// </summary>
        public event ClientConnectionStateChanged ConnectionStateChanged;

        /// <summary>
        /// The flag passed here is the Completed value of the alarm. An open offline alarm
        /// therefore reports false, and a completed one reports true, meaning the door is reachable
        /// again.
        /// </summary>
        public event DoorConnectionStateChanged DoorConnectionStateChanged;
        #endregion

        #region Client Methods

        /// <summary>
        /// Connects (creates a session and gets the access code)
        /// and calls the callback if the events list is not empty
        /// </summary>
        /// <param name="Server"></param>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public async Task Connect(string Server, string Username, string Password)
        {
            string methodName = "Connect";

            // Exceptions are logged, not rethrown. A failed connect is visible only through
            // Connected staying false.
            try
            {
                // store the new connection settings if they changed
                if (Server != _server || Username != _username || Password != _password)
                {
                    _server = Server;
                    _username = Username;
                    _password = Password;
                }

                // The log records only the server and username.
                _logger?.LogInfo(string.Format("Connecting to Assa Abloy server at {0} using Username: {1}", Server, Username));


                // Se c'era una sessione attiva la distrugge
                await Disconnect();

                // The bool result is ignored. CreateSession logs its own failure and leaves
                // _accessKey null.
                await CreateSession();

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        /// <summary>
        /// ConnectionBroken cancels both loops and clears the session, key and callback ID, so
        /// Connected becomes false. Credentials and _listEventsSubscription are kept, so a later
        /// Connect can re-register the same events.
        /// </summary>
        private void ConnectionBroken()
        {
            try
            {
                // The loops are cancelled before the IDs are cleared. Each loop checks its token
                // at the top of its next pass.
                _ctTaskCheckConnectionToAssaAbloyWS?.Cancel();
                _ctTaskGetCallback?.Cancel();
                _sessionID = null;
                _accessKey = null;
                _callbackID = null;

                // Listeners get false only after the fields are cleared, so a handler that reads
                // Connected already sees false.
                ConnectionStateChanged?.Invoke(false);
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Disconnects and deletes the session if it's connected
        /// </summary>
        /// <returns></returns>
        public async Task Disconnect()
        {
            // The order matters. DeleteCurrentSession needs the access key to sign its DELETE, and
            // ConnectionBroken nulls that key, so the server session is deleted first. If the
            // client is not connected, nothing happens and no event is raised.
            try
            {
                if (Connected)
                {
                    await DeleteCurrentSession();
                    ConnectionBroken();
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Start Thread that checks the connection to assaabloy
        /// </summary>
        private void StartTaskCheckConnectionToAssaAbloyWS()
        {
            // After Cancel, a non-null source always reports IsCancellationRequested, so a fresh
            // source is created on every call. The previous loop keeps its own cancelled token and
            // stops.
            try
            {
                _ctTaskCheckConnectionToAssaAbloyWS?.Cancel();
                if (_ctTaskCheckConnectionToAssaAbloyWS == null || _ctTaskCheckConnectionToAssaAbloyWS.IsCancellationRequested)
                    _ctTaskCheckConnectionToAssaAbloyWS = new CancellationTokenSource();

                // The task is not awaited. It runs on its own after its first await, and its
                // exceptions are logged inside it.
                TaskCheckConnectionToAssaAbloyWS(_ctTaskCheckConnectionToAssaAbloyWS.Token);

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

        }


        /// <summary>
        /// Task that constantly check if the connection is up and running
        /// </summary>
        /// <returns></returns>
        private async Task TaskCheckConnectionToAssaAbloyWS(CancellationToken ct)
        {

            // Each pass pings the server and then either polls the alarms or disconnects. It then
            // sleeps 10 s after a good ping or 5 s after a failed one.
            string methodName = "TaskCheckConnectionToAssaAbloyWS";
            try
            {

                _logger?.LogInfo("Started Task", GetType().Name, methodName);

                while (!ct.IsCancellationRequested)
                {
                    int waitSeconds = 10; // Wait 10 seconds before re-try

                    // This call is synchronous and can block the loop for up to the 5 s request
                    // timeout.
                    if (CheckConnectionToAssaAbloyWS())
                    {
                        // Polling the alarms is how gateway and lock outages turn into
                        // DoorConnectionStateChanged events.
                        await UpdateNodeStatus();
                        waitSeconds = 10; // Wait 10 seconds before re-try
                    }
                    else
                    {
                        // When the ping fails while connected, Disconnect ends in
                        // ConnectionBroken, which cancels this loop's own token, so the loop exits
                        // at its next check. Nothing in this class reconnects afterward.
                        await Disconnect();
                        waitSeconds = 5; // Wait 5 seconds if ping to assa is not succeeded
                    }

                    // The wait runs in one-second steps, so a cancellation is noticed within about
                    // a second instead of after the full 5 or 10 s.
                    for (int i = 0; i < waitSeconds && !ct.IsCancellationRequested; i++)
                    {
                        await Task.Delay(1000);
                    }

                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            _logger?.LogInfo("Task Completed", GetType().Name, methodName);
        }

        /// <summary>
        /// will do a sync http request to see if the assa abloy service is up
        /// </summary>
        /// <returns></returns>
        private bool CheckConnectionToAssaAbloyWS()
        {
            // The server counts as up only when a plain GET to the base URL returns 200 within 5
            // s. HttpWebRequest.GetResponse throws for 4xx and 5xx statuses, so those land in the
            // catch and return false.
            string methodName = "CheckConnectionToAssaAbloyWS";
            bool isUp = false;

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(_server);
                request.Timeout = 5000;  // 5 seconds before connection fails
                var response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    isUp = true;
                }
                else
                {
                    // This branch sees only statuses that do not throw but are not 200, such as
                    // other 2xx codes.
                    _logger?.LogInfo(string.Format("Check connection to {0} returned {1}:{2}", _server, response.StatusCode, response.StatusDescription), GetType().Name, methodName);
                }

                response.Dispose();
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);

            }

            return isUp;

        }
        #endregion

        #region Connection
        /// <summary>
        /// Send a rest (async) request
        /// </summary>
        /// <param name="Method">HTTP request method</param>
        /// <param name="URL">URL to send the request</param>
        /// <param name="Body">Body of the request (will be serialized in json)</param>
        /// <param name="Sign">Sign the request (can be disabled for when the user isn't logged)</param>
        /// <returns></returns>
        private async Task<string> SendRequest(HttpMethod Method, string URL, int TimeoutSeconds, string Body = null, bool Sign = true)
        {
            // The response body comes back only for 2xx responses. Every failure returns null: a
            // thrown exception, a timeout, or an error status passed to HandleErrors. Callers test
            // for null.
            string methodName = "SendRequest " + URL;
            string responseJSON = null;

            try
            {
                // encode URL (to escape special chars)
                URL = HttpUtility.UrlPathEncode(URL);

                // create the request
                HttpRequestMessage requestMessage = new HttpRequestMessage(Method, _server + "/" + URL);

                // set up the body
                if (Body != null)
                {
                    // StringContent sets the Content-Type to "application/json; charset=utf-8".
                    // GetBearerToken signs that full header text.
                    requestMessage.Content = new StringContent(Body, Encoding.UTF8, "application/json");

                    // hash the content with md5
                    var md5 = MD5.Create();
                    // The hash covers the same UTF-8 bytes that StringContent sends.
                    // GetBearerToken then signs its Base64 form, so the body and its signature
                    // must come from the same string.
                    var content = md5.ComputeHash(Encoding.UTF8.GetBytes(Body));
                    requestMessage.Content.Headers.ContentMD5 = content;
                }

                // set up the date
                DateTime now = DateTime.Now.Add(_delayFromServer);
                // Every request carries the Date header, signed or not. GetBearerToken uses it
                // only when X-Aah-Date is absent.
                requestMessage.Headers.Date = now;
                // CreateSession passes Sign=false because no key exists yet. Any request sent
                // while no key is held goes out without X-Aah-Date or Authorization.
                if (Sign && _accessKey != null)
                {
                    DateTimeOffset dto = DateTimeOffset.UtcNow;
                    // The signed date header is built from the UTC clock without the server
                    // offset, while the Date header above adds _delayFromServer. The "zz00"
                    // pattern writes the hour offset followed by a literal "00", which for UTC is
                    // "+0000".
                    requestMessage.Headers.Add("X-Aah-Date", dto.ToString("ddd, dd MMM yyyy HH:mm:ss zz00", new CultureInfo("en-us")));

                    // set authorization header (aws)
                    string bearerToken = GetBearerToken(requestMessage);
                    // This header is set only after the content, the Content-MD5 and X-Aah-Date
                    // are in place, because the signature covers all of them. The value has the
                    // form "AWS <sessionID>:<signature>".
                    requestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("AWS", _sessionID + ":" + bearerToken);
                }


                // sending the request
                _logger?.LogVerbose("Sending request", GetType().Name, methodName);
                // A new HttpClient is made per request so that each call gets its own timeout,
                // which is 300 s for the long poll and 10 s otherwise. Exceeding it makes
                // SendAsync throw, which the catch below logs before returning null.
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) }) // Assa Abloy may take up to 3/4 seconds to answer with json. It's better to wait a little more
                using (requestMessage)
                using (HttpResponseMessage httpResponseMessage = await client.SendAsync(requestMessage))
                {

                if (httpResponseMessage == null)
                {
                    _logger?.LogError("HttpClient Timeout", GetType().Name, methodName);
                }
                else if (httpResponseMessage.IsSuccessStatusCode == true)
                {
                    responseJSON = await httpResponseMessage.Content.ReadAsStringAsync();
                    _logger?.LogVerbose("Received response from " + URL + Environment.NewLine + responseJSON, GetType().Name, methodName);
                }
                else
                {
                    _logger?.LogError("Error", GetType().Name, methodName);
                    // HandleErrors may call ConnectionBroken. responseJSON stays null in either
                    // case.
                    HandleErrors(httpResponseMessage);
                }
                }

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            return responseJSON;
        }

        /// <summary>
        /// Builds the signed string for the aws authorization
        /// </summary>
        /// <param name="Request">Request to sign</param>
        /// <returns></returns>
        private string GetBearerToken(HttpRequestMessage Request)
        {
            // The signed string is, in order: method, newline, Base64 MD5, newline, content type,
            // newline, an optional date block, then the canonical path. For a signed GET without a
            // body that gives "GET\n\n\n\nx-aah-date:<date>\n/api/v1/doors".
            string token = null;

            try
            {
                string contentToSign = "";

                // add http method (GET, POST, HEAD, PUT, DELETE)
                contentToSign += string.Format("{0}\n", Request.Method);

                // add md5 content (if exists)
                if (Request.Content?.Headers?.ContentMD5 != null)
                {
                    // The Base64 form of the 16-byte hash sent in Content-MD5 is used, so the
                    // server can rebuild the same string.
                    contentToSign += Convert.ToBase64String(Request.Content.Headers.ContentMD5);
                }
                contentToSign += "\n";

                // add type (json, plain)
                if (Request.Content?.Headers?.ContentType != null)
                {
                    // ContentType.ToString includes parameters, so "; charset=utf-8" is part of
                    // what gets signed.
                    contentToSign += string.Format("{0}", Request.Content.Headers.ContentType);
                }
                contentToSign += "\n";

                // add date
                DateTimeOffset? requestDateString = Request.Headers.Date; // Possibly it's an error but a DateTimeOffset is needed here
                // SendRequest always adds X-Aah-Date before calling here, so for its requests the
                // signed date comes from that header and the date block starts with
                // "\nx-aah-date:".
                if (Request.Headers.Contains("X-Aah-Date")) // In this case we must use the other header -_- 
                {
                    contentToSign += "\nx-aah-date:";
                    // The header text is parsed back and then formatted again with the same
                    // pattern and culture, so the signed date reads exactly as the header that was
                    // sent.
                    requestDateString = DateTimeOffset.Parse(Request.Headers.GetValues("X-Aah-Date").First());
                }
                // When no date is available, the ?. yields null and only the trailing newline is
                // added.
                contentToSign += requestDateString?.ToString("ddd, dd MMM yyyy HH:mm:ss zz00", new CultureInfo("en-us")) + "\n";

                //add relative url
                contentToSign += GetCanonicaliedResource(Request.RequestUri.AbsoluteUri.Remove(0, _server.Length) ?? "");

                // sign the request
                token = SignWithKey(contentToSign);

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return token;
        }

        /// <summary>
        /// Signs a string with the accessKey (given from the session)
        /// </summary>
        /// <param name="ContentToSign">String to be signed</param>
        /// <returns>Signed string</returns>
        private string SignWithKey(string ContentToSign)
        {
            // The key is the UTF-8 bytes of _accessKey and the message is the UTF-8 bytes of the
            // signed string. The 20-byte HMAC-SHA1 result is returned as 28 Base64 characters.
            // With a null key, GetBytes throws, the catch logs it, and the method returns null.
            string signature = null;

            try
            {
                // encode access key with HMAC-SHA1
                HMACSHA1 sha1 = new HMACSHA1(Encoding.UTF8.GetBytes(_accessKey));
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(ContentToSign));
                signature = Convert.ToBase64String(sha1.ComputeHash(stream)) ?? "";
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return signature;
        }

        /// <summary>
        /// Sorts resource URL keys
        /// </summary>
        /// <param name="URL">Original URL</param>
        /// <returns>Sorted URL</returns>
        private string GetCanonicaliedResource(string URL)
        {
            // Query parameters are sorted so the signature does not depend on the order they were
            // added in. For example, "/api/v1/alarms?updatedSince=X&alarmType=Y&timeout=5" becomes
            // "/api/v1/alarms?alarmType=Y&timeout=5&updatedSince=X". A URL without "?" is returned
            // unchanged.
            string sortedURL = "";

            try
            {
                if (URL.Contains("?"))
                {
                    string leftPart = URL.Split('?')[0];
                    // Only the text between the first and second "?" is used as the query.
                    // Array.Sort on strings uses the default culture-aware comparer.
                    string[] rightPart = URL.Split('?')[1].Split('&');
                    Array.Sort(rightPart);
                    sortedURL = leftPart + "?" + string.Join("&", rightPart);
                }
                else
                {
                    sortedURL = URL;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return sortedURL;
        }

        /// <summary>
        /// Handle basic http errors and aws errors
        /// </summary>
        /// <param name="ResponseMessage">Error message received</param>
        private void HandleErrors(HttpResponseMessage ResponseMessage)
        {
            // The body is read synchronously. Only a 401 carrying the InternalServerError code
            // tears the session down; other 401 codes and all other statuses are just logged.
            string errorResponseString = "";

            try
            {
                errorResponseString = ResponseMessage.Content.ReadAsStringAsync().Result;
                // A body that is not valid JSON is caught by the JsonReaderException handler,
                // which logs the raw text.
                Error error = JsonConvert.DeserializeObject<Error>(errorResponseString);

                if (ResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    if (Enum.IsDefined(typeof(ErrorCode), error.Code))
                    {
                        if ((ErrorCode)error.Code == ErrorCode.InternalServerError)
                        {
                            _logger?.LogError(string.Format("Connection with server lost, error code: {0}", (ErrorCode)error.Code), GetType().Name, MethodBase.GetCurrentMethod().Name);

                            // Only the local state is cleared here; no DELETE reaches the server
                            // for the session.
                            ConnectionBroken(); // Connection with Assa server can be broken because of VPN, no login is performed but event subscriptions are preserved

                        }

                        else
                            _logger?.LogWarning(string.Format("Unhandled error code: {0}", (ErrorCode)error.Code), GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _logger?.LogWarning(string.Format("Unlisted error code: {0}", error.Code), GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                }
                else
                {
                    _logger?.LogWarning(string.Format("Error in response message: {0}", ResponseMessage.StatusCode), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (JsonReaderException ex)
            {
                _logger?.LogError(string.Format("Error converting {0}: ", errorResponseString) + ex.Message, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Parse time from string to DateTime object. Server time is always in UTC, for client use its UTC+1
        /// </summary>
        /// <param name="DateTimeString">Date to be parsed</param>
        /// <returns>DateTime object</returns>
        private DateTime StringToDate(string DateTimeString)
        {

            //"yyyyMMdd'T'HHmmss'Z'" for alarms
            //"yyyyMMdd'T'HHmm'Z'" for doors & cards

            DateTime dateTimeObject;

            // First attempt for alarms times
            if (!DateTime.TryParseExact(DateTimeString, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateTimeObject))
            {
                // Second attempt for doors & cards times
                dateTimeObject = DateTime.ParseExact(DateTimeString, "yyyyMMdd'T'HHmm'Z'", CultureInfo.CurrentCulture);
            }

            // Strings with seconds match the first pattern. Minute-only strings fall back to
            // ParseExact, which throws a FormatException for any other shape, and that exception
            // reaches the caller's catch. The trailing Z is matched as a literal, so the clock
            // fields are kept as written.
            return dateTimeObject;
        }

        /// <summary>
        /// Convert DateTime object to string, server time is UTC
        /// </summary>
        /// <param name="Date">Date to be converted</param>
        /// <returns>Parsed date</returns>
        private string DateToString(DateTime Date)
        {
            // The clock fields are written with a literal Z and no time-zone conversion. Because
            // _lastAlarmUpdate comes from StringToDate on server text, the round trip gives back
            // the server's own value, with seconds shown as 00 when the source had none.
            return Date.ToString("yyyyMMdd'T'HHmmss'Z'");
        }



        /// <summary>
        /// Creates a session with the server
        /// </summary>
        /// <returns>If the session was created</returns>
        private async Task<bool> CreateSession()
        {
            // This request is the one sent unsigned, since no key exists yet.
            // NullValueHandling.Ignore drops a null Username or Password from the body instead of
            // sending null.
            string methodName = "CreateSession";
            bool sessionCreated = false;
            try
            {
                var sess = new JSON.Session.Request()
                {
                    Username = _username,
                    Password = _password
                };
                string body = JsonConvert.SerializeObject(sess, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });


                string responseJSON = await SendRequest(HttpMethod.Post, ApiCall.SESSIONS, _defaultHTTPTimeoutSeconds, body, false);
                if (responseJSON != null)
                {

                    JSON.Session.Response response = JsonConvert.DeserializeObject<JSON.Session.Response>(responseJSON);

                    // set session and aws id and key
                    _sessionID = response.Id;
                    // Setting the key makes Connected true. That is required before UpdateCallback
                    // below, which registers a callback only when connected.
                    _accessKey = response.AccessKey;
                    sessionCreated = true;

                    // Listeners are told about the connection before either background loop
                    // starts.
                    ConnectionStateChanged?.Invoke(true);

                    _logger?.LogInfo("Session created! (ID = " + _sessionID + ")", GetType().Name, methodName);

                    // The ping loop starts first. Any earlier instance of it is cancelled inside
                    // the start method.
                    StartTaskCheckConnectionToAssaAbloyWS();
                    // This re-registers the stored subscriptions for the new session. It runs
                    // without being awaited, so CreateSession can return before the callback
                    // exists.
                    UpdateCallback();
                }
                else
                {
                    _logger?.LogError("Failed to create session", GetType().Name, methodName);
                }

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            return sessionCreated;
        }

        /// <summary>
        /// Delete the current session from the server
        /// </summary>
        private async Task DeleteCurrentSession()
        {
            // This must run while _accessKey is still set, because the DELETE has to be signed.
            // Disconnect calls it before ConnectionBroken for that reason.
            string methodName = "DeleteCurrentSession";

            try
            {
                string responseJSON = await SendRequest(HttpMethod.Delete, ApiCall.GetSessionURI(_sessionID), _defaultHTTPTimeoutSeconds);

                // A successful empty body is "" rather than null, so it still logs as deleted.
                if (responseJSON != null)
                {
                    _logger?.LogInfo("Session " + _sessionID + " deleted", GetType().Name, methodName);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }
        #endregion

        #region Event Callback

        /// <summary>
        /// Each pair's key is the event code sent to the server; the value appears only in logs.
        /// The list is applied at once when connected, and otherwise when the next CreateSession
        /// calls UpdateCallback.
        /// </summary>
        public void SetEventSubscription(List<KeyValuePair<int, string>> EventsList)
        {
            try
            {
                _logger?.LogAlways("Changed event subscription list.", GetType().Name, MethodBase.GetCurrentMethod().Name);
                _listEventsSubscription = EventsList;

                UpdateCallback();
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// SetupCallback is started without being awaited. UpdateCallback returns at its first
        /// await, and later exceptions are logged inside SetupCallback.
        /// </summary>
        private void UpdateCallback()
        {
            try
            {
                if (Connected)
                    SetupCallback();
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Registers a callback for the list of events to be subscribed
        /// </summary>
        /// <returns></returns>
        private async Task SetupCallback()
        {
            string methodName = "SetupCallback";

            try
            {
                // With an empty list no request is made and ChangeActiveCallback is not called, so
                // any callback already being polled keeps running.
                if (_listEventsSubscription.Count > 0)
                {

                    // For the pairs (1,"A") and (2,"B"), this builds a log line per event
                    // separated by commas, each one tab-indented as "1 - A".
                    string Log = string.Join("," + Environment.NewLine, _listEventsSubscription.Select(x => string.Format("\t{0} - {1}", x.Key, x.Value)));

                    _logger?.LogAlways("Setting callback for events(" + Environment.NewLine + Log + Environment.NewLine + ")", GetType().Name, methodName);

                    // Only the keys go into the body, in list order and with duplicates kept. Null
                    // members of the request objects are left out of the JSON.
                    string body = JsonConvert.SerializeObject(new JSON.Callback.Request()
                    {
                        Resources = new JSON.Callback.Resources
                        {
                            Events = new JSON.Callback.Events
                            {
                                EventCode = _listEventsSubscription.Select(x => x.Key).ToList()
                            }
                        }
                    }, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    string responseJSON = await SendRequest(HttpMethod.Post, ApiCall.CALLBACK, _defaultHTTPTimeoutSeconds, body);

                    if (responseJSON != null)
                    {
                        JSON.Callback.Response response = JsonConvert.DeserializeObject<JSON.Callback.Response>(responseJSON);
                        // If the server returns the same ID as the active callback, its poll loop
                        // is left running. A new ID swaps loops.
                        ChangeActiveCallback(response.Id);
                    }
                }
                else
                {
                    _logger?.LogWarning("Event subscription list is empty, no callback will start.", GetType().Name, methodName);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        /// <summary>
        /// The old loop is only signalled here. Its GET already in flight is not cancelled, so it
        /// can take up to 300 s to notice, and then it sends a DELETE for its own ID. The check in
        /// TaskGetCallback drops any events it receives in the meantime.
        /// </summary>
        private void ChangeActiveCallback(string CallbackID)
        {
            try
            {
                if (CallbackID != _callbackID)
                {
                    string oldCallbackID = _callbackID;

                    _ctTaskGetCallback?.Cancel();
                    _logger?.LogWarning("Callback " + _callbackID + " Canceled!", GetType().Name, MethodBase.GetCurrentMethod().Name);


                    _callbackID = CallbackID;

                    // A null ID stops polling without starting a new loop.
                    if (_callbackID != null)
                    {
                        _logger?.LogInfo("Callback changed from " + oldCallbackID + " to " + _callbackID, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        StartTaskGetCallback();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Start Callback Thread
        /// </summary>
        private void StartTaskGetCallback()
        {
            try
            {
                // ChangeActiveCallback cancels the previous source first, so this normally creates
                // a new one, and the old loop keeps its own cancelled token.
                if (_ctTaskGetCallback == null || _ctTaskGetCallback.IsCancellationRequested)
                    _ctTaskGetCallback = new CancellationTokenSource();

                // The ID is passed by value, so each loop keeps polling the callback it was
                // started for, even after _callbackID changes. The task runs without being
                // awaited.
                TaskGetCallback(_ctTaskGetCallback.Token, _callbackID);
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Task that constantly gets the callback results
        /// </summary>
        /// <returns></returns>
        private async Task TaskGetCallback(CancellationToken ct, string CallbackID)
        {
            // Each GET can be held open by the server for up to the 300 s long-poll timeout. After
            // cancellation, the loop deletes its callback on the server.
            string methodName = "TaskGetCallback " + CallbackID;

            try
            {

                _logger?.LogInfo("Started Task", GetType().Name, methodName);

                while (!ct.IsCancellationRequested)
                {

                    _logger?.LogInfo("Send Request", GetType().Name, methodName);
                    string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.GetCallbackURI(CallbackID), _longPollingTimeoutSeconds);

                    if (responseJSON != null)
                    {
                        _logger?.LogAlways(responseJSON, GetType().Name, methodName);

                        JSON.GetCallback.Response callback = JsonConvert.DeserializeObject<JSON.GetCallback.Response>(responseJSON);

                        if (callback.Resources.Events != null)
                        {
                            // A loop whose callback has been replaced can still receive one more
                            // response. Comparing its ID against the current field keeps those
                            // events from reaching listeners.
                            if (CallbackID != _callbackID)  // Received an event for a deprecated callbackID. Ignore.
                                _logger?.LogWarning("Callback ID changed (" + CallbackID + " -> " + _callbackID + "), message will be ignored", GetType().Name, methodName);

                            else
                                foreach (JSON.GetCallback.Event e in callback.Resources.Events)
                                {
                                    // EventTime must match "yyyyMMddTHHmm" exactly, with T as a
                                    // literal and no trailing Z. A value that does not match
                                    // throws into the outer catch, which ends this loop.
                                    EventReceived?.Invoke(e.EventCode, e.DoorID, DateTime.ParseExact(e.EventTime, "yyyyMMddTHHmm", CultureInfo.InvariantCulture));
                                }
                        }
                        else // Usually will happen when timeout expires. Message is not sent by server.
                        {
                            // Events being null marks a poll that ended with nothing to report, so
                            // the loop simply asks again.
                            _logger?.LogInfo("Timeout", GetType().Name, methodName);
                        }
                    }
                }

                // after cancellation, deletes the callback
                await SendRequest(HttpMethod.Delete, ApiCall.CALLBACK + "/" + CallbackID, _defaultHTTPTimeoutSeconds);
                // The DELETE path is the same one GetCallbackURI builds.
                _logger?.LogInfo("Deleted Callback Session", GetType().Name, methodName);

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            _logger?.LogInfo("Task Completed", GetType().Name, methodName);
        }

        #endregion

        #region Node Requests

        /// <summary>
        /// Update all nodes status
        /// </summary>
        /// <returns></returns>
        private async Task UpdateNodeStatus()
        {
            // This is called from the ping loop after each good ping. It fetches the two outage
            // alarm types updated since the newest alarm already seen, or every such alarm on the
            // first call.
            string methodName = "UpdateNodeStatus";

            try
            {
                // Get Alarms is enough
                await GetAlarms(_lastAlarmUpdate, new List<int> { (int)AlarmType.ZigbeeGatewayOffline,
                                                    (int)AlarmType.ZigbeeNodeStoppedPinging});
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }
        #endregion

        #region Other API Calls

        // alarms

        /// <summary>
        /// Get alarm list from a type and from the updateSince parameter (gets all the alarms of the defined types an updates since the update since)
        /// </summary>
        /// <param name="UpdateSince">The date from when the alarms should be considered in this request</param>
        /// <param name="AlarmTypes">The alarm types to be retrieved</param>
        /// <returns></returns>
        private async Task GetAlarms(DateTime UpdateSince, List<int> AlarmTypes = null, int TimeoutSecs = 0)
        {
            // With UpdateSince at MinValue and the two outage types, the request path is
            // "api/v1/alarms?alarmType=3011,3048". Once an alarm has been seen, "&updatedSince="
            // and DateToString of that time are appended.
            string methodName = "GetAlarms";
            try
            {
                // make url query
                string queryURL = "";
                if (AlarmTypes != null && AlarmTypes.Count > 0)
                {
                    queryURL += "alarmType=" + string.Join(",", AlarmTypes);
                }

                if (UpdateSince != DateTime.MinValue)
                {
                    if (queryURL.Length > 0)
                        queryURL += "&";
                    queryURL += "updatedSince=" + DateToString(UpdateSince);
                }

                // A timeout parameter is added only for a positive value, and UpdateNodeStatus
                // leaves it at 0.
                if (TimeoutSecs > 0) // User specified a timeout
                {
                    if (queryURL.Length > 0)
                        queryURL += "&";
                    queryURL += string.Format("timeout={0}", TimeoutSecs);
                }

                if (queryURL.Length > 0)
                    queryURL = "?" + queryURL;

                // send http request
                string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.ALARMS + queryURL, _defaultHTTPTimeoutSeconds);

                if (responseJSON != null)
                {
                    List<JSON.Alarm> al = JsonConvert.DeserializeObject<List<JSON.Alarm>>(responseJSON);
                    foreach (JSON.Alarm a in al)
                    {
                        // it has to get each alarm information
                        _logger?.LogVerbose(string.Format("Found alarm {0}", a), GetType().Name, methodName);

                        // The watermark only moves forward, so the next poll asks only for alarms
                        // updated at or after the newest time seen here.
                        DateTime AlarmUpdateTime = StringToDate(a.UpdateTime);
                        if (_lastAlarmUpdate < AlarmUpdateTime)
                            _lastAlarmUpdate = AlarmUpdateTime;

                        // IgnoreCompleted depends on the UpdateSince passed in, not on the field
                        // updated just above. Every alarm in the first batch therefore has its
                        // completed entries skipped, so already-resolved outages produce no events
                        // at start-up.
                        await GetAlarm(a.ID, UpdateSince == DateTime.MinValue);// Completed alarms are ignored on the first request
                    }
                }

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        /// <summary>
        /// Gets information from an alarm and handles it accordingly
        /// </summary>
        /// <param name="AlarmID">The Alarm ID</param>
        /// <returns></returns>
        private async Task GetAlarm(string AlarmID, bool IgnoreCompleted = false)
        {
            // The alarm detail is fetched, and its numeric type decides which handler runs.
            // Non-numeric types, and types other than the two cases below, are skipped without a
            // log entry.
            string methodName = "GetAlarm " + AlarmID;
            try
            {
                string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.GetAlarmsURI(AlarmID), _defaultHTTPTimeoutSeconds);
                if (responseJSON != null)
                {
                    JSON.AlarmDetail a = JsonConvert.DeserializeObject<JSON.AlarmDetail>(responseJSON);
                    _logger?.LogVerbose(string.Format("Received alarm {0}", a), GetType().Name, methodName);

                    int alarmType;
                    if (int.TryParse(a.AlarmType, out alarmType))
                    {
                        // Completed alarms pass through unless IgnoreCompleted is set. In the
                        // handlers, Completed becomes the connected flag.
                        if (!IgnoreCompleted || !a.Completed)
                        {
                            switch ((AlarmType)alarmType)
                            {
                                // Only the first ";"-separated field of AlarmText is taken as the
                                // gateway address, and it is matched against node MAC addresses.
                                case AlarmType.ZigbeeGatewayOffline:
                                    // alarmText = GatewayIEEEAddress
                                    await GatewayConnectionChanged(a.AlarmText.Split(';')[0], a.Completed);
                                    break;
                                // Here the whole AlarmText is used as the lock's IEEE address.
                                case AlarmType.ZigbeeNodeStoppedPinging:
                                    // alarmText = LockIEEEAddress (mac address is in the node attributes)
                                    await LockConnectionChanged(a.AlarmText, a.Completed);
                                    break;


                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        // nodes

        /// <summary>
        /// Gets node with a specified MACAddress
        /// </summary>
        /// <param name="IEEEAddress">Mac address of the searched node</param>
        /// <returns></returns>
        private async Task<Node> GetNodeByIEEE(string IEEEAddress)
        {
            // The whole node list is fetched on every call. Both sides are normalised before
            // comparing, so "00:1a:2B" matches "001A2B". The first match wins, and the result is
            // null when nothing matches or the request fails.
            Node returnNode = null;

            string methodName = "GetNodeByIEEE (" + IEEEAddress + ")";

            try
            {
                // parse ieee address 
                IEEEAddress = SanitizeIEEE(IEEEAddress);

                // Get all the nodes
                string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.NODES, _defaultHTTPTimeoutSeconds);

                if (responseJSON != null)
                {
                    List<Node> nodeList = JsonConvert.DeserializeObject<List<Node>>(responseJSON);
                    foreach (Node node in nodeList)
                    {
                        if (!string.IsNullOrEmpty(node.IEEEAddress))
                        {
                            string ieee = SanitizeIEEE(node.IEEEAddress);
                            // compare mac addresses
                            if (ieee == IEEEAddress)
                            {
                                returnNode = node;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            return returnNode;
        }

        /// <summary>
        /// This removes colons and upper-cases the text. A null input makes Replace throw, and the
        /// catch then returns the original null.
        /// </summary>
        private string SanitizeIEEE(string IEEE)
        {
            string ieee = IEEE;
            try
            {
                ieee = IEEE.Replace(":", "").ToUpper(); // Remove ':' Change to upper case
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return ieee;
        }

        /// <summary>
        /// The same normalisation as SanitizeIEEE, applied to MAC addresses.
        /// </summary>
        private string SanitizeMAC(string MAC)
        {
            string mac = MAC;

            try
            {
                mac = MAC.Replace(":", "").ToUpper();
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return mac;
        }



        #endregion

        #region Events handlers

        /// <summary>
        /// Executed when a lock (of a door) lost or came back connection
        /// </summary>
        /// <param name="LockIEEEAddress">IEEE Address of the lock</param>
        /// <returns></returns>
        private async Task LockConnectionChanged(string LockIEEEAddress, bool Connected)
        {
            // Inside this method, the parameter Connected hides the Connected property. It carries
            // the alarm's Completed flag.
            string methodName = "LockConnectionChanged (" + LockIEEEAddress + ")";
            try
            {
                Node rightNode = await GetNodeByIEEE(LockIEEEAddress);

                if (rightNode != null)
                {
                    // Only nodes whose function is a door produce an event, and Function.ID is
                    // used as the door ID. Nodes without a function are ignored.
                    if (rightNode.Function?.Type == "door")
                    {
                        await DoorConnectionChanged(rightNode.Function.ID, Connected);
                    }
                }
                else
                {
                    _logger?.LogWarning("Lock " + LockIEEEAddress + " not found", GetType().Name, methodName);
                }

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        /// <summary>
        /// Executed when a gateway lost/gained connection, will also look for all dependent nodes
        /// </summary>
        /// <param name="GatewayMAC">Mac address of the gateway</param>
        /// <returns></returns>
        private async Task GatewayConnectionChanged(string GatewayMAC, bool Connected)
        {
            // One pass over the list finds the gateway by MAC address and queues its children's
            // IDs. Each later node whose ID is queued adds its own children and reports its door,
            // so a descendant is reached only if it is listed after the node that queued it.
            string methodName = "GatewayConnectionChanged (" + GatewayMAC + ")";

            bool gatewayFound = false;

            try
            {
                GatewayMAC = SanitizeMAC(GatewayMAC);

                // Get all the nodes
                string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.NODES, _defaultHTTPTimeoutSeconds);

                if (responseJSON != null)
                {
                    List<Node> nodeList = JsonConvert.DeserializeObject<List<Node>>(responseJSON);
                    List<string> nodeCascade = new List<string>(); // Gateway for others

                    // Look for all nodes parented by this one, this will change the status of all them

                    foreach (Node node in nodeList)
                    {
                        if (!string.IsNullOrEmpty(node.MACAddress))
                        {

                            string mac = SanitizeMAC(node.MACAddress);
                            // compare mac addresses
                            if (mac == GatewayMAC)
                            {
                                _logger?.LogVerbose(mac + " connection changed, changing also children (" + string.Join(",", node.Children) + ")", GetType().Name, methodName);

                                gatewayFound = true;
                                // Matching MACs are handled this way on any node, so several nodes
                                // sharing the gateway's MAC all add their children.
                                nodeCascade.AddRange(node.Children);

                            }
                        }

                        // IDs can be queued more than once. Contains still matches, so duplicates
                        // change nothing.
                        if (gatewayFound && nodeCascade.Contains(node.ID))
                        {
                            nodeCascade.AddRange(node.Children);

                            _logger?.LogVerbose(node.ID + " Changed for parent", GetType().Name, methodName);
                            if (node.Function?.Type == "door")
                            {
                                // Connected here is the parameter, not the property.
                                await DoorConnectionChanged(node.Function.ID, Connected);
                            }
                        }
                    }

                }

                if (!gatewayFound)
                    _logger?.LogWarning("Gateway " + GatewayMAC + " not found", GetType().Name, methodName);

            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        /// <summary>
        /// Executed when a door connected dependent resource lost/gained connection (gateway or lock)
        /// </summary>
        /// <param name="IDDoor">Unique id of the door</param>
        /// <param name="Connected">If it lost or gained connection</param>
        /// <returns></returns>
        private async Task DoorConnectionChanged(string IDDoor, bool Connected)
        {
            // The door is fetched to turn the string function ID into the numeric DoorID, which is
            // what listeners receive. When the fetch fails, no event is raised.
            string methodName = "DoorConnectionChanged (" + IDDoor + ")";

            try
            {
                Door rightDoor = await GetDoorByID(IDDoor);

                if (rightDoor != null)
                {
                    this.DoorConnectionStateChanged?.Invoke(rightDoor.DoorID, Connected);
                    _logger?.LogInfo(string.Format("Door {0} connection changed to {1}", rightDoor.DoorID, Connected), GetType().Name, methodName);
                }


            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }
        #endregion

        #region Doors

        /// <summary>
        /// Get a door information from it's id
        /// </summary>
        /// <param name="IDDoor">unique id of the door</param>
        /// <returns></returns>
        private async Task<Door> GetDoorByID(string IDDoor)
        {
            // This returns null when the request fails or returns an error status.
            string methodName = "GetDoorByID (" + IDDoor + ")";

            Door door = null;
            try
            {
                // Get the door
                string responseJSON = await SendRequest(HttpMethod.Get, ApiCall.GetDoorsURI(IDDoor), _defaultHTTPTimeoutSeconds);

                if (responseJSON != null)
                {
                    door = JsonConvert.DeserializeObject<Door>(responseJSON);
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
            return door;
        }

        /// <summary>
        /// Get doors ID organized on dictionary
        /// </summary>
        public async Task<Dictionary<int, Door>> GetDoorsDictionary()
        {
            // One request lists the door IDs, then each door is fetched on its own request and
            // keyed by its numeric DoorID, so a repeated DoorID keeps the last door fetched. If
            // the list request fails, deserializing null throws, the catch logs it, and what has
            // been gathered so far, which may be nothing, is returned.
            string methodName = "GetDoorsDictionary";

            Dictionary<int, Door> dictionaryDoors = new Dictionary<int, Door>();
            try
            {
                List<IDOnly> doorList = JsonConvert.DeserializeObject<List<IDOnly>>(await SendRequest(HttpMethod.Get, ApiCall.DOORS, _defaultHTTPTimeoutSeconds));
                foreach (IDOnly d in doorList)
                {
                    Door tDoor = await GetDoorByID(d.ID);
                    if (tDoor != null)
                        dictionaryDoors[tDoor.DoorID] = tDoor;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }

            return dictionaryDoors;
        }
        #endregion

        #region Test Network Commands

        /// <summary>
        /// Execute a custom get command for testing purposes
        /// </summary>
        /// <param name="URI">URI with query string</param>
        /// <returns></returns>
        public async Task CustomGet(string URI)
        {
            // The response is thrown away and shows up only in the verbose log. The request is
            // signed whenever a session key is held.
            string methodName = "CustomGet " + URI;

            try
            {
                await SendRequest(HttpMethod.Get, URI, _defaultHTTPTimeoutSeconds);
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex, GetType().Name, methodName);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// This reflects only whether an access key is held, not whether the server is reachable.
        /// The ping loop and HandleErrors clear the key when they find the connection lost.
        /// </summary>
        public bool Connected
        {
            get { return _accessKey != null; }
        }
        #endregion
    }
}
