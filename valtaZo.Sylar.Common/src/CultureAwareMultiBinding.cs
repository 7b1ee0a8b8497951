using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A multi-binding that converts in the current culture rather than the XAML language.
    /// </summary>
    public class CultureAwareMultiBinding : MultiBinding
    {
        public CultureAwareMultiBinding()
        {
            ConverterCulture = CultureInfo.CurrentCulture;
        }
    }
}
