/*
 * Tests for the ECW file view wrapper: a small raster is written to a temporary file, opened, and
 * read back line by line into an unmanaged buffer at a reduced view size. The checks cover the
 * header values the view reports, the BGR byte order and column sampling of each line, the end of
 * the data, and the data-available event. A further test checks the exception raised for a missing
 * file.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using EcwSdkNet;
using Xunit;

namespace Sylar.Tests.Lower
{
    public class EcwFileViewTests
    {
        [Fact]
        public void ReadsTheViewLineByLineAsBgrAtTheSizeSet()
        {
            // A 4 x 2 RGB raster in the stand-in's format; pixel (x, y) is (10x, 100 + y, 200).
            string path = Path.GetTempFileName();
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("NCSRAW1\0"));
                // 4 and 2 are the raster's SizeX and SizeY; the doubles that follow include the Y
                // cell increment -0.5 and the X origin 1000 that Info reports.
                w.Write(4u); w.Write(2u); w.Write(3u); w.Write((uint)CellSizeUnits.Meters);
                w.Write(0.5); w.Write(-0.5); w.Write(1000.0); w.Write(2000.0);
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 4; x++)
                        w.Write(new[] { (byte)(10 * x), (byte)(100 + y), (byte)200 });
            }
            // Six bytes hold one view line: 2 pixels of 3 bytes each.
            IntPtr buffer = Marshal.AllocHGlobal(6);
            try
            {
                using (var view = EcwSdkWrapper.OpenFileView(path, true))
                {
                    int raised = 0;
                    view.ImageDataAvailableEvent += v => raised++;
                    Assert.Equal(new object[] { 4u, 2u, CellSizeUnits.Meters, -0.5, 1000.0 },
                        new object[] { view.Info.SizeX, view.Info.SizeY, view.Info.CellSizeUnit, view.Info.CellIncrementY, view.Info.OriginX });

                    // With these arguments the 4 × 2 raster comes back at 2 × 2, and each line
                    // holds source columns 0 and 2, as (200, 100+y, 0) and (200, 100+y, 20), with
                    // red and blue swapped into BGR order.
                    view.SetFileView(0, 0, 3, 1, 2, 2);
                    var line = new byte[6];
                    for (int y = 0; y < 2; y++)
                    {
                        Assert.True(view.ReadViewLineBGR(buffer));
                        Marshal.Copy(buffer, line, 0, 6);
                        Assert.Equal(new byte[] { 200, (byte)(100 + y), 0, 200, (byte)(100 + y), 20 }, line);
                    }
                    // After the two view lines, a further read returns false.
                    Assert.False(view.ReadViewLineBGR(buffer));
                    Assert.Equal(1, raised);
                }
            }
            finally
            {
                // The buffer is unmanaged, so it is freed here even when an assertion fails.
                Marshal.FreeHGlobal(buffer);
                File.Delete(path);
            }
        }

        [Fact]
        public void OpeningAFileThatIsNotThereThrows()
        {
            Assert.Throws<IOException>(() => EcwSdkWrapper.OpenFileView(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ecw"), false));
        }
    }
}
