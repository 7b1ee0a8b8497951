/*
 * Wraps a Rule so a business rule can be handled as a named list entity. Ordinal reads and writes
 * the wrapped Rule directly, and serialisation first copies Id, IsEnabled, Name and Code into the
 * Rule and then lets it write the element.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>A business rule.</summary>
    public abstract class RuleBase : ListEntityBase
    {
        #region Construction

        internal RuleBase(RuleType ruleType)
        {
            _rule = new Rule { RuleType = ruleType };
        }

        /// <summary>
        /// Copies the rule's fields onto the entity; Name and Code go through their setters, so
        /// both are marked for output.
        /// </summary>
        internal RuleBase(Rule rule)
        {
            _rule = rule;
            Id = rule.Id;
            IsEnabled = rule.IsEnabled;
            Name = rule.Name;
            Code = rule.Code;
            UtcLastModified = rule.UtcLastModified;
        }


        #endregion

        #region Accessors

        private Rule _rule;

        internal Rule Rule { get { return _rule; } }

        #endregion

        #region Public Properties

        /// <summary>
        /// The execution order amongst the collection of rules. Rules of the same type with lower ordinal values are 
        /// executed first.
        /// </summary>
        public int Ordinal
        {
            get { return _rule.Ordinal; }
            set { _rule.Ordinal = value; }
        }
        #endregion
        
        public override MasterEntityBase DeepCopy()
        {
            var rb = base.DeepCopy() as RuleBase;
            rb._rule = _rule.DeepCopy();

            return rb;
        }
        #region Information

        public override void ToSyncXElement(SyncXElement xelm)
        {
            // Copied here so edits made after construction reach the Rule; the Rule, not the base
            // class, writes xelm.
            _rule.Id = Id;
            _rule.IsEnabled = IsEnabled;
            _rule.Name = Name;
            _rule.Code = Code;
            _rule.ToSyncXElement(xelm);
        } 

        #endregion
    }
}
