/*
 * Wraps a compiled pixel shader, loaded from a pack URI in this assembly, as a WPF effect whose
 * single sampler, register 0, is exposed as the Input brush.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	public class CutFillEffect: ShaderEffect
	{
		public CutFillEffect()
		{
			PixelShader= _pixelShader;
			// Pushes the current Input value to the shader, so the sampler is set before the first
			// render.
			UpdateShaderValue(InputProperty);
		}

		public Brush Input
		{
			get { return (Brush)GetValue(InputProperty); }
			set { SetValue(InputProperty, value); }
		}

		/// <summary>
		/// A single PixelShader instance is shared by every CutFillEffect.
		/// </summary>
		private static PixelShader _pixelShader= new PixelShader() { UriSource= new Uri(@"pack://application:,,,/valtaZo.Sylar.Modules.PAMS.Server;component/Views/MapOverlays/MachinePoseCutFill3D/CutFillEffect.ps") };
		public static readonly DependencyProperty InputProperty= RegisterPixelShaderSamplerProperty("Input", typeof(CutFillEffect), 0);
	}
}
