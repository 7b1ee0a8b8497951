/*
 * Shows load-cycle statistics as a tree in which each node sums count, error count, tonnes and bcm
 * from its children. Leaf nodes compute these values from a filtered, sorted view of the shared
 * cycle collection. The code-behind forwards Loaded and Unloaded to the view model and turns mouse
 * gestures on a cycle into activation or highlighting. Highlighting sets the same
 * HighlightedObject that the map overlay redraws on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    internal partial class LoadCycleHistoryStatsView
    {
        public LoadCycleHistoryStatsView()
        {
            InitializeComponent();
            Loaded += LoadCycleHistoryStatsView_Loaded;
            Unloaded += LoadCycleHistoryStatsView_Unloaded;
        }

        private void LoadCycleHistoryStatsView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void LoadCycleHistoryStatsView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void LoadCycle_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Marking the release as handled stops it from bubbling to ancestor elements.
            e.Handled = true;
        }

        private void LoadCycle_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext becomes the command parameter and the element
            // becomes the target; a DataContext that is not a cycle passes null.
            ActivateCommand.Execute((sender as FrameworkElement).DataContext as TruckLoadCycle, sender as IInputElement);
            e.Handled = true;
        }

        private void ISelectable_MouseEnter(object sender, RoutedEventArgs e)
        {
            // Sets the shared highlight, so the map overlay enlarges the same cycle. Leaving
            // clears it regardless of what else had set it.
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as ISelectable;
        }

        private void ISelectable_MouseLeave(object sender, RoutedEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        [Dependency]
        public LoadCycleHistoryStatsViewModel Model
        {
            get { return DataContext as LoadCycleHistoryStatsViewModel; }
            set { DataContext = value; }
        }
    }

    internal class LoadCycleHistoryStatsTreeNode : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        private string _header;
        private int _count;
        private int _errorCount;
        private double _totalTons;
        private double _totalBcm;

        /// <summary>
        /// Works post-order: each child updates first and then its totals are summed, so one call
        /// on the root refreshes the whole tree. Children must be non-null here, or the foreach
        /// throws.
        /// </summary>
        public virtual void Update()
        {
            var count = 0;
            var errorCount = 0;
            var totalTons = 0.0;
            var totalBcm = 0.0;

            foreach (var child in Children)
            {
                child.Update();
                count += child.Count;
                errorCount += child.ErrorCount;
                totalTons += child.TotalTons;
                totalBcm += child.TotalBcm;
            }

            Count = count;
            ErrorCount = errorCount;
            TotalTons = totalTons;
            TotalBcm = totalBcm;
        }

        public string Header
        {
            get { return _header; }
            set
            {
                if (value != _header)
                {
                    _header = value;
                    RaisePropertyChanged("Header");
                }
            }
        }
        public int Count
        {
            get { return _count; }
            set
            {
                if (value != _count)
                {
                    _count = value;
                    RaisePropertyChanged("Count");
                    RaisePropertyChanged("DataQuality");
                }
            }
        }
        public int ErrorCount
        {
            get { return _errorCount; }
            set
            {
                if (value != _errorCount)
                {
                    _errorCount = value;
                    RaisePropertyChanged("ErrorCount");
                    RaisePropertyChanged("DataQuality");
                }
            }
        }
        /// <summary>
        /// Share of error-free cycles: 20 cycles with 3 errors give 0.85, and an empty node reports
        /// 1. The Count and ErrorCount setters raise its change notification.
        /// </summary>
        public double DataQuality
        {
            get { return Count > 0 ? (Count - ErrorCount) / (double)Count : 1; }
        }
        public double TotalTons
        {
            get { return _totalTons; }
            set
            {
                if (value != _totalTons)
                {
                    _totalTons = value;
                    RaisePropertyChanged("TotalTons");
                }
            }
        }
        public double TotalBcm
        {
            get { return _totalBcm; }
            set
            {
                if (value != _totalBcm)
                {
                    _totalBcm = value;
                    RaisePropertyChanged("TotalBcm");
                }
            }
        }
        public LoadCycleHistoryStatsTreeNode[] Children { get; set; }
    }

    internal class LoadCycleHistoryStatsLeafNode : LoadCycleHistoryStatsTreeNode
    {
        public LoadCycleHistoryStatsLeafNode(ObservableCollection<TruckLoadCycle> baseCollection, Func<TruckLoadCycle, bool> filter)
        {
            // A cycle passes when it is enabled and shown for its device unit (or has no device)
            // or for its loader unit, when it matches the caller's filter, and when its time has
            // been reached.
            LoadCycles = new ListCollectionViewEx(baseCollection)
            {
                Filter = o =>
                {
                    var l = o as TruckLoadCycle;

                    if (l != null
                        && l.IsEnabled
                        && ((l.Device == null || (l.Device.Unit != null && l.Device.Unit.ShowRelatedData))
                            || (l.Loader != null && l.Loader.Unit != null && l.Loader.Unit.ShowRelatedData))
                        && filter(l))
                    {
                        // Uses the latest known time: end, else load, else start. A cycle with
                        // none of these gets MinValue and so always passes the time test.
                        var l_time = l.UtcEnd ?? l.UtcLoad ?? l.UtcStart ?? DateTime.MinValue;
                        return (l_time <= Root.Instance.MaximumUtcDisplayTime);
                    }

                    return false;
                }
            };

            // Orders the leaf's cycles by load time, earliest first.
            LoadCycles.SortDescriptions.Add(new System.ComponentModel.SortDescription("UtcLoad", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Replaces the tree sum entirely; Children is not read for a leaf.
        /// </summary>
        public override void Update()
        {
            // The filter reads values outside the collection, such as the display time and unit
            // visibility. Refresh re-evaluates it so the totals below reflect those current
            // values.
            LoadCycles.Refresh();

            var count = 0;
            var errorCount = 0;
            var totalTons = 0.0;
            var totalBcm = 0.0;

            foreach (TruckLoadCycle l in LoadCycles)
            {
                count++;
                if (!string.IsNullOrEmpty(l.Error))
                {
                    errorCount++;
                }
                // Missing tonnage counts as zero. Volume is added only for a material with
                // positive density, for example 60 t at 2.0 gives 30 bcm, so cycles without
                // material count toward tonnes but not toward bcm.
                totalTons += l.Tonnage ?? 0;
                if (l.Material != null && l.Material.Density > 0)
                {
                    totalBcm += l.Tonnage.GetValueOrDefault() / l.Material.Density;
                }
            }

            Count = count;
            ErrorCount = errorCount;
            TotalTons = totalTons;
            TotalBcm = totalBcm;
        }

        public System.ComponentModel.ICollectionView LoadCycles { get; internal set; }
    }
}
