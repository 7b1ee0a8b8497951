using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Markup;

[assembly: AssemblyTitle("valtaZo.Sylar.Modules.PAMS.Server")]
[assembly: AssemblyCompany("valtaZo")]
[assembly: AssemblyProduct("valtaZo.Sylar.Modules.PAMS.Server")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyInformationalVersion("1.0.0")]
[assembly: ComVisible(false)]
[assembly: XmlnsDefinition("http://valtaZo.se/PAMSServer", "valtaZo.Sylar.Modules.PAMS.Server")]
[assembly: InternalsVisibleTo("Sylar.Tests")]
