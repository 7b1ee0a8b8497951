using System;
using System.IO;
using System.Windows;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    public static class WorldFileHelper
    {
        public static void LoadWorldFile( string fileName, uint bitmapWidth, uint bitmapHeight, BoundingBox boundingBox )
        {
            var worldFile = WorldFile.ReadFile( fileName );
            if( worldFile.RotationAboutX != 0 || worldFile.RotationAboutY != 0 )
                throw new ApplicationException( "World file with rotation is not supported" );

            boundingBox.UpperLeft = new Point( worldFile.Easting, worldFile.Northing );
            boundingBox.LowerRight = new Point( worldFile.Easting + ( worldFile.PixelSizeX * bitmapWidth ),
                                                worldFile.Northing + ( worldFile.PixelSizeY * bitmapHeight ) );
        }

        public static bool TryLoadWorldFile( string bitmapFileName, uint bitmapWidth, uint bitmapHeight, BoundingBox boundingbox )
        {
            // Get the world world fileName from the bitmap file name.
            // The file extension (bmp, tif, etc.) must be changed to wordlfileextension (bpw, tfw, etc.).
            var ext = Path.GetExtension( bitmapFileName );
            var searchPattern = bitmapFileName.Substring( 0, bitmapFileName.Length - ext.Length );

            // World file extensions are formatted as follows:
            // <first and last characters of the full image file extension> + "w"
            // Example: the world file extension for a TIFF image file is "tfw"
            var worldFileExtensions = new[]
                                      {
                                          ext + "w", ext.Length > 2 ? ext.Substring( 0, 2 ) + ext[ext.Length - 1] + "w" : ext + "w"
                                      };
            foreach( var worldFileExtension in worldFileExtensions )
            {
                var worldFileName = searchPattern + worldFileExtension;
                if( File.Exists( worldFileName ) )
                {
                    try
                    {
                        LoadWorldFile( worldFileName, bitmapWidth, bitmapHeight, boundingbox );
                        return true;
                    }
                    catch( Exception )
                    {
                    }
                }
            }
            return false;
        }
    }
}
