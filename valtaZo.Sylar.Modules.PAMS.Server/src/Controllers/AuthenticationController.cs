/*
 * Keeps the module signed in to the configured server. A session token is built from the site
 * settings and from the stored credentials for its base URI. A one-shot dispatcher timer then runs
 * a login attempt and re-arms itself after each failed one. Sign-in goes through the system
 * browser: the server's login page redirects to a loopback HttpListener, and its query string
 * yields the access token, permissions, user name and email. These are saved to the settings
 * credentials and the token is rebuilt. Site-settings changes, 401 query failures, and sign-in and
 * sign-out events all route back into these steps once Start has registered the handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Controllers
{
    /// <summary>
    /// Nothing happens until Start is called. Most methods read, and several replace, the shared
    /// ServerRoot.SessionToken, so that object is the state the login, dialog and event paths have
    /// in common.
    /// </summary>
    internal sealed class AuthenticationController
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IStatusService _statusService;

        /// <summary>
        /// Holds the SiteSettings and SessionToken shared with the rest of the module;
        /// UpdateSessionToken replaces the token object, while HandleQueryFailedEventAsync clears
        /// fields on the existing one.
        /// </summary>
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// The open login dialog, or null; _dialog_Closed resets it, which is what limits
        /// ShowLoginDialog to one dialog at a time.
        /// </summary>
        private LoginDialog _dialog;

        /// <summary>
        /// Status of the latest login attempt; the completion handler compares its UserState
        /// against this to tell the current attempt from one that a newer Login call superseded.
        /// </summary>
        private Status _currentStatus;
        /// <summary>
        /// Snapshot of the token taken when a login starts, published with QueryFailedEvent so
        /// subscribers see the token the failed attempt used even if SessionToken was replaced
        /// since.
        /// </summary>
        private SessionToken _currentToken;
        /// <summary>
        /// Used as a one-shot: each Tick stops it before logging in, and only
        /// UpdateSessionTokenAndStartTimer or a failed login starts it again.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Delay before the next attempt after a failed login; it is static and writable, so a
        /// change applies to every later retry.
        /// </summary>
        public static TimeSpan LoginRetryInterval = TimeSpan.FromSeconds(5);

        public AuthenticationController(IEventAggregator eventAggregator, IStatusService statusService,
                                        ServerRoot serverRoot)
        {
            _eventAggregator = eventAggregator;
            _statusService = statusService;
            _serverRoot = serverRoot;
            // A DispatcherTimer binds to the dispatcher of the constructing thread, so ticks, and
            // therefore Login, run on that thread.
            _timer = new DispatcherTimer(DispatcherPriority.Background);
            _timer.Tick += _timer_Tick;
        }

        public void Start()
        {
            // Call once: each call adds another subscription for every handler, and each event
            // would then be handled twice.
            RegisterEventHandlers();
            // Only starts the timer; the first login runs on a later tick, after Start has
            // returned.
            UpdateSessionTokenAndStartTimer();
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.SiteSettingsChanged += Instance_SiteSettingsChanged;
            // The third argument keeps the subscriber alive, and the filter lets only 401 failures
            // through. A WebException with 401 in its message that this class publishes after a
            // failed login therefore also lands here and opens the login dialog.
            _eventAggregator.GetEvent<QueryFailedEvent>().Subscribe(HandleQueryFailedEventAsync, ThreadOption.UIThread,
                                                                          true,
                                                                          FailedDueToWrongCredentials);
            // Sign-out and sign-in are also delivered on the UI thread, so their handlers can
            // touch the dialog and timer directly.
            _eventAggregator.GetEvent<SignOutEvent>().Subscribe(HandleSignOutEventAsync, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SignInEvent>().Subscribe(HandleSignInEventAsync, ThreadOption.UIThread, true);
        }

        private void HandleSignInEventAsync(SignInEventArgs e)
        {
            // Only opens the dialog; the browser sign-in starts when its OK button is clicked.
            ShowLoginDialog();
        }


        private async void HandleSignOutEventAsync(SignOutEventArgs e)
        {
            // Stored credentials stay unchanged until the logout listener has received its request
            // or failed; a failure is swallowed there, so clearing follows either way.
            await LogoutUserAsync();

            // Only the entry keyed by the current token's BaseUri is cleared, which is the same
            // key UpdateSessionToken and SignIn use.
            var credentials = Settings.Default.Credentials.GetOrNewCredentials(_serverRoot.SessionToken.BaseUri);
            credentials.UserName = string.Empty;
            credentials.AcessToken = string.Empty;
            credentials.Permissions = null;
            credentials.UserEmail = string.Empty;

            // Published before UpdateSessionToken, so the report still carries the user name from
            // the old token.
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, 
                                                "Iris user signing out", GetType().FullName, IssueLevel.Warning, _serverRoot.SessionToken.UserName));

            // Rebuilding from the cleared entry gives a token with empty access token, name and
            // email and null permissions.
            UpdateSessionToken();
        }

        private void Instance_SiteSettingsChanged(object sender, EventArgs e)
        {
            // Closing raises Closed, whose handler clears _dialog, so a later ShowLoginDialog
            // opens a fresh dialog for the new site.
            _dialog?.Close();
            UpdateSessionTokenAndStartTimer();
        }

        private void UpdateSessionTokenAndStartTimer()
        {
            // Without site settings there is nothing to log in to, so a pending tick is cancelled
            // and the token set to null.
            if (_serverRoot.SiteSettings != null)
            {
                UpdateSessionToken();

                // An empty ServerUrl still yields a token, but no login attempt is scheduled.
                if (!string.IsNullOrEmpty(_serverRoot.SiteSettings.ServerUrl))
                {
                    // This also replaces a pending LoginRetryInterval, so a settings change does
                    // not wait out an earlier failure's retry delay.
                    _timer.Interval = TimeSpan.Zero; // Start the timer immediately
                    _timer.Start();
                }
            } else
            {
                _timer.Stop();
                _serverRoot.SessionToken = null;
            }
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot; otherwise it would keep ticking at its
            // interval (zero right after a settings change) while a login is in flight.
            _timer.Stop();
            Login();
        }

        /// <summary>
        /// Handles the completion of each attempt started by Login. There are three outcomes:
        /// superseded or cancelled gives no retry; an error is reported, published and retried
        /// after LoginRetryInterval; success stops the timer and clears the error. The status is
        /// finished in every case.
        /// </summary>
        private void _pamsDataService_LoginCompleted(object sender, LoginCompletedEventArgs e)
        {
            // UserState is the status object that Login passed to LoginAsync.
            var status = e.UserState as Status;

            // An attempt whose status is no longer _currentStatus is treated like a cancellation,
            // so its errors neither publish nor schedule a retry.
            if (!ReferenceEquals(status, _currentStatus) || e.Cancelled)
                status.Epilog = "Cancelled";
            else if (e.Error != null)
            {
                status.Epilog = "Failed to log in: " + e.Error.Message;
                _serverRoot.SetError(this, e.Error);
                Trace.TraceError("Failed to log in to server: {0}", e.Error);
                ReportExceptionHelper.HandleException(this, e.Error, _eventAggregator);
                _eventAggregator.GetEvent<QueryFailedEvent>()
                                .Publish(new QueryFailedEventArgs(this, e.Error, _currentToken));

                // The next tick calls Login again with whatever SessionToken holds at that moment,
                // so a sign-in completed in between is picked up.
                _timer.Interval = LoginRetryInterval;
                _timer.Start();
            }
            else
            {
                _timer.Stop();
                status.Epilog = $"Mine4D server version: {_serverRoot.SessionToken.ServerVersion}";
                _serverRoot.ClearError(this);
            }

            status.Finish();

            // A newer attempt may already own _currentStatus; only the matching one is cleared.
            if (ReferenceEquals(status, _currentStatus))
                _currentStatus = null;
        }


        private void Login()
        {
            // The status is stored before the call so the completion handler can match the
            // UserState to this attempt.
            _currentStatus = _statusService.PushStatus("Logging in to Mine4D server", this);
            // LoginAsync receives the live token object, while the clone is kept unchanged for
            // QueryFailedEvent.
            _currentToken = _serverRoot.SessionToken.Clone();
            // A new service is created for each attempt, so each completion event belongs to
            // exactly one call.
            var pamsDataService = new EventBasedAsynchronousDataService();
            pamsDataService.LoginCompleted += _pamsDataService_LoginCompleted;
            pamsDataService.LoginAsync(_serverRoot.SessionToken, _currentStatus);
        }

        private static bool IsSystemNetException(Exception ex)
        {
            return ex is WebException || ex is SocketException;
        }


        /// <summary>
        /// Example: a WebException whose message reads "The remote server returned an error: (401)
        /// Unauthorized." passes; other exception types, or other status codes, do not.
        /// </summary>
        private bool FailedDueToWrongCredentials(QueryFailedEventArgs e)
        {
            var webException = e.Error as WebException;
            return webException != null && webException.Message.Contains("401");
        }

        private void _dialog_Closed(object sender, EventArgs e)
        {
            _dialog = null;
        }
        
        /// <summary>
        /// Requires SiteSettings to be non-null, because it is read without a check. Builds a new
        /// token from the site's URL, protocol and port and copies the access token, permissions,
        /// email and name from the credentials entry for its BaseUri before swapping it in.
        /// </summary>
        private void UpdateSessionToken()
        {
            IWebProxy proxy = null;

            // When enabled, the system proxy is used with the current Windows user's default
            // credentials; otherwise Proxy stays null.
            if (Settings.Default.UseSystemWebProxy)
            {
                proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            var sessionToken = new SessionToken(_serverRoot.SiteSettings.ServerUrl, "") {
			   Protocol = _serverRoot.SiteSettings.Protocol, 
			   Port = _serverRoot.SiteSettings.Port,
			   Proxy = proxy
         };
            string baseUri = sessionToken.BaseUri;
            // The entry is looked up by the new token's BaseUri, so each server URL keeps its own
            // stored sign-in.
            var credential = Settings.Default.Credentials.GetOrNewCredentials(baseUri);
            sessionToken.AccessToken = credential.AcessToken;
            sessionToken.UserPermissions = credential.Permissions;
            sessionToken.UserEmail = credential.UserEmail;
            sessionToken.UserName = credential.UserName;
            _serverRoot.SessionToken = sessionToken;
        }


        /// <summary>
        /// Binding to port 0 makes the OS pick a free loopback port; the listener is stopped right
        /// away so the HttpListener can take that port.
        /// </summary>
        private static int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Clears the shared token in place rather than replacing it, and leaves the stored
        /// credentials untouched, so a later UpdateSessionToken restores the previous values until
        /// a new sign-in overwrites them.
        /// </summary>
        private void HandleQueryFailedEventAsync(QueryFailedEventArgs e)
        {
            _serverRoot.SessionToken.AccessToken = "";
            _serverRoot.SessionToken.UserEmail = "";
            _serverRoot.SessionToken.UserName = "";
            _serverRoot.SessionToken.UserPermissions = GetUndefinedPermissions();
            ShowLoginDialog();
        }

        /// <summary>
        /// Returns a new dictionary on each call, with every listed code set to Undefined, so
        /// callers may keep or change it. It serves as the placeholder after a 401 failure and when
        /// the server sends an empty permission list.
        /// </summary>
        private Dictionary<AccessCode, AccessLevel> GetUndefinedPermissions()
        {
            return new Dictionary<AccessCode, AccessLevel>
            {
                //Catalog
    			{AccessCode.Assets,AccessLevel.Undefined },
			    {AccessCode.ScheduledActivity,AccessLevel.Undefined},
			    {AccessCode.Operators,AccessLevel.Undefined},
			    {AccessCode.Materials,AccessLevel.Undefined },
			    {AccessCode.DelayCodes, AccessLevel.Undefined },
			    {AccessCode.Geofences,AccessLevel.Undefined},
                {AccessCode.DecAccuracyProfiles,AccessLevel.Undefined},
                {AccessCode.DecGeneralSettings,AccessLevel.Undefined},

                //Operations
                {AccessCode.VibrationSummary,AccessLevel.Undefined},
                {AccessCode.Activity,AccessLevel.Undefined},
                {AccessCode.SpeedSummary,AccessLevel.Undefined},
                {AccessCode.ThermalSummary,AccessLevel.Undefined},
                {AccessCode.BucketData,AccessLevel.Undefined},
                {AccessCode.Utilization,AccessLevel.Undefined},
                {AccessCode.Status,AccessLevel.Undefined},
                {AccessCode.DelayCode,AccessLevel.Undefined},
                {AccessCode.Material,AccessLevel.Undefined},
                {AccessCode.Operator_Op,AccessLevel.Undefined},
                {AccessCode.BlastFrontHaulSpread,AccessLevel.Undefined},
                {AccessCode.BlastPreCheck,AccessLevel.Undefined},
                {AccessCode.BlastSummary,AccessLevel.Undefined},
                {AccessCode.CycleTimeProductivity,AccessLevel.Undefined},
                {AccessCode.Diagnostic,AccessLevel.Undefined},
                {AccessCode.ReconciliationAnomalies,AccessLevel.Undefined},
                {AccessCode.EquipmentUtilization,AccessLevel.Undefined},
                {AccessCode.FuelConsumption,AccessLevel.Undefined},
                {AccessCode.Geofence,AccessLevel.Undefined},
                {AccessCode.HaulCycleAnomaly,AccessLevel.Undefined},
                {AccessCode.HaulCycle,AccessLevel.Undefined},

                //Management
                {AccessCode.DispatchMetrics,AccessLevel.Undefined},
                {AccessCode.WorkflowStatus,AccessLevel.Undefined},
                {AccessCode.DispatchPlanSummary,AccessLevel.Undefined},
                {AccessCode.AnomalyDetection,AccessLevel.Undefined},

                //Settings
                {AccessCode.Synchronization,AccessLevel.Undefined},
                {AccessCode.Map,AccessLevel.Undefined},
                {AccessCode.System,AccessLevel.Undefined}

			   
            };

        }

        /// <summary>
        /// Runs the browser sign-in only when the current access token is not valid; with a valid
        /// token, OK does nothing and the dialog stays open.
        /// </summary>
        private async void SignIn()
        {
            if (!_serverRoot.SessionToken.IsAccessTokenValid)
            {
                var accessTokenInfo = await GetAccessTokenAsync();

                var credential = Settings.Default.Credentials.GetOrNewCredentials(_serverRoot.SessionToken.BaseUri);
                credential.AcessToken = accessTokenInfo?.access_token;
                // Example: a null result stores null permissions; an empty parsed list stores the
                // all-Undefined placeholder; otherwise the parsed dictionary is stored as it is.
                credential.Permissions = accessTokenInfo == null ? null : 
                    accessTokenInfo.permissions.Count <= 0 ? GetUndefinedPermissions() : accessTokenInfo.permissions;
                credential.UserEmail = accessTokenInfo?.user_email;
                credential.UserName = accessTokenInfo?.user_name;
                
                // The token is rebuilt so it picks up the new credentials; a failed browser flow
                // leaves them null and still closes the dialog.
                UpdateSessionToken();

                if (_dialog != null)
                {
                    _dialog.Close();
                }
            }
        }

        private void ShowLoginDialog()
        {
            // A repeat call while the dialog is open does nothing. Show is modeless, so the UI
            // thread keeps running and SignIn's await proceeds while the dialog stays open.
            if (_dialog == null)
            {
                _dialog = new LoginDialog
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                _dialog.Closed += _dialog_Closed;
                _dialog.OkButtonClick += _dialog_OkButtonClick;
                _dialog.ShowActivated = true;
                _dialog.Show();
            }
        }

        private void _dialog_OkButtonClick(object sender, EventArgs e) => SignIn();
 
        private string ConstructLoginUrl(string redirectUri)
        {
            var sessionToken = _serverRoot.SessionToken;

            return $"{sessionToken.Protocol}://{sessionToken.HostName}:{sessionToken.Port}/login?redirectUri={redirectUri}";
        }

        private string ConstructLogoutUrl(string redirectUri)
        {
            var sessionToken = _serverRoot.SessionToken;
 
            return $"{sessionToken.Protocol}://{sessionToken.HostName}:{sessionToken.Port}/logout?redirectUri={redirectUri}";
        }


        /// <summary>
        /// Listens on a free loopback port, opens the login page and waits for the first request to
        /// arrive. It parses that request's query string, answers with an HTML page and returns the
        /// parsed values. Any exception closes the listener and returns null. The await has no time
        /// limit.
        /// </summary>
        private async Task<Output> GetAccessTokenAsync()
        {
            var port = GetRandomUnusedPort();
            // HttpListener prefixes must end with a slash.
            var loopbackUrl = $"http://{IPAddress.Loopback}:{port}/";
            var httpListener = new HttpListener();
            httpListener.Prefixes.Add(loopbackUrl);
            // Write errors are ignored if the browser drops the connection before the page is
            // sent.
            httpListener.IgnoreWriteExceptions = true;
            httpListener.Start();
            string loginUrl = ConstructLoginUrl(loopbackUrl);


            try
            {
                Process sesame = new Process();
                // Starting a URL hands it to the shell, which opens it in the default browser.
                Process.Start(loginUrl);
                var context = await httpListener.GetContextAsync();

                var output = new Output();
                Stream body = context.Request.InputStream;
                Encoding encoding = context.Request.ContentEncoding;
                StreamReader reader = new StreamReader(body, encoding);
                reader.ReadToEnd()?.Split('&');

                // Keys are matched by substring, in order. Example: "access_token" sets the token,
                // "user_name" sets the name and "user_email" sets the email; "user_email" does not
                // contain "name". If several keys match a field, the last one wins.
                foreach (var key in context.Request.QueryString.AllKeys)
                {
                    if (key.Contains("token"))
                    {
                        var accessToken = context.Request.QueryString[key];
                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            output.access_token = accessToken;
                        }
                    } else if (key.Contains("permissions"))
                    {
                        // Entries are separated by ';', and each entry has its brackets stripped
                        // and is split on ','. For example, "[Assets,Undefined];[Map,Undefined]"
                        // adds two entries. Entries with fewer than two parts or unparsable names
                        // are skipped, and a repeated code makes Add throw, which returns null.
                        var jsonStringPermissions = WebUtility.UrlDecode(context.Request.QueryString[key]);
                        string[] permissions = jsonStringPermissions.Split(';');

                        foreach (string permission in permissions)
                        {
                            string[] parts = permission.Replace("[", "").Replace("]", "").Split(',');
                            if (parts.Length > 1)
                            {
                                AccessCode key1;
                                AccessLevel value;
                                if (Enum.TryParse(parts[0]?.Trim(), out key1) &&
                                    Enum.TryParse(parts[1]?.Trim(), out value))
                                {
                                    output.permissions.Add(key1, value);
                                }
                            }
                        }
                    } else if (key.Contains("name"))
                    {
                        var userName = context.Request.QueryString[key];
                        if (!string.IsNullOrEmpty(userName))
                        {

                            output.user_name = WebUtility.UrlDecode(userName);
                        }
                    }
                    // A separate if rather than else-if, so a key that matched an earlier branch
                    // can also set the email.
                    if (key.Contains("email"))
                    {
                        var userEmail = context.Request.QueryString[key];
                        if (!string.IsNullOrEmpty(userEmail))
                        {

                            output.user_email = WebUtility.UrlDecode(userEmail);
                        }
                    }
                }
          
            

                // Send a response so browser won't hang
              
                var responseBytes =
                    System.Text.Encoding.UTF8.GetBytes(
                        GetOutputHtmlCode("Login", "Login successful! You may now close this tab and return to iControl."));
                // The bytes are UTF-8 to match the page's charset meta tag.
                context.Response.ContentLength64 = responseBytes.Length;
                
                var responseOutput = context.Response.OutputStream;
                // The write is not awaited, so the output is returned at once; the continuation
                // closes the response stream and the listener once the page has been sent.
                responseOutput.WriteAsync(responseBytes, 0, responseBytes.Length)
                    .ContinueWith(task =>
                                  {
                                      responseOutput.Close();
                                      sesame.Close();
                                      httpListener.Close();
                                  });

                
                // Returned even if no token key arrived, in which case access_token is null and
                // SignIn stores a null token.
                return output;


            }
            catch (Exception ex)
            {
                // The continuation was never attached on this path, so the listener is closed
                // here.
                httpListener.Close();
                return null;
            }
        }
   
        /// <summary>
        /// Builds the page the browser shows after the redirect; action goes into the title and
        /// message into the body.
        /// </summary>
        private string GetOutputHtmlCode(string action, string message)
        {
            return  "<html lang='en'>" +
                    "<head>" +
                         "<meta charset='UTF-8'>" +
                         "<meta name='viewport' content='width=device-width, initial-scale=1.0'>" +
                         $"<title>iControl {action} successful </title>" +
                         "<style>" +
                            "body {" +
                                "margin: 0;" +
                                "padding: 0;" +
                                "display: flex;" +
                                "flex-direction: column;" +
                                "align-items: center;" +
                                "justify-content: center;" +
                                "height: 100vh;" +
                                "background-color: #f0f0f0;" +
                            "}" +
                            "#logo {" +
                                "max-width: 200px; /* Adjust the size of your logo */" +
                                "max-height: 200px;" +
                                "margin-bottom: 20px; /* Adjust the spacing between the logo and the message */" +
                            "}" +
                            "#message {" +
                                "text-align: center;" +
                                "font-size: 20px;" +
                                "color: #333;" +
                            "}" +
                         "</style>" +
                       "</head>" +
                       "<body>" +
                          "<div><img id='logo' src='https://reports.example/images/ReportLogo.png' alt='valtaZo Logo'></div>" +
                          $"<div id='message'><p>{message}</p></div>" +
                       "</body>" +
                    "</html>";
        }
        /// <summary>
        /// Uses the same loopback pattern against the logout URL. It completes after the first
        /// request reaches the listener, and a failure only closes the listener.
        /// </summary>
        private async Task LogoutUserAsync()
        {
            var port = GetRandomUnusedPort();
            var loopbackUrl = $"http://{IPAddress.Loopback}:{port}/";
            var httpListener = new HttpListener();
            httpListener.Prefixes.Add(loopbackUrl);
            httpListener.IgnoreWriteExceptions = true;
            httpListener.Start();
            string loginUrl = ConstructLogoutUrl(loopbackUrl);


            try
            {
                Process sesame = new Process();
                Process.Start(loginUrl);
                var context = await httpListener.GetContextAsync();

                var responseBytes = Encoding.UTF8.GetBytes(GetOutputHtmlCode("Logout", "You have been logged out, return to your application or check your browser to login as another user."));
                context.Response.ContentLength64 = responseBytes.Length;
                var responseOutput = context.Response.OutputStream;
                responseOutput.WriteAsync(responseBytes, 0, responseBytes.Length)
                    .ContinueWith(task =>
                    {
                        responseOutput.Close();
                        sesame.Close();
                        httpListener.Close();
                    });
            }
            catch (Exception ex)
            {
                httpListener.Close();
            }
        }
  

    }

    /// <summary>
    /// Holds the result of a browser sign-in. Only permissions is set to an empty dictionary by the
    /// constructor, so SignIn can read its Count without a null check; the strings stay null unless
    /// found in the query string.
    /// </summary>
    public class Output
    {
        public string access_token;
        public Dictionary<AccessCode, AccessLevel> permissions;
        public string user_name;
        public string user_email;

        public Output()
        {
            access_token = null;
            permissions = new Dictionary<AccessCode, AccessLevel>();
            user_name = null;
            user_email = null;
        }
    }
}
