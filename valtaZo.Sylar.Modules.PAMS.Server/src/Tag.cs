using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// A tag of a tag set (for instance a defect report action), arranged in a tree.
    /// </summary>
    public class Tag : TreeStructuredEntityBase<Tag>
    {
        private Tagset _tagset;

        public override void CopyTo(object target)
        {
            ((Tag)target).Tagset = _tagset;
            base.CopyTo(target);
        }

        public Tagset Tagset
        {
            get { return _tagset; }
            set
            {
                if (value != _tagset)
                {
                    _tagset = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Tagset)));
                }
            }
        }
    }
}
