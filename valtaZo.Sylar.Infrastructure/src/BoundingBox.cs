using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// A map-aligned box: the upper left corner has the smallest easting and the largest northing, the
    /// lower right corner the largest easting and the smallest northing. A new box is empty (not
    /// initialized) until a corner is set or something is added to it.
    /// </summary>
    public class BoundingBox : INotifyPropertyChanged
    {
        private Point _upperLeft;
        private Point _lowerRight;
        private bool _isInitialized;

        public BoundingBox()
        {
        }

        public BoundingBox(double x1, double y1, double x2, double y2)
            : this(new Point(x1, y1), new Point(x2, y2))
        {
        }

        public BoundingBox(Point upperLeft, Point lowerRight)
        {
            _upperLeft = upperLeft;
            _lowerRight = lowerRight;
            _isInitialized = true;
        }

        public static BoundingBox Empty => new BoundingBox();

        public bool IsInitialized => _isInitialized;

        public Point UpperLeft
        {
            get => _upperLeft;
            set { _upperLeft = value; _isInitialized = true; OnPropertyChanged(nameof(UpperLeft)); }
        }

        public Point LowerRight
        {
            get => _lowerRight;
            set { _lowerRight = value; _isInitialized = true; OnPropertyChanged(nameof(LowerRight)); }
        }

        // An empty box is saved without corners, so it is read back empty.
        public bool ShouldSerializeUpperLeft() => IsInitialized;
        public bool ShouldSerializeLowerRight() => IsInitialized;

        public double Width => IsInitialized ? _lowerRight.X - _upperLeft.X : 0;

        public double Height => IsInitialized ? _upperLeft.Y - _lowerRight.Y : 0;

        public Point Center => new Point((_upperLeft.X + _lowerRight.X) / 2, (_upperLeft.Y + _lowerRight.Y) / 2);

        public double Area => IsValid ? Width * Height : 0;

        /// <summary>
        /// Initialized, with finite corners in the right order.
        /// </summary>
        public bool IsValid => IsInitialized && Width >= 0 && Height >= 0 && !double.IsInfinity(Width) && !double.IsInfinity(Height);

        public static BoundingBox FromRect(Rect rect) => new BoundingBox(rect.Left, rect.Bottom, rect.Right, rect.Top);

        /// <summary>
        /// The box, centred on the origin, around a width by height rectangle turned by <paramref name="rotation"/> degrees.
        /// </summary>
        public static BoundingBox FromtWidthHeightRotation(double width, double height, double rotation)
        {
            var angle = rotation * Math.PI / 180;
            var w = Math.Abs(width * Math.Cos(angle)) + Math.Abs(height * Math.Sin(angle));
            var h = Math.Abs(width * Math.Sin(angle)) + Math.Abs(height * Math.Cos(angle));
            return new BoundingBox(-w / 2, h / 2, w / 2, -h / 2);
        }

        public void Union(double x, double y)
        {
            if (IsInitialized)
            {
                _upperLeft = new Point(Math.Min(_upperLeft.X, x), Math.Max(_upperLeft.Y, y));
                _lowerRight = new Point(Math.Max(_lowerRight.X, x), Math.Min(_lowerRight.Y, y));
            }
            else
            {
                _upperLeft = _lowerRight = new Point(x, y);
                _isInitialized = true;
            }
            OnPropertyChanged(nameof(UpperLeft));
            OnPropertyChanged(nameof(LowerRight));
        }

        public void Union(Point point) => Union(point.X, point.Y);

        /// <summary>
        /// Grows to include <paramref name="box"/>; a missing or empty box adds nothing.
        /// </summary>
        public void Union(BoundingBox box)
        {
            if (box == null || !box.IsInitialized) return;
            Union(box.UpperLeft);
            Union(box.LowerRight);
        }

        public void Union(IEnumerable<BoundingBox> boxes)
        {
            foreach (var box in boxes)
                Union(box);
        }

        public bool Contains(double x, double y) =>
            IsInitialized && x >= _upperLeft.X && x <= _lowerRight.X && y >= _lowerRight.Y && y <= _upperLeft.Y;

        public bool Contains(Point point) => Contains(point.X, point.Y);

        public bool IntersectsWith(BoundingBox box) =>
            IsInitialized && box.IsInitialized &&
            box._upperLeft.X <= _lowerRight.X && box._lowerRight.X >= _upperLeft.X &&
            box._lowerRight.Y <= _upperLeft.Y && box._upperLeft.Y >= _lowerRight.Y;

        /// <summary>
        /// The overlap of both boxes, empty when they do not overlap.
        /// </summary>
        public BoundingBox Intersect(BoundingBox box)
        {
            if (!IntersectsWith(box)) return new BoundingBox();
            return new BoundingBox(
                Math.Max(_upperLeft.X, box._upperLeft.X), Math.Min(_upperLeft.Y, box._upperLeft.Y),
                Math.Min(_lowerRight.X, box._lowerRight.X), Math.Max(_lowerRight.Y, box._lowerRight.Y));
        }

        /// <summary>
        /// Scales the width and height by the factors, keeping the centre.
        /// </summary>
        public void InflateRelative(double widthFactor, double heightFactor)
        {
            var center = Center;
            var halfWidth = Width * widthFactor / 2;
            var halfHeight = Height * heightFactor / 2;
            UpperLeft = new Point(center.X - halfWidth, center.Y + halfHeight);
            LowerRight = new Point(center.X + halfWidth, center.Y - halfHeight);
        }

        public override string ToString() => IsInitialized ? $"{_upperLeft}; {_lowerRight}" : "Empty";

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
