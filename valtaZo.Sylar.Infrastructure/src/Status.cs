using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// A piece of work reported on the status bar (see <see cref="IStatusService"/>), from its start until it is
    /// finished (or disposed).
    /// </summary>
    public class Status : INotifyPropertyChanged, IDisposable
    {
        private string _message;
        private string _additionalInfo;
        private string _epilog;
        private object _cursor; // a Cursor; kept as object so that the class loads without PresentationCore
        private bool _finished;
        private DateTime _start = DateTime.Now;
        private DateTime _end;

        public Status(object owner)
        {
        }

        public string Message { get => _message; set => Set(ref _message, value); }
        public string AdditionalInfo { get => _additionalInfo; set => Set(ref _additionalInfo, value); }

        /// <summary>
        /// The message left on the status bar when this finishes.
        /// </summary>
        public string Epilog { get => _epilog; set => Set(ref _epilog, value); }

        public Cursor Cursor { get => (Cursor)_cursor; set => Set(ref _cursor, value); }
        public DateTime Start { get => _start; set => Set(ref _start, value); }

        public TimeSpan Elapsed => (_finished ? _end : DateTime.Now) - _start;

        public bool Finished
        {
            get => _finished;
            set
            {
                if (value == _finished) return;
                _end = DateTime.Now;
                Set(ref _finished, value);
            }
        }

        public void Finish() => Finished = true;

        public void Finish(string epilog)
        {
            Epilog = epilog;
            Finished = true;
        }

        public void Dispose()
        {
            if (!_finished)
                Finished = true;
        }

        public override string ToString() => string.IsNullOrEmpty(_additionalInfo) ? _message : _message + " (" + _additionalInfo + ")";

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
