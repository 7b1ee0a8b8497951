/*
 * Holds build version data as public static string fields; the suppressions above turn off
 * formatting and naming style checks for this file. ApplicationInfo.ProductVersion reads
 * FullSemVer, and because the class is internal the other fields are available to any code in the
 * assembly.
 */
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Generated file.")]
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Generated file.")]

/// <summary>
/// Kept out of code coverage results, since the class holds only values.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class GitVersionInformation
{
  /// <summary>
  /// The fields are not readonly, so any code in the assembly can reassign them at run time.
  /// </summary>
  public static string Major = "25";
  public static string Minor = "1";
  public static string Patch = "0";
  /// <summary>
  /// Because the pre-release and build-metadata fields are empty, SemVer, FullSemVer and the NuGet
  /// versions hold the same text as MajorMinorPatch.
  /// </summary>
  public static string PreReleaseTag = "";
  public static string PreReleaseTagWithDash = "";
  public static string PreReleaseLabel = "";
  public static string PreReleaseLabelWithDash = "";
  public static string PreReleaseNumber = "";
  public static string WeightedPreReleaseNumber = "60000";
  public static string BuildMetaData = "";
  public static string BuildMetaDataPadded = "";
  public static string FullBuildMetaData = "Branch.main.Sha.cedbc64388bc9a477cd4112e5321de2f496b327d";
  public static string MajorMinorPatch = "25.1.0";
  public static string SemVer = "25.1.0";
  public static string LegacySemVer = "25.1.0";
  public static string LegacySemVerPadded = "25.1.0";
  public static string AssemblySemVer = "25.1.0.0";
  public static string AssemblySemFileVer = "25.1.0.0";
  public static string FullSemVer = "25.1.0";
  /// <summary>
  /// InformationalVersion joins SemVer and FullBuildMetaData with a plus sign.
  /// </summary>
  public static string InformationalVersion = "25.1.0+Branch.main.Sha.cedbc64388bc9a477cd4112e5321de2f496b327d";
  public static string BranchName = "main";
  public static string EscapedBranchName = "main";
  public static string Sha = "cedbc64388bc9a477cd4112e5321de2f496b327d";
  public static string ShortSha = "cedbc64";
  public static string NuGetVersionV2 = "25.1.0";
  public static string NuGetVersion = "25.1.0";
  public static string NuGetPreReleaseTagV2 = "";
  public static string NuGetPreReleaseTag = "";
  public static string VersionSourceSha = "cedbc64388bc9a477cd4112e5321de2f496b327d";
  public static string CommitsSinceVersionSource = "0";
  public static string CommitsSinceVersionSourcePadded = "0000";
  public static string UncommittedChanges = "0";
  public static string CommitDate = "2025-09-25";
}
