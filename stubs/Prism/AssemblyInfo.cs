// Stand-in for Prism 4: assembly attributes (the XAML schema URI of Prism maps to its regions namespace).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]
