/*
 * Base for entities identified by a 64-bit Id: it reads the Id from an XML id attribute, writes it
 * to sync XML only when nonzero, and copies itself with a shallow MemberwiseClone.
 */
using System;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Data;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public abstract class DataEntityBase : IUpdateable
    {
        public static readonly DateTime UtcMinValue = new DateTime(0, DateTimeKind.Utc);

        public Int64 Id { get; set; }

        public virtual DataEntityBase DeepCopy()
        {
            return this.MemberwiseClone() as DataEntityBase;
        }

        internal virtual void FromXElement(XElement xelm)
        {
            // The explicit long cast on XAttribute throws if the id attribute is absent.
            this.Id = (Int64)xelm.Attribute("id");
        }

        public virtual void ToSyncXElement(SyncXElement xelm)
        {
            if (this.Id != 0)
            {
                xelm.AddAttribute("id", this.Id);
            }
        }
    }
}
