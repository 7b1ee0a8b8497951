using System.Reflection;

[assembly: AssemblyTitle("valtaZo.PAMS.DataAccess")]
[assembly: AssemblyProduct("valtaZo.PAMS.DataAccess")]
[assembly: AssemblyVersion("1.0.0.0")]
