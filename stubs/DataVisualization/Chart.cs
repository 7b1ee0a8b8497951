// Plain stand-in for the WPF Toolkit chart control: the program's XAML declares it, the series are not drawn.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
    }
}
