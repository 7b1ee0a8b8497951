using System;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    /// <summary>
    /// Utilities to build new XElements easily - 
    /// There is no specific information in here, if it's PAMS flavored we
    /// should ratchet it up a couple of levels.
    /// </summary>
    public class SyncXElement : XElement
    {
        /// <summary>
        /// Default consructor.
        /// </summary>
        public SyncXElement()
            : base("dummyname")
        {
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, ushort value)
        {
            this.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, int value)
        {
            this.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, int? value)
        {
            if (value.HasValue)
                this.Add(new XAttribute(name, value.Value));
            else
                this.Add(new XAttribute(name, string.Empty));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, long value)
        {
            this.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, string value)
        {
            if (value == null) throw new ArgumentNullException("value", "null string value not supported");
            this.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, double value)
        {
            this.Add(new XAttribute(name, value));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, double? value)
        {
            if (value.HasValue)
                this.Add(new XAttribute(name, value.Value));
            else
                this.Add(new XAttribute(name, string.Empty));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, bool? value)
        {
            if (value.HasValue)
                this.Add(new XAttribute(name, value.Value ? SyncClient.TrueString : SyncClient.FalseString));
            else
                this.Add(new XAttribute(name, string.Empty));
        }

        /// <summary>
        /// Add a value to the attributes list.
        /// </summary>
        /// <param name="name">Attribute name</param>
        /// <param name="value">Attribute value</param>
        public void AddAttribute(string name, DateTime? value)
        {
            string formatted = value.HasValue ? value.Value.ToString("o") : string.Empty;
            this.Add(new XAttribute(name, formatted));
        }

        public void AddAttributeAsMilliseconds(string name, TimeSpan? value)
        {
            if (value.HasValue)
                this.Add(new XAttribute(name, (long)value.Value.TotalMilliseconds));
            else
                this.Add(new XAttribute(name, string.Empty));
        }
    }
}
