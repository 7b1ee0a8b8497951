using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// The event density overlay's effect. Its shader (HeatMapEffect.ps) is a placeholder that draws the input unchanged.
	/// </summary>
	public class HeatMapEffect : ShaderEffect
	{
		private static readonly PixelShader _pixelShader = new PixelShader() { UriSource = new Uri(@"pack://application:,,,/valtaZo.Sylar.Modules.PAMS.Server;component/Views/MapOverlays/EventHeatMap/HeatMapEffect.ps") };
		public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(HeatMapEffect), 0);

		public HeatMapEffect()
		{
			PixelShader = _pixelShader;
			UpdateShaderValue(InputProperty);
		}
	}
}
