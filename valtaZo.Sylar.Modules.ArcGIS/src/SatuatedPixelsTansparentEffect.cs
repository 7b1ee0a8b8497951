using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace valtaZo.Sylar.Modules.ArcGIS
{
    /// <summary>
    /// Makes pixels whose intensity is above IntensityLimit transparent, so a white map background
    /// shows what lies under the base map. The shader resource here is a pass-through placeholder.
    /// </summary>
    public class SatuatedPixelsTansparentEffect : ShaderEffect
    {
        private static readonly PixelShader _pixelShader = new PixelShader
        {
            UriSource = new Uri("pack://application:,,,/valtaZo.Sylar.Modules.ArcGIS;component/Resources/SatuatedPixelsTansparentEffect.ps")
        };

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(SatuatedPixelsTansparentEffect), 0);

        public static readonly DependencyProperty IntensityLimitProperty = DependencyProperty.Register("IntensityLimit", typeof(double),
            typeof(SatuatedPixelsTansparentEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));

        public SatuatedPixelsTansparentEffect()
        {
            PixelShader = _pixelShader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(IntensityLimitProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public double IntensityLimit
        {
            get { return (double)GetValue(IntensityLimitProperty); }
            set { SetValue(IntensityLimitProperty, value); }
        }
    }
}
