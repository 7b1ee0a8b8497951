/*
 * Holds the lookup keys that code and XAML share to find brushes, styles, icons and templates in
 * WPF resource dictionaries. Most keys are ComponentResourceKey objects built from typeof(string)
 * and an id, which match a dictionary entry only when both the type and the id are equal; a few
 * are plain strings, which match only an entry whose x:Key is that same text. The keys fall into
 * general, Dashboard, Hud, Stats and legacy skin groups, and the Diagnostics group reuses the
 * Dashboard key objects instead of making new ones, so both names reach the same resource.
 */
using valtaZo.Sylar;
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Fields are static readonly because a ComponentResourceKey is an object and cannot be a C#
    /// constant; the type's static initializer sets them once, in the order they are written.
    /// </summary>
    public static class ResourceKeys
    {
        /// <summary>
        /// ComponentResourceKey equality compares both the type and the id, so a key built
        /// elsewhere from typeof(string) and "ApplicationIcon" finds the same entry, while one with
        /// the same id but another type does not.
        /// </summary>
        public static readonly ResourceKey ApplicationIconKey = new ComponentResourceKey(typeof(string), "ApplicationIcon");
        public static readonly ResourceKey WindowBackgroundBrushKey = new ComponentResourceKey(typeof(string), "WindowBackgroundBrush");
        public static readonly ResourceKey InformationBrushKey = new ComponentResourceKey(typeof(string), "InformationBrush");
        public static readonly ResourceKey OkBrushKey = new ComponentResourceKey(typeof(string), "OkBrush");
        public static readonly ResourceKey WarningBrushKey = new ComponentResourceKey(typeof(string), "WarningBrush");
        public static readonly ResourceKey ErrorBrushKey = new ComponentResourceKey(typeof(string), "ErrorBrush");
        public static readonly ResourceKey ErrorIconBrushKey = new ComponentResourceKey(typeof(string), "ErrorIconBrush");
        /// <summary>
        /// These three keys name resources by id only; what kind of object each entry holds is
        /// decided by the dictionary that defines it, so code reading them must cast the found
        /// value to that type.
        /// </summary>
        public static readonly ResourceKey UnitBrushArrayKey = new ComponentResourceKey(typeof(string), "UnitBrushArray");
        public static readonly ResourceKey MaterialBrushArrayKey = new ComponentResourceKey(typeof(string), "MaterialBrushArray");
        public static readonly ResourceKey WasteBrushArrayKey = new ComponentResourceKey(typeof(string), "WasteBrushArray");
        /// <summary>
        /// The id here is "ViewIcon", not "ViewIconBrush"; lookups go by the id, so the dictionary
        /// entry must use that string, and renaming the field changes nothing about which resource
        /// is found.
        /// </summary>
        public static readonly ResourceKey ViewIconBrushKey = new ComponentResourceKey(typeof(string), "ViewIcon");
        public static readonly ResourceKey SettingsIconBrushKey = new ComponentResourceKey(typeof(string), "SettingsIcon");
        /// <summary>
        /// HelpIconBrushKey finds the entry whose id is "InformationIcon"; the field name and the
        /// id do not match, and only the id counts.
        /// </summary>
        public static readonly ResourceKey HelpIconBrushKey = new ComponentResourceKey(typeof(string), "InformationIcon");
        /// <summary>
        /// UnitToolTipKey and UnitContextMenuKey are plain strings, so they match entries declared
        /// with x:Key set to that text; a ComponentResourceKey with the same id would not match
        /// such an entry, and these strings would not match a ComponentResourceKey entry.
        /// </summary>
        public static readonly string UnitToolTipKey = "UnitToolTip";
        public static readonly string UnitContextMenuKey = "UnitContextMenu";
        public static readonly ResourceKey HyperlinkStyleKey = new ComponentResourceKey(typeof(string), "HyperlinkStyle");
        public static readonly ResourceKey ImageStyleKey = new ComponentResourceKey(typeof(string), "ImageStyle");
        public static readonly ResourceKey WindowDialogStyleKey = new ComponentResourceKey(typeof(string), "WindowDialogStyle");
        /// <summary>
        /// The 5 and 10 in these names are part of the ids only; the actual margin value comes from
        /// whatever the matching dictionary entry holds.
        /// </summary>
        public static readonly ResourceKey MarginStandard5 = new ComponentResourceKey(typeof(string), "MarginStandard5");
        public static readonly ResourceKey MarginStandard10 = new ComponentResourceKey(typeof(string), "MarginStandard10");

        // Dashboard Theme...
        public static readonly ResourceKey DashboardTextBrushKey = new ComponentResourceKey(typeof(string), "DashboardTextBrush");
        public static readonly ResourceKey DashboardPanelBrushKey = new ComponentResourceKey(typeof(string), "DashboardPanelBrush");
        /// <summary>
        /// DashboardBorderBrushKey uses the id "DashboardPanelBorderBrush", so the XAML entry must
        /// carry that id; DiagnosticsBorderBrushKey further down points at this same object.
        /// </summary>
        public static readonly ResourceKey DashboardBorderBrushKey = new ComponentResourceKey(typeof(string), "DashboardPanelBorderBrush");
        public static readonly ResourceKey DashboardPanelStyleKey = new ComponentResourceKey(typeof(string), "DashboardPanelStyle");
        public static readonly ResourceKey DashboardButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardButtonStyle");
        public static readonly ResourceKey DashboardCheckBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardCheckBoxStyle");
        public static readonly ResourceKey DashboardComboBoxItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardComboBoxItemStyle");
        public static readonly ResourceKey DashboardComboBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardComboBoxStyle");
        /// <summary>
        /// The DatePicker, Hyperlink, tool bar and data grid keys in this group have no Diagnostics
        /// alias below, so only the Dashboard name reaches them.
        /// </summary>
        public static readonly ResourceKey DashboardDatePickerStyleKey = new ComponentResourceKey(typeof(string), "DashboardDatePickerStyle");
        public static readonly ResourceKey DashboardExpanderStyleKey = new ComponentResourceKey(typeof(string), "DashboardExpanderStyle");
        public static readonly ResourceKey DashboardGridSplitterStyleKey = new ComponentResourceKey(typeof(string), "DashboardGridSplitterStyle");
        public static readonly ResourceKey DashboardGroupBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardGroupBoxStyle");
        public static readonly ResourceKey DashboardHyperlinkStyleKey = new ComponentResourceKey(typeof(string), "DashboardHyperlinkStyle");
        public static readonly ResourceKey DashboardLabelStyleKey = new ComponentResourceKey(typeof(string), "DashboardLabelStyle");
        public static readonly ResourceKey DashboardListBoxItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardListBoxItemStyle");
        public static readonly ResourceKey DashboardListBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardListBoxStyle");
        public static readonly ResourceKey DashboardListViewItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardListViewItemStyle");
        public static readonly ResourceKey DashboardListViewStyleKey = new ComponentResourceKey(typeof(string), "DashboardListViewStyle");
        public static readonly ResourceKey DashboardMenuStyleKey = new ComponentResourceKey(typeof(string), "DashboardMenuStyle");
        public static readonly ResourceKey DashboardMenuItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardMenuItemStyle");
        public static readonly ResourceKey DashboardPasswordBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardPasswordBoxStyle");
        public static readonly ResourceKey DashboardProgressBarStyleKey = new ComponentResourceKey(typeof(string), "DashboardProgressBarStyle");
        public static readonly ResourceKey DashboardRadioButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardRadioButtonStyle");
        public static readonly ResourceKey DashboardRepeatButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardRepeatButtonStyle");
        public static readonly ResourceKey DashboardRichTextBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardRichTextBoxStyle");
        public static readonly ResourceKey DashboardSeparatorStyleKey = new ComponentResourceKey(typeof(string), "DashboardSeparatorStyle");
        public static readonly ResourceKey DashboardScrollBarStyleKey = new ComponentResourceKey(typeof(string), "DashboardScrollBarStyle");
        /// <summary>
        /// A plain string key among ComponentResourceKey neighbours, and its text
        /// "NuclearScrollViewer" does not follow the Dashboard naming of the ids around it; an
        /// entry must be keyed with exactly this string to be found.
        /// </summary>
        public static readonly string DashboardScrollViewerStyleKey = "NuclearScrollViewer";
        public static readonly ResourceKey DashboardSliderStyleKey = new ComponentResourceKey(typeof(string), "DashboardSliderStyle");
        public static readonly ResourceKey DashboardTabControlStyleKey = new ComponentResourceKey(typeof(string), "DashboardTabControlStyle");
        public static readonly ResourceKey DashboardTabItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardTabItemStyle");
        public static readonly ResourceKey DashboardToggleButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardToggleButtonStyle");
        public static readonly ResourceKey DashboardTreeViewItemStyleKey = new ComponentResourceKey(typeof(string), "DashboardTreeViewItemStyle");
        public static readonly ResourceKey DashboardTreeViewStyleKey = new ComponentResourceKey(typeof(string), "DashboardTreeViewStyle");
        public static readonly ResourceKey DashboardTextBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardTextBoxStyle");
        public static readonly ResourceKey DashboardToolBarButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarButtonStyle");
        public static readonly ResourceKey DashboardToolBarCheckBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarCheckBoxStyle");
        public static readonly ResourceKey DashboardToolBarRadioButtonStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarRadioButtonStyle");
        public static readonly ResourceKey DashboardToolBarComboBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarComboBoxStyle");
        public static readonly ResourceKey DashboardToolBarTextBoxStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarTextBoxStyle");
        public static readonly ResourceKey DashboardToolBarStyleKey = new ComponentResourceKey(typeof(string), "DashboardToolBarStyle");
        /// <summary>
        /// The data grid style keys are plain strings whose text equals the field name, so they
        /// match x:Key entries rather than ComponentResourceKey entries. For example, looking up
        /// the string "DashboardDataGridStyle" finds the entry keyed with that text, but a
        /// ComponentResourceKey built from typeof(string) and "DashboardDataGridStyle" would not.
        /// </summary>
        public static readonly string DashboardDataGridRowHeaderStyleKey = "DashboardDataGridRowHeaderStyle";
        public static readonly string DashboardDataGridColumnHeaderStyleKey = "DashboardDataGridColumnHeaderStyle";
        public static readonly string DashboardDataGridCellStyleKey = "DashboardDataGridCellStyle";
        public static readonly string DashboardDataGridRowStyleKey = "DashboardDataGridRowStyle";
        public static readonly string DashboardDataGridStyleKey = "DashboardDataGridStyle";

        // Diagnostics Theme... DEPRECATED use Dashboard instead
        public static readonly ResourceKey DiagnosticsTextBrushKey = DashboardTextBrushKey;
        /// <summary>
        /// Each Diagnostics field is assigned the Dashboard field's object, so both names find the
        /// same resource. This depends on static initializers running in written order: the
        /// Dashboard fields above are already set here, and moving this block above them would
        /// leave these fields null. DiagnosticsBackgroundBrushKey maps to the panel brush, whose id
        /// is "DashboardPanelBrush".
        /// </summary>
        public static readonly ResourceKey DiagnosticsBackgroundBrushKey = DashboardPanelBrushKey;
        public static readonly ResourceKey DiagnosticsBorderBrushKey = DashboardBorderBrushKey;
        public static readonly ResourceKey DiagnosticsPanelStyleKey = DashboardPanelStyleKey;
        public static readonly ResourceKey DiagnosticsButtonStyleKey = DashboardButtonStyleKey;
        public static readonly ResourceKey DiagnosticsCheckBoxStyleKey = DashboardCheckBoxStyleKey;
        public static readonly ResourceKey DiagnosticsComboBoxItemStyleKey = DashboardComboBoxItemStyleKey;
        public static readonly ResourceKey DiagnosticsComboBoxStyleKey = DashboardComboBoxStyleKey;
        public static readonly ResourceKey DiagnosticsExpanderStyleKey = DashboardExpanderStyleKey;
        public static readonly ResourceKey DiagnosticsGridSplitterStyleKey = DashboardGridSplitterStyleKey;
        public static readonly ResourceKey DiagnosticsGroupBoxStyleKey = DashboardGroupBoxStyleKey;
        public static readonly ResourceKey DiagnosticsLabelStyleKey = DashboardLabelStyleKey;
        public static readonly ResourceKey DiagnosticsListBoxItemStyleKey = DashboardListBoxItemStyleKey;
        public static readonly ResourceKey DiagnosticsListBoxStyleKey = DashboardListBoxStyleKey;
        public static readonly ResourceKey DiagnosticsListViewItemStyleKey = DashboardListViewItemStyleKey;
        public static readonly ResourceKey DiagnosticsListViewStyleKey = DashboardListViewStyleKey;
        public static readonly ResourceKey DiagnosticsMenuStyleKey = DashboardMenuStyleKey;
        public static readonly ResourceKey DiagnosticsMenuItemStyleKey = DashboardMenuItemStyleKey;
        public static readonly ResourceKey DiagnosticsPasswordBoxStyleKey = DashboardPasswordBoxStyleKey;
        public static readonly ResourceKey DiagnosticsProgressBarStyleKey = DashboardProgressBarStyleKey;
        public static readonly ResourceKey DiagnosticsRadioButtonStyleKey = DashboardRadioButtonStyleKey;
        public static readonly ResourceKey DiagnosticsRepeatButtonStyleKey = DashboardRepeatButtonStyleKey;
        public static readonly ResourceKey DiagnosticsRichTextBoxStyleKey = DashboardRichTextBoxStyleKey;
        public static readonly ResourceKey DiagnosticsSeparatorStyleKey = DashboardSeparatorStyleKey;
        /// <summary>
        /// DiagnosticsScrollBarStyleKey aliases the scroll bar style only; there is no Diagnostics
        /// alias for the string-keyed scroll viewer style, which is reached only through
        /// DashboardScrollViewerStyleKey.
        /// </summary>
        public static readonly ResourceKey DiagnosticsScrollBarStyleKey = DashboardScrollBarStyleKey;
        public static readonly ResourceKey DiagnosticsSliderStyleKey = DashboardSliderStyleKey;
        public static readonly ResourceKey DiagnosticsTabControlStyleKey = DashboardTabControlStyleKey;
        public static readonly ResourceKey DiagnosticsTabItemStyleKey = DashboardTabItemStyleKey;
        public static readonly ResourceKey DiagnosticsToggleButtonStyleKey = DashboardToggleButtonStyleKey;
        public static readonly ResourceKey DiagnosticsTreeViewItemStyleKey = DashboardTreeViewItemStyleKey;
        public static readonly ResourceKey DiagnosticsTreeViewStyleKey = DashboardTreeViewStyleKey;
        /// <summary>
        /// Because the alias holds the same reference, comparing DiagnosticsTextBoxStyleKey with
        /// DashboardTextBoxStyleKey by reference or by Equals gives true, and changing the id of a
        /// Dashboard key moves its Diagnostics alias with it.
        /// </summary>
        public static readonly ResourceKey DiagnosticsTextBoxStyleKey = DashboardTextBoxStyleKey;

        // Hud Theme...
        public static readonly ResourceKey HudTextBrushKey = new ComponentResourceKey(typeof(string), "HudTextBrush");
        /// <summary>
        /// The Hud group defines text, base, highlight, border and fill brushes plus a panel style,
        /// each under its own "Hud" id, so changing a Hud resource does not affect Dashboard
        /// lookups.
        /// </summary>
        public static readonly ResourceKey HudBrushKey = new ComponentResourceKey(typeof(string), "HudBrush");
        public static readonly ResourceKey HudHighlightBrushKey = new ComponentResourceKey(typeof(string), "HudHighlightBrush");
        public static readonly ResourceKey HudBorderBrushKey = new ComponentResourceKey(typeof(string), "HudBorderBrush");
        public static readonly ResourceKey HudFillBrushKey = new ComponentResourceKey(typeof(string), "HudFillBrush");
        public static readonly ResourceKey HudPanelStyleKey = new ComponentResourceKey(typeof(string), "HudPanelStyle");

        // Stats Theme
        public static readonly ResourceKey StatsTextBrushKey = new ComponentResourceKey(typeof(string), "StatsTextBrush");
        /// <summary>
        /// The Stats group repeats the Hud brush pattern under "Stats" ids and adds data grid, tree
        /// view and panel style keys.
        /// </summary>
        public static readonly ResourceKey StatsBrushKey = new ComponentResourceKey(typeof(string), "StatsBrush");
        public static readonly ResourceKey StatsHighlightBrushKey = new ComponentResourceKey(typeof(string), "StatsHighlightBrush");
        public static readonly ResourceKey StatsBorderBrushKey = new ComponentResourceKey(typeof(string), "StatsBorderBrush");
        public static readonly ResourceKey StatsFillBrushKey = new ComponentResourceKey(typeof(string), "StatsFillBrush");
        /// <summary>
        /// StatsDataGridStyleKey finds the entry with id "StatsGridViewStyle", not
        /// "StatsDataGridStyle"; the XAML entry must use the id exactly as written here.
        /// </summary>
        public static readonly ResourceKey StatsDataGridStyleKey = new ComponentResourceKey(typeof(string), "StatsGridViewStyle");
        public static readonly ResourceKey StatsTreeViewStyleKey = new ComponentResourceKey(typeof(string), "StatsTreeViewStyle");
        public static readonly ResourceKey StatsPanelStyleKey = new ComponentResourceKey(typeof(string), "StatsPanelStyle");

        // Skins for Legacy Unit Map control..
        public static readonly ResourceKey SkinBaseBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinBaseBackgroundBrush");
        /// <summary>
        /// Skin keys are ComponentResourceKey objects like the rest, and each id equals the field
        /// name without its trailing "Key", for example SkinNormalForegroundBrushKey uses
        /// "SkinNormalForegroundBrush".
        /// </summary>
        public static readonly ResourceKey SkinNormalForegroundBrushKey = new ComponentResourceKey(typeof(string), "SkinNormalForegroundBrush");
        public static readonly ResourceKey SkinButtonBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinButtonBackgroundBrush");
        public static readonly ResourceKey SkinNormalBorderBrushKey = new ComponentResourceKey(typeof(string), "SkinNormalBorderBrush");
        public static readonly ResourceKey SkinButtonActiveBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinButtonActiveBackgroundBrush");
        public static readonly ResourceKey SkinButtonActiveForegroundBrushKey = new ComponentResourceKey(typeof(string), "SkinButtonActiveForegroundBrush");
        public static readonly ResourceKey SkinColumnManagerBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinColumnManagerBackgroundBrush");
        public static readonly ResourceKey SkinRowBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinRowBackgroundBrush");
        /// <summary>
        /// The only key in this group whose id names a template rather than a brush; the found
        /// resource is whatever that dictionary entry holds, so code using it must treat it as the
        /// type defined there.
        /// </summary>
        public static readonly ResourceKey SkinFlatButtonTemplateKey = new ComponentResourceKey(typeof(string), "SkinFlatButtonTemplate");
        /// <summary>
        /// Distinct from SkinRowBackgroundBrushKey because the ids differ, so each resolves to its
        /// own entry even if both hold the same brush.
        /// </summary>
        public static readonly ResourceKey SkinDataGridRowBackgroundBrushKey = new ComponentResourceKey(typeof(string), "SkinDataGridRowBackgroundBrush");
    }
}
