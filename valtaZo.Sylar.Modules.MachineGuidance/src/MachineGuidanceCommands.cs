/*
 * Exposes two static Prism commands. One opens a design file's local copy in its associated
 * program. The other copies a PineCone-style localization block to the clipboard. Both catch every
 * exception and log it as a trace warning.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using PelleTor;
using System.ComponentModel;
using System.Windows.Controls;
using System.IO.Ports;
using System.Windows.Threading;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class MachineGuidanceCommands
    {
        /// <summary>
        /// Keeps started processes referenced until they exit. The list is locked because Exited
        /// can be raised on a thread-pool thread.
        /// </summary>
        private static List<Process> _processes = new List<Process>();

        public static DelegateCommand<DesignFile> OpenDesignFileCommand { get; } = 
            new DelegateCommand<DesignFile>(ExecuteOpenDesignFile);

        /// <summary>
        /// Copies LocalFilePath into a fresh random folder under the temp path, marks the copy
        /// read-only and starts it through the shell. On exit the copy is made writable again,
        /// since File.Delete refuses read-only files. The copy and its folder are then deleted, and
        /// the process is dropped from the list.
        /// </summary>
        private static void ExecuteOpenDesignFile(DesignFile designFile)
        {
            try
            {
                var tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempDir);
                var tempPath = Path.Combine(tempDir, designFile.FileName);
                File.Copy(designFile.LocalFilePath, tempPath);
                File.SetAttributes(tempPath, FileAttributes.ReadOnly);
                
                var process = Process.Start(tempPath);
                // Process.Start returns null when no new process was started, and in that case no
                // exit handler is attached.
                if (process == null)
                    return;
                // Required for the Exited event to fire.
                process.EnableRaisingEvents = true;
                lock (_processes)
                    _processes.Add(process);
                process.Exited += (s, a) => 
                {
                    File.SetAttributes(tempPath, FileAttributes.Normal);
                    File.Delete(tempPath);
                    Directory.Delete(tempDir);
                    lock (_processes)
                        _processes.Remove(process);
                };
            }
            catch (Exception e)
            {
                Trace.TraceWarning(e.ToString());
            }
        }


        public static DelegateCommand<Localization> CopyPineConeLocalizationToClipboard { get; } =
            new DelegateCommand<Localization>(ExecuteCopyPineConeLocalizationToClipboard);

        /// <summary>
        /// Runs forward localization on the origin, which is in radians, to get its projected north
        /// and east. It then writes three lines: the origin in degrees; the rotation in degrees
        /// with the scale and the origin's north and east; and the inclined plane with the height
        /// adjustment and the slopes.
        /// </summary>
        private static void ExecuteCopyPineConeLocalizationToClipboard(Localization localization)
        {
            try
            {
                var builder = new StringBuilder();
                builder.AppendLine("[PineCone]");
                localization.Forward(localization.OriginLat, localization.OriginLon, 0.0, out double projOriginNorth, out double projOriginEast, out double finalOffset);
                builder.AppendLine($"origin=\"{localization.OriginLat / Math.PI * 180},{localization.OriginLon / Math.PI * 180}\"");
                builder.AppendLine($"affinetransformation=\"{localization.HorizontalRotation / Math.PI * 180},{localization.HorizontalScale},{projOriginNorth:F4},{projOriginEast:F4}\"");
                builder.AppendLine($"inclinedplane=\"{projOriginNorth:F4},{projOriginEast:F4},{localization.VerticalHeightAdjustment:F4},{localization.VerticalSlopeEast},{localization.VerticalSlopeNorth}\"");

                System.Windows.Clipboard.SetDataObject(builder.ToString());
            }
            catch (Exception e)
            {
                Trace.TraceWarning(e.ToString());
            }
        }
    }
}
