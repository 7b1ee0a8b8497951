/*
 * Code-behind whose InitializeComponent loads the XAML resources that Module merges into the
 * application resources.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Resources
{
    public partial class MessagingResourceDictionary : ResourceDictionary
    {
        public MessagingResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
