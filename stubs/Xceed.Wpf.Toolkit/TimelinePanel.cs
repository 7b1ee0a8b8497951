// Stand-in for Xceed's TimelinePanel: lays each child out horizontally at the point its attached Date takes
// between BeginDate (left edge) and EndDate (right edge), at the child's own width and the panel's height.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.Primitives")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// In this stub every child sits at the top at the panel's full height, and overlapping
    /// children are drawn over each other, unlike Xceed's TimelinePanel, whose Orientation and
    /// OverlapBehavior properties choose the axis and stack overlapping children.
    /// </summary>
    public class TimelinePanel : Panel
    {
        public static readonly DependencyProperty BeginDateProperty = DependencyProperty.Register(
            nameof(BeginDate), typeof(DateTime), typeof(TimelinePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register(
            nameof(EndDate), typeof(DateTime), typeof(TimelinePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty DateProperty = DependencyProperty.RegisterAttached(
            "Date", typeof(DateTime), typeof(TimelinePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        // Where a child ends; the child then spans from Date to DateEnd (DateTime.MaxValue: to EndDate).
        public static readonly DependencyProperty DateEndProperty = DependencyProperty.RegisterAttached(
            "DateEnd", typeof(DateTime), typeof(TimelinePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static DateTime GetDateEnd(DependencyObject element) => (DateTime)element.GetValue(DateEndProperty);

        public static void SetDateEnd(DependencyObject element, DateTime value) => element.SetValue(DateEndProperty, value);

        public DateTime BeginDate
        {
            get { return (DateTime)GetValue(BeginDateProperty); }
            set { SetValue(BeginDateProperty, value); }
        }

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }

        public static DateTime GetDate(DependencyObject element) => (DateTime)element.GetValue(DateProperty);

        public static void SetDate(DependencyObject element, DateTime value) => element.SetValue(DateProperty, value);

        protected override Size MeasureOverride(Size availableSize)
        {
            double height = 0;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                height = Math.Max(height, child.DesiredSize.Height);
            }
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            long span = (EndDate - BeginDate).Ticks;
            foreach (UIElement child in InternalChildren)
            {
                double x = span <= 0 ? 0 : (GetDate(child) - BeginDate).Ticks * finalSize.Width / span;
                double width = child.DesiredSize.Width;
                DateTime end = GetDateEnd(child);
                if (span > 0 && end != DateTime.MinValue)
                    width = Math.Max(width, ((end > EndDate ? EndDate : end) - BeginDate).Ticks * finalSize.Width / span - x);
                child.Arrange(new Rect(x, 0, width, finalSize.Height));
            }
            return finalSize;
        }
    }
}
