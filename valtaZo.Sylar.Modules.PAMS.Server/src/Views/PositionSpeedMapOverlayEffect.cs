/*
 * Wraps a compiled pixel shader as a WPF effect whose inputs are the sampled Input brush and a
 * Threshold constant; every instance shares one PixelShader loaded from the assembly's resources.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class PositionSpeedMapOverlayEffect : ShaderEffect
    {
        private static PixelShader _pixelShader = new PixelShader() { UriSource = new Uri("pack://application:,,,/valtaZo.Sylar.Modules.PAMS.Server;component/Views/MapOverlays/PositionSpeed/PositionSpeedMapOverlayEffect.ps") };

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(PositionSpeedMapOverlayEffect), 0);
        

        /// <summary>
        /// PixelShaderConstantCallback(0) copies Threshold into shader constant register 0 on each
        /// change, and CoerceThreshold keeps it within 0 to 1.
        /// </summary>
        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register("Threshold", typeof(double), typeof(PositionSpeedMapOverlayEffect),
            new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0), CoerceThreshold));

        public PositionSpeedMapOverlayEffect()
        {
            PixelShader = _pixelShader;
            UpdateShaderValue(InputProperty);
        }

        public Brush Input
        {
            get
            {
                return (Brush)GetValue(InputProperty);
            }
            set
            {
                SetValue(InputProperty, value);
            }
        }

        public double Threshold
        {
            get { return (double)GetValue(ThresholdProperty); }
            set { SetValue(ThresholdProperty, value); }
        }

        private static object CoerceThreshold(DependencyObject d, object value)
        {
            var effect = (PositionSpeedMapOverlayEffect)d;
            double d1 = (double)value;
            // An out-of-range value is replaced by the current Threshold, so setting 1.5 leaves
            // the previous value in place rather than clamping it to 1.
            return d1 < 0 || d1 > 1 ? effect.Threshold : d1;
        }
    }
}
