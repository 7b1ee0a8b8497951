using System.Collections;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// The list collection view the views sort, group and filter their lists with.
    /// </summary>
    public class ListCollectionViewEx : ListCollectionView
    {
        public ListCollectionViewEx(IList list)
            : base(list)
        {
        }
    }
}
