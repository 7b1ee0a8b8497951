/*
 * Base view model that holds the data service, the server root and an access code, and reports
 * whether the current session may edit that code's area.
 */
using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class AuthenticationViewModelBase : NotificationObject
	{
        public ServerRoot ServerRoot { get; }
        public AccessCode AccessCode { get; }

        public AuthenticationViewModelBase(IDataService dataService, ServerRoot serverRoot, AccessCode code)
		{
			DataService = dataService;
            this.ServerRoot = serverRoot;
            this.AccessCode = code;
		}

		public IDataService DataService { get; }

		public AccessLevel EditAccessLevel => AccessLevel.Edit;

		public AccessLevel ViewAccessLevel => AccessLevel.View;

		/// <summary>
		/// Recomputed from the session token's user permissions on every read, and raises no change
		/// notification of its own.
		/// </summary>
		public bool CanAccessEdit => Permissions.HasAccessPermission(ServerRoot.SessionToken.UserPermissions, AccessCode, AccessLevel.Edit);
	}
}
