using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Selection within a collection: a plain click selects only the given items; with Ctrl or Shift
    /// held, the selection is extended (Select) or the item toggled (ToggleSelect).
    /// </summary>
    public static class SelectionHelper
    {
        public static void Select<T>(this T item, IEnumerable<T> all) where T : ISelectable => Select(new[] { item }, all);

        public static void Select<T>(IEnumerable<T> items, IEnumerable<T> all) where T : ISelectable
        {
            var selection = items.ToList();
            if (!IsExtending())
            {
                foreach (var other in all.Except(selection).ToList())
                    other.IsSelected = false;
            }
            foreach (var item in selection)
                item.IsSelected = true;
        }

        public static void ToggleSelect<T>(this T item, IEnumerable<T> all) where T : ISelectable
        {
            if (IsExtending())
                item.IsSelected = !item.IsSelected;
            else
                Select(item, all);
        }

        public static void Deselect<T>(this IEnumerable<T> all) where T : ISelectable
        {
            foreach (var item in all.ToList())
                item.IsSelected = false;
        }

        private static bool IsExtending() => (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;
    }
}
