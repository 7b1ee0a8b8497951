using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// A master entity of the PAMS application that has an identity
    /// </summary>
    public abstract class ListEntityBase : MasterEntityBase
    {
        /// <summary>
        /// Called when <see cref="Name"/> has changed.
        /// </summary>
        protected virtual void OnNameChanged()
        { }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((ListEntityBase) target)._name = _name;
            ((ListEntityBase) target)._code = _code;
            base.CopyTo(target);
        }

        /// <summary>
        /// The name of the element. The name is unique among all entities of the same type in the database where it is used.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnNameChanged();
                    OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// Something that is ushared with the device, so it is indentified by this code. Same as Name for most devices...
        /// </summary>
        public string Code
        {
            get { return _code; }
            set
            {
                if (value != _code)
                {
                    _code = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Code"));
                }
            }
        }

        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate(string columnName = "")
        {
            if (string.IsNullOrEmpty(columnName) || columnName == "Name")
            {
                if (string.IsNullOrWhiteSpace(Name))
                    return "Invalid name";
            }

            return string.Empty;
        }

        private string _name = string.Empty;
        private string _code = string.Empty;
    }
}
