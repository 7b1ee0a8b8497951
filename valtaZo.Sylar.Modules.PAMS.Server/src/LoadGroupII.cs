using System.Windows;
using System.Windows.Media;

using IVLV = valtaZo.Sylar.Infrastructure;
using NETL = System.Linq;
using SD = System.Drawing;
using SW = System.Windows;
using PAMS = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Encapsulates load groups that can be heirachically arranged.
    /// </summary>
    public class LoadGroupII : TreeStructuredEntityBase<LoadGroupII>
    {
    }
}
