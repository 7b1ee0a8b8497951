/*
 * Shows an element only when the permission map grants the required level for one code or a list
 * of codes. Binding order is code or codes, required AccessLevel, then a Dictionary<AccessCode,
 * AccessLevel>. The decision itself comes from Permissions.HasAccessPermission.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class PermissionToVisibiltyConverter : IMultiValueConverter
    {
        /// <summary>
        /// Indexes values[0] to values[2] directly, so the multi-binding must supply at least three
        /// values; any null or wrongly typed value leaves hasAccess false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var hasAccess = false;

            if (values[1] != null)
            {
                if (values[1] is AccessLevel)
                {
                    AccessLevel permission = (AccessLevel)values[1];

                    if (values[2] != null)
                    {
                        var map = values[2] as Dictionary<AccessCode, AccessLevel>;

                        if (map != null)
                        {
                            if (values[0] != null)
                            {
                                if (values[0] is AccessCode)
                                {
                                    AccessCode code = (AccessCode)values[0];
                                    hasAccess = Permissions.HasAccessPermission(map, code, permission);
                                }
                                else
                                {
                                    // Only a List<AccessCode> is accepted here; other collections
                                    // of codes fall through and collapse the element.
                                    if (values[0] is List<AccessCode> codes)
                                    {
                                        hasAccess = Permissions.HasAccessPermission(map, codes, permission);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Collapsed rather than Hidden, so a denied element takes no layout space.
            return hasAccess ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
