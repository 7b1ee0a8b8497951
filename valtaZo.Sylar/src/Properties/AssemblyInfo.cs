using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

[assembly: AssemblyTitle("iControl")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("valtaZo")]
[assembly: AssemblyProduct("iControl")]
[assembly: AssemblyCopyright("Copyright © valtaZo")]
[assembly: ComVisible(false)]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: AssemblyVersion("25.1.0.0")]
[assembly: AssemblyFileVersion("25.1.0.0")]
[assembly: AssemblyInformationalVersion("25.1.0+Branch.main.Sha.cedbc64388bc9a477cd4112e5321de2f496b327d")]
