/*
 * Builds the status text, error text and sign-in state shown for the PAMS server from a
 * ServerRoot. ViewLoaded subscribes to the root's PropertyChanged and to its Errors collection and
 * recalculates at once; ViewUnloaded removes both subscriptions, so the two calls must be paired.
 * Every recalculation goes through Update, which rewrites all bound properties, and each raises
 * PropertyChanged only when its value actually changes. Sign in and sign out do not touch the
 * session here; they publish events through the event aggregator for other code to handle.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class PamsServerStatusViewModel : NotificationObject
    {
        #region Constructors
        /// <summary>
        /// ServerRoot is fixed at construction, but handlers are attached only later, in
        /// ViewLoaded.
        /// </summary>
        public PamsServerStatusViewModel([Dependency] IEventAggregator eventAggregator, ServerRoot serverRoot)
        {
            _eventAggregator = eventAggregator;
            ServerRoot = serverRoot;
            SignOutCommand = new DelegateCommand(SignOut);
            SignInCommand = new DelegateCommand(SignIn);
            OpenIrisServerWebpageCommand = new DelegateCommand(ExecuteOpenIrisServerWebpage);
        }
        #endregion


        #region Fields
        readonly IEventAggregator _eventAggregator;
        bool _isEnabled;
        bool _isConnected;
        bool _isError;
        string _status = string.Empty;
        string _error = string.Empty;
        bool _canSignOut;
        bool _canSignIn;
        #endregion


        #region Commands
        public DelegateCommand SignOutCommand { get; }
        public DelegateCommand SignInCommand { get; }
        #endregion


        #region Methods
        public void ViewLoaded()
        {
            RegisterEventHandlers();
            Update();
        }
        
        
        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }


        private void RegisterEventHandlers()
        {
            ServerRoot.PropertyChanged += _serverRoot_PropertyChanged;
            ServerRoot.Errors.CollectionChanged += Errors_CollectionChanged;
        }
        
        
        private void UnregisterEventHandlers()
        {
            ServerRoot.PropertyChanged -= _serverRoot_PropertyChanged;
            ServerRoot.Errors.CollectionChanged -= Errors_CollectionChanged;
        }
        
        
        void Errors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Update();
        }
        
        
        void Update()
        {
            var status = new StringBuilder("PAMS Server");
            var error = new StringBuilder("PAMS Server error: ");

            // Enabled only when site settings exist and have a non-empty ServerUrl.
            IsEnabled = (ServerRoot.SiteSettings != null && !string.IsNullOrEmpty(ServerRoot.SiteSettings.ServerUrl));
            // CanSignOut and CanSignIn are always opposites: a token with a non-empty AccessToken
            // allows sign out, while a missing token or empty AccessToken allows sign in.
            CanSignOut = (ServerRoot.SessionToken != null && !string.IsNullOrEmpty(ServerRoot.SessionToken.AccessToken));
            CanSignIn = (ServerRoot.SessionToken == null || string.IsNullOrEmpty(ServerRoot.SessionToken.AccessToken));

            // For example, ServerUrl "host" gives the status "PAMS Server: host"; without site
            // settings the status stays "PAMS Server".
            if (ServerRoot.SiteSettings != null)
            {
                status.Append(": ");
                status.Append(ServerRoot.SiteSettings.ServerUrl);
            }

            // The branches are tested in order, so a recorded error outranks a missing token, and
            // a missing token outranks a disconnected push service.
            if (ServerRoot.Errors.Count > 0)
            {
                // Only the newest error, the last one in the collection, is shown. Its message and
                // each inner exception's message go on separate lines, so an outer "A" wrapping
                // "B" gives "PAMS Server error: A" followed by "B".
                Exception exception = ServerRoot.Errors[ServerRoot.Errors.Count - 1].Error;

                error.Append(exception.Message);
                while (exception.InnerException != null)
                {
                    error.AppendLine();
                    error.Append(exception.InnerException.Message);
                    exception = exception.InnerException;
                }

                IsConnected = false;
                IsError = true;
            }
            else if (ServerRoot.SessionToken == null)
            {
                // Having no token and no errors is shown as still connecting.
                status.AppendLine();
                status.Append("Connecting...");

                IsConnected = false;
            }
            else if (ServerRoot.SiteSettings != null && ServerRoot.SiteSettings.UsePushDataInterface && ServerRoot.IsPushDataServiceConnected == false)
            {
                // With the push data interface enabled, a disconnected push service marks the view
                // disconnected even though a session token exists.
                IsConnected = false;
            }
            else
            {
                // This is the only branch that sets IsError to false.
                IsConnected = true;
                IsError = false;
            }

            // Error always begins with its prefix, even when no error is recorded; IsError says
            // whether the text applies.
            Status = status.ToString();
            Error = error.ToString();
        }
        
        
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }
        
        
        void _serverRoot_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
            // After recalculating, SignOutCommand is told to query its CanExecute again.
            SignOutCommand.RaiseCanExecuteChanged();
        }


        void SignOut()
        {
            // Publishes a sign-out request carrying this view model; subscribers perform the
            // actual sign-out.
            _eventAggregator.GetEvent<SignOutEvent>().Publish(new SignOutEventArgs(this));
        }


        void SignIn()
        {
            _eventAggregator.GetEvent<SignInEvent>().Publish(new SignInEventArgs(this));
        }


        private void ExecuteOpenIrisServerWebpage()
        {
            try
            {
                // The address is built from ServerUrl with the http scheme and port 8080. Any
                // failure, including missing site settings, is caught and shown in a message box.
                Process.Start("http://" + ServerRoot.SiteSettings.ServerUrl + ":8080");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open Iris Server webpage: " + ex.Message);
            }
        }
        #endregion


        #region Interface
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }


        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (value != _isConnected)
                {
                    _isConnected = value;
                    RaisePropertyChanged("IsConnected");
                }
            }
        }


        public string Status
        {
            get { return _status; }
            set
            {
                if (value != _status)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }


        public string Error
        {
            get { return _error; }
            set
            {
                if (value != _error)
                {
                    _error = value;
                    RaisePropertyChanged("Error");
                }
            }
        }


        public bool IsError
        {
            get { return _isError; }
            set
            {
                if (value != _isError)
                {
                    _isError = value;
                    RaisePropertyChanged("IsError");
                }
            }
        }


        public ServerRoot ServerRoot { get; }


        public bool CanSignOut 
        {
            get { return _canSignOut; }
            set
            {
                if (value != _canSignOut)
                {
                    _canSignOut = value;
                    RaisePropertyChanged("CanSignOut");
                }
            }
        }


        public bool CanSignIn
        {
            get { return _canSignIn; }
            set
            {
                if (value != _canSignIn)
                {
                    _canSignIn = value;
                    RaisePropertyChanged("CanSignIn");
                }
            }
        }


        public DelegateCommand OpenIrisServerWebpageCommand { get; }
        #endregion
    }
}
