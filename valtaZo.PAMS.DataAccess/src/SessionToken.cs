/*
 * Holds one client session: connection settings, bearer token, user identity and permissions,
 * per-kind batch limits and server version details. The constructors take the port and every batch
 * limit from application settings and build the user agent from assembly metadata. BaseUri and
 * AuthorizationHeader are recomputed from the current fields on each read. IsAccessTokenValid
 * reads the token's expiry and clears the permissions when the token is missing or expired. Only
 * the token, user name, email and permissions raise PropertyChanged, and only when the assigned
 * value differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Reflection;
using System.ComponentModel;

namespace valtaZo.PAMS.DataAccess {
  /// <summary>
  /// Changes to host, port, protocol, proxy, version details and batch sizes raise no notification,
  /// so listeners only learn about identity and token changes.
  /// </summary>
  public sealed class SessionToken : INotifyPropertyChanged {
    /// <summary>Property Changed Event handler for Property Changed Notifications</summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// This is the JWT to be sent to the PDx web server for the Authorization
    /// header.
    /// </summary>
    private string _accessToken { get; set; } = null;

    /// <summary>
    /// This is the user's name, coming out of the SPA from PHP
    /// </summary>
    private string _userName { get; set; } = null;

    /// <summary>
    /// This is the user's email address, coming out of the SPA from PHP
    /// </summary>
    private string _userEmail { get; set; } = null;

    /// <summary>
    /// This is the dictionary of User Permissions. 
    /// </summary>
    private Dictionary<AccessCode, AccessLevel> _permissions { get; set; } = new Dictionary<AccessCode, AccessLevel>();

    /// <summary>Gets the server version.</summary>
    /// <value>The server version. Will not be set until established connection to a server.</value>
    public Version ServerVersion { get; internal set; }

    /// <summary>Gets the version of the valtaZo Framework is running on.</summary>
    /// <value>Version of Framework the server is using. Will not be set until established connection to a server.</value>
    public Version FrameworkVersion { get; internal set; }

    /// <summary>Gets the Database Schema version.</summary>
    /// <value>Version of the Database the server is connected to. Will not be set until a successful communication with the server.</value>
    public string DbSchemaVersion { get; internal set; } = string.Empty;

    /// <summary>Gets the server's uptime.</summary>
    /// <value>Length of time the server has been running. Will not be set until established connection to a server.</value>
    public TimeSpan Uptime { get; internal set; }

    /// <summary>
    /// This is the server database GUID.
    /// </summary>
    /// <value>The GUID of the server database. Will not be set until established connection to a server.</value>
    public Guid DbGuid { get; internal set; }

    /// <summary>Gets the name of the host.</summary>
    /// <value>The name of the host.</value>
    public string HostName { get; } = null;

    /// <summary>Gets or sets the port.</summary>
    /// <value>The port.</value>
    public int Port { get; set; }

    /// <summary>Gets the site prefix.</summary>
    /// <value>The site prefix.</value>
    public string SitePrefix { get; } = null;

    /// <summary>Gets or sets the protocol (http, https).</summary>
    /// <value>The protocol.</value>
    public string Protocol { get; set; } = "http";

    /// <summary>
    /// Used to get or set the IWebProxy
    /// </summary>
    public IWebProxy Proxy { get; set; } = null;

    /// <summary>
    /// This is the JWT to be sent to the PDx web server for the Authorization header.
    /// </summary>
    public string AccessToken {
      get { return _accessToken; }
      set {
        // String inequality compares contents, so assigning an equal token string raises no event.
        if (_accessToken != value) {
          _accessToken = value;
          OnPropertyChanged(new PropertyChangedEventArgs(nameof(AccessToken)));
        }
      }
    }

    /// <summary>
    /// This is all of the user's permissions as a Dictionary of AccessCodes and AccessLevels.
    /// </summary>
    public Dictionary<AccessCode, AccessLevel> UserPermissions {
      get { return _permissions; }
      set {
        // This compares dictionary references. Assigning a different dictionary with the same
        // entries still raises the event, while adding or removing entries in the current
        // dictionary raises nothing.
        if (_permissions != value) {
          _permissions = value;
          OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserPermissions)));
        }
      }
    }

    /// <summary>
    /// This is the user's email.
    /// </summary>
    public string UserEmail {
      get { return _userEmail; }
      set {
        // An equal email string is ignored, so listeners only see real changes.
        if (_userEmail != value) {
          _userEmail = value;
          OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserEmail)));
        }
      }
    }

    /// <summary>
    /// This is the user's name.
    /// </summary>
    public string UserName {
      get { return _userName; }
      set {
        // Same rule as the email setter: an unchanged name raises no event.
        if (_userName != value) {
          _userName = value;
          OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserName)));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this session is read-only.
    /// </summary>
    /// <value>true if this instance is read only; otherwise, false.</value>
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this session has Staging enabled.
    /// </summary>
    /// <value>true if [staging]; otherwise, false.</value>
    public bool Staging { get; set; }

    /// <summary>
    /// This is the maximum batch size for OnStaging and OnStaged
    /// </summary>
    internal int BatchSize { get; set; }

    /// <summary>
    /// dozer Push Cycle Maximum Batch Size
    /// </summary>
    internal int DozerPushCycleBatchSize { get; set; }

    /// <summary>
    /// Event Maximum Batch Size
    /// </summary>
    internal int EventBatchSize { get; set; }

    /// <summary>
    /// truck load cycle maximum batch size
    /// </summary>
    internal int TruckLoadCycleBatchSize { get; set; }

    /// <summary>
    /// loader load cycle maximum batch size
    /// </summary>
    internal int LoaderLoadCycleBatchSize { get; set; }

    /// <summary>
    /// Parameter Maximum Batch Size
    /// </summary>
    internal int ParameterBatchSize { get; set; }

    /// <summary>
    /// Position Maximum Batch Size
    /// </summary>
    internal int PositionBatchSize { get; set; }

    /// <summary>
    /// Service Meter Reading Maximum Batch Size
    /// </summary>
    internal int ServiceMeterReadingBatchSize { get; set; }

    /// <summary>
    /// Status Event Maximum Batch Size
    /// </summary>
    internal int TimedStatusBatchSize { get; set; }

    /// <summary>
    /// Per-instance counter. A clone or a new session starts again at 1000000.
    /// </summary>
    private long _nextFakeStagingId = 1000000;

    /// <summary>
    /// All nine batch limits start from the same MaximumBatchSize setting and can be lowered or
    /// raised one by one later.
    /// </summary>
    private SessionToken() : base() {
      Port = Properties.Settings.Default.DefaultPort;
      BatchSize = Properties.Settings.Default.MaximumBatchSize;
      DozerPushCycleBatchSize = Properties.Settings.Default.MaximumBatchSize;
      EventBatchSize = Properties.Settings.Default.MaximumBatchSize;
      TruckLoadCycleBatchSize = Properties.Settings.Default.MaximumBatchSize;
      LoaderLoadCycleBatchSize = Properties.Settings.Default.MaximumBatchSize;
      ParameterBatchSize = Properties.Settings.Default.MaximumBatchSize;
      PositionBatchSize = Properties.Settings.Default.MaximumBatchSize;
      ServiceMeterReadingBatchSize = Properties.Settings.Default.MaximumBatchSize;
      TimedStatusBatchSize = Properties.Settings.Default.MaximumBatchSize;
      // The user agent is set after the batch sizes, but it depends only on the executing
      // assembly, not on any earlier step.
      UserAgent = GetDefaultUserAgent();
    }

    /// <summary>Initializes a new instance of the <see cref="SessionToken"/> class.</summary>
    /// <param name="hostName">Name of the host.</param>
    /// <param name="sitePrefix">The site prefix.</param>
    public SessionToken(string hostName, string sitePrefix = "") : this() {
      HostName = hostName;
      SitePrefix = sitePrefix;
    }

    /// <summary>
    /// Post-increment returns the current value, then advances it: the first call gives 1000000 and
    /// the second gives 1000001.
    /// </summary>
    internal long GetNextFakeStagingId() => _nextFakeStagingId++;

    /// <summary>Clones this instance.</summary>
    /// <returns>SessionToken.</returns>
    public SessionToken Clone() {
      // Only the token is copied. The clone has a null host name, so IsHostNameValid is false. Its
      // protocol is "http", its port and batch limits come from settings, and its permissions
      // dictionary is new and empty.
      return new SessionToken {AccessToken = this.AccessToken};
    }

    /// <summary>Gets a value indicating whether [host name is valid].</summary>
    /// <value><c>true</c> if [host name is valid]; otherwise, <c>false</c>.</value>
    public bool IsHostNameValid => !string.IsNullOrWhiteSpace(HostName);

    /// <summary>Gets the base URI.</summary>
    /// <value>The base URI.</value>
    public string BaseUri {
      get {
        return $"{this.Protocol}://{this.HostName}:{this.Port}{this.SitePrefix}";
      }
    }

    /// <summary>Determines whether [use authorization header].</summary>
    /// <returns><c>true</c> if [use authorization header]; otherwise, <c>false</c>.</returns>
    public bool UseAuthorizationHeader => !(string.IsNullOrEmpty(this.AccessToken));

    /// <summary>Gets the authorization header.</summary>
    /// <returns>The entire authorization header.</returns>
    public string AuthorizationHeader => string.IsNullOrEmpty(this.AccessToken) ? "" : "Authorization:Bearer " + this.AccessToken;

    /// <summary>Gets a value indicating whether this instance is valid.</summary>
    /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
    /// <remarks>Checks both Expiration of the Access Token and Session Validity.</remarks>
    public bool IsAccessTokenValid {
      get {
        // An empty or null token skips decoding and counts as invalid.
        if(!string.IsNullOrEmpty(AccessToken)) {
          // The JwtSecurityToken constructor decodes the string and throws on a malformed token.
          // ValidTo comes from the exp claim and is DateTime.MinValue when that claim is absent,
          // so such a token fails the comparison. Expiry exactly equal to UtcNow still counts as
          // valid.
          if((new JwtSecurityToken(AccessToken))?.ValidTo >= DateTime.UtcNow) {
            return true;
          }
        }
        // Reading this property has a side effect: it empties the current permissions dictionary
        // in place. Because the reference doesn't change, no PropertyChanged is raised for
        // UserPermissions.
        UserPermissions?.Clear();
        return false;
      }
    }

    /// <summary>
    /// The string that will be used for the User-Agent client header
    /// </summary>
    public string UserAgent { get; set; }

    /// <summary>
    /// This returns the entire User agent default
    /// </summary>
    /// <returns></returns>
    private string GetDefaultUserAgent() {
      Assembly thisAssembly = Assembly.GetExecutingAssembly();

      // Get the Product name.
      // The "AssemblyProduct" attribute is used instead of the "AssemblyName" 
      // attribute because the AssemblyName may include characters that are invalid 
      // for the user-agent header.
      object[] attributes = thisAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
      // Only the first attribute is read, and the cast is safe because the lookup filtered on that
      // attribute type.
      string productToken = attributes != null && attributes.Length > 0 ? ((AssemblyProductAttribute)attributes[0]).Product : string.Empty;

      // Get the product version
      string version = thisAssembly.GetName().Version.ToString();

      // Concatenate the two into the final user agent string
      return productToken + "/" + version;
    }

    /// <summary>Indicates if the PreStart model includes ResultHistory</summary>
    /// <returns>true if the server supports the PreStart model with ResultHistory</returns>
    public bool? PreStartResultHistoryIsSuported {
      get {
        // The schema version is empty until the server reports it, and null is returned to mean
        // not yet known rather than unsupported.
        if(!string.IsNullOrEmpty(DbSchemaVersion)) {
          // This is a culture-sensitive string comparison, not a numeric one. It orders correctly
          // only for digit strings of equal length: "202112010" compared with "202111151" is
          // greater, so the result is true.
          return DbSchemaVersion.CompareTo("202111151") >= 0;
        }
        return null;
      }
    }

    private void OnPropertyChanged(PropertyChangedEventArgs e) {
      // The null-conditional call makes raising harmless when nothing has subscribed.
      PropertyChanged?.Invoke(this, e);
    }
  }
}
