/*
 * Reads TP3 project files through PelleTor.Project to produce a summary string or a Tp3Metadata,
 * and collects validation messages along the way. A file counts as valid only if it exists and has
 * a ".tp3" extension in any letter case. Invalid files yield an empty string or empty metadata
 * without being parsed. A positive status from ReadTP3 is treated as a parse failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using PelleTor;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Tp3DataImporter
    {
        /// <summary>
        /// Returns an empty string for an invalid path, a fixed error text when parsing fails, and
        /// otherwise a brace-wrapped list of the project name and its counts.
        /// </summary>
        public static string GetMetadataString(string filePath)
        {
            if (!IsValid(filePath))
                return "";
            Project project = new PelleTor.Project();
            int status;
            project.ReadTP3(filePath, out status);
            if (status > 0)
                return "error parsing tp3 file";
            return $"{{\nName : {project.Name},NumberOfLayers : {project.NumberOfLayers},NumberOfPolylines : {project.NumberOfPolylines}, NumberOfLabels : {project.NumberOfLabels}, NumberOfTins : {project.NumberOfTins},UseLocalization : {project.UsesLocalization}\n}}";
        }

        public static bool IsValid(string filePath)
        {
            if (!File.Exists(filePath)) return false;
            return Path.GetExtension(filePath).ToLower() == ".tp3";
        }

        /// <summary>
        /// Validation runs before the status check, so errors may be added even when empty metadata
        /// is returned for a failed parse. Projection, datum, geoid and control point count are
        /// filled in only when the project provides them.
        /// </summary>
        public static Tp3Metadata ExtractMetadata(string filePath, IList<string> errors)
        {
            if (!IsValid(filePath)) return Tp3Metadata.EmptyMetadata();
            Project project = new PelleTor.Project();
            project.ReadTP3(filePath, out int status);
            ValidateProject(project, errors);
            if (status > 0)
                return Tp3Metadata.EmptyMetadata();
            var metadata = new Tp3Metadata
            {
                Name = project.Name,
                Surfaces = project.NumberOfTins,
                Points = project.NumberOfPoints,
                Lines = project.NumberOfPolylines,
                UseLocalization = project.UsesLocalization,
                IsValid = true
            };
            if (project.TryGetCoordSystemInfo(out var p, out var d, out var g))
            {
                metadata.Projection = p;
                metadata.Datum = d;
                metadata.GeoId = g;
            }
            if (project.TryGetLocalization(out var loc) && loc != null)
                metadata.ControlPoints = loc.NumberOfControlPoints;
            return metadata;
        }

        private static void ValidateProject(Project project, IList<string> errors)
        {
            CheckForEmptyTins(project, errors);
            CheckLocalization(project, errors);
        }

        /// <summary>
        /// Checks each TIN by index. An unreadable one is reported by 1-based number, so index 0
        /// shows as "#1", while an empty one is reported by name.
        /// </summary>
        private static void CheckForEmptyTins(Project project, IList<string> errors)
        {
            for (ushort i = 0; i < project.NumberOfTins; i++)
            {
                if (project.TryGetTin(i, out _, out var tin, out _))
                {
                    if (tin.NumberOfTriangles == 0)
                        errors.Add($"TIN surface {tin.Name} is empty");
                }
                else
                    errors.Add($"TIN surface #{i + 1} is invalid");
            }
        }

        /// <summary>
        /// With localization on, fewer than 3 control points or an unreadable localization is an
        /// error. Without it, an empty projection name is reported as "Localization is not set".
        /// </summary>
        private static void CheckLocalization(Project project, IList<string> errors)
        {
            if (project.UsesLocalization)
            {
                if (project.TryGetLocalization(out var loc))
                {
                    if (loc.NumberOfControlPoints < 3)
                        errors.Add($"Localization has less than 3 control points");
                }
                else
                    errors.Add($"Localization is invalid");
            }
            else if (project.TryGetCoordSystemInfo(out var p, out _, out _) && string.IsNullOrEmpty(p))
                errors.Add($"Localization is not set");
        }
    }
}
