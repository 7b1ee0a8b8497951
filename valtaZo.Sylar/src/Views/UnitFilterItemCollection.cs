/*
 * Observable list of per-category unit filter items, given its own named type.
 */
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Views
{
    internal class UnitFilterItemCollection : ObservableCollection<UnitFilterItemViewModel>
    {
    }
}
