using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping
{
    /// <summary>
    /// This class wraps the DataGridGroupDescription so that it can be bound to a button and used to
    /// group the data grid by a property
    /// </summary>
    public class GroupByProperty : NotificationObject
    {
        private DataGridGroupDescription _groupDescription;
        private ObservableCollection<GroupDescription> _contextGroupDescriptions;


        private string _propertyName;
        private string _displayname;
        private bool _isGrouped;

        public GroupByProperty(ObservableCollection<GroupDescription> groupDescriptions, GroupDescription gd, string displayName)
        {
            // The context group descriptions are all of the groies that have been selected, they are used to 
            // detemine the selected state of the radio buttons later
            _contextGroupDescriptions = groupDescriptions;

            if (gd != null)
            {
                _groupDescription = (DataGridGroupDescription)gd;
                _propertyName = _groupDescription.PropertyName;
            }

            _displayname = displayName;

            // Watch for the context group descriptions to change so that the UI can be kept up to date
            // in relation to the state of the radio buttons
            _contextGroupDescriptions.CollectionChanged += _contextGroupDescriptions_CollectionChanged;
        }

        /// <summary>
        /// Updates the IsGrouped property to all GroupByProperty instances
        /// </summary>
        void _contextGroupDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && e.OldItems.Contains(_groupDescription))
            {
                _isGrouped = false;
            }

            if (e.NewItems != null && e.NewItems.Contains(_groupDescription))
            {
                _isGrouped = true;
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _isGrouped = false;
            }

            RaisePropertyChanged("IsGrouped");
            RaisePropertyChanged("Value");
        }


        /// <summary>
        /// This property is bound to the "IsChecked" property of a radio button and it will be true if 
        /// it contains a list of the property names that have been grouped (i.e. the Fleet_No property has been
        /// added to the context group description collection by clicking on the associated radio button)
        /// </summary>
        public bool Value
        {
            get
            {
                return _groupDescription != null && _contextGroupDescriptions.Any(g => (g as DataGridGroupDescription).PropertyName == _groupDescription.PropertyName);
            }
            set
            {
                //Check if clearing Grouping button was clicked, which should be processed for all differently
                if (_groupDescription == null)
                {
                    // Clear all grouping
                    _contextGroupDescriptions.Clear();
                }
                else
                {
                    if (value != Value)
                    {
                        // If the value is different from the current grouping value then
                        // either remove or add the group description associated with this button's instance
                        if (value)
                        {
                            _contextGroupDescriptions.Add(_groupDescription);
                        }
                        else
                        {
                            _contextGroupDescriptions.Remove(_groupDescription);
                        }

                        RaisePropertyChanged("PropertyName");
                    }
                }
            }
        }



        public ObservableCollection<GroupDescription> ContextGroupDescription
        {
            get
            {
                return _contextGroupDescriptions;
            }
            set
            {
                if (_contextGroupDescriptions != null)
                    _contextGroupDescriptions.CollectionChanged -= _contextGroupDescriptions_CollectionChanged;
                _contextGroupDescriptions = value;
                if (_contextGroupDescriptions != null)
                    _contextGroupDescriptions.CollectionChanged += _contextGroupDescriptions_CollectionChanged;
            }
        }

        /// <summary>
        /// This is the name of the property that will be used to group by
        /// </summary>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }

        /// <summary>
        /// This is the name that will appear on the GUI for this grouping
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayname;
            }
            set
            {
                _displayname = value;
            }
        }

        public bool IsGrouped
        {
            get
            {
                return _isGrouped;
            }
            set
            {
                _isGrouped = value;
            }
        }

        public DataGridGroupDescription GroupDescription
        {
            get
            {
                return _groupDescription;
            }
        }
    }
}
