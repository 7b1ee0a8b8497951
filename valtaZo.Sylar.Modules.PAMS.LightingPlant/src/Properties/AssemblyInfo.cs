using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Sylar.Tests")]
