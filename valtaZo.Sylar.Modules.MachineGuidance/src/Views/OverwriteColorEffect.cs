using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Paints every pixel of the input in Color, keeping the input's alpha (marks selected design files on the map).
    /// </summary>
    public class OverwriteColorEffect : ShaderEffect
    {
        // ps_2_0: dcl t0.xy; dcl_2d s0; texld r0, t0, s0; mul r1.xyz, c0, r0.w; mov r1.w, r0.w; mov oC0, r1
        private static readonly uint[] ShaderCode =
        {
            0xFFFF0200, 0x0200001F, 0x80000000, 0xB0030000, 0x0200001F, 0x90000000, 0xA00F0800,
            0x03000042, 0x800F0000, 0xB0E40000, 0xA0E40800, 0x03000005, 0x80070001, 0xA0E40000, 0x80FF0000,
            0x02000001, 0x80080001, 0x80FF0000, 0x02000001, 0x800F0800, 0x80E40001, 0x0000FFFF
        };

        private static readonly PixelShader Shader = CreateShader();

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(OverwriteColorEffect), 0);
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(OverwriteColorEffect),
            new UIPropertyMetadata(Colors.White, PixelShaderConstantCallback(0)));

        public OverwriteColorEffect()
        {
            PixelShader = Shader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(ColorProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        private static PixelShader CreateShader()
        {
            var bytes = new byte[ShaderCode.Length * 4];
            Buffer.BlockCopy(ShaderCode, 0, bytes, 0, bytes.Length);
            var shader = new PixelShader();
            shader.SetStreamSource(new MemoryStream(bytes));
            shader.Freeze();
            return shader;
        }
    }
}
