/*
 * Exposes product metadata read from the assembly-level attributes of the assembly that contains
 * this code, plus a version string from GitVersionInformation. GetDetails combines that version
 * with the Root model's mode and data path. It then adds facts about the OS, runtime, app domain
 * and current thread, producing multi-line diagnostic text.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace valtaZo.Sylar
{
	public class ApplicationInfo
	{
		/// <summary>
		/// GetExecutingAssembly returns this code's own assembly, whichever assembly reads the
		/// properties.
		/// </summary>
		private static Assembly GetAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Takes the first attribute of type T declared on this assembly. If none is declared,
		/// indexing the empty array throws, so every property built on this requires its attribute
		/// to be present.
		/// </summary>
		private static T GetFirstAssemblyAttribute<T>() where T : class
		{
			object[] customAttributes = GetAssembly().GetCustomAttributes(typeof(T), false);
			return customAttributes[0] as T;
		}

		public static string CompanyName
		{
			get
			{
				AssemblyCompanyAttribute firstAssemblyAttribute = GetFirstAssemblyAttribute<AssemblyCompanyAttribute>();
				return firstAssemblyAttribute.Company;
			}
		}

		public static string Title
		{
			get
			{
				AssemblyTitleAttribute firstAssemblyAttribute = GetFirstAssemblyAttribute<AssemblyTitleAttribute>();
				return firstAssemblyAttribute.Title;
			}
		}

		public static string Product
		{
			get
			{
				AssemblyProductAttribute firstAssemblyAttribute = GetFirstAssemblyAttribute<AssemblyProductAttribute>();
				return firstAssemblyAttribute.Product;
			}
		}

		public static string ProductVersion
		{
			get
			{
				return GitVersionInformation.FullSemVer;
			}
		}

		public static string ProductRevision
		{
			get
			{
				AssemblyInformationalVersionAttribute firstAssemblyAttribute = GetFirstAssemblyAttribute<AssemblyInformationalVersionAttribute>();
				string[] versionParts = firstAssemblyAttribute.InformationalVersion.Split('.');
				if (versionParts.Length >= 4)
				{
					return versionParts[3];
				}

				return string.Empty;
			}
		}

		public static string Copyright
		{
			get
			{
				AssemblyCopyrightAttribute firstAssemblyAttribute = GetFirstAssemblyAttribute<AssemblyCopyrightAttribute>();
				return firstAssemblyAttribute.Copyright;
			}
		}

		public static string GetDetails()
		{
			var sb = new StringBuilder();
			sb.AppendLine("Version: " + ProductVersion);
			// Reads Root.IsLanMode and Root.Instance, so the Root model must be set up before
			// details are requested.
			sb.AppendLine("Mode: " + (Infrastructure.Root.IsLanMode ? "LAN" : "Local"));
			sb.AppendLine("Local data path: " + Infrastructure.Root.Instance.LocalDataPath);
			AppendEnvironmentDetails(sb);
			AppendAppDomainDetails(sb);
			AppendThreadDetails(sb);
			return sb.ToString();
		}

		private static void AppendEnvironmentDetails(StringBuilder sb)
		{
			sb.AppendLine("Machine type: " + (Environment.Is64BitOperatingSystem ? "64 bit" : "32 bit"));
			sb.AppendLine("Process type: " + (Environment.Is64BitProcess ? "64 bit" : "32 bit"));
			sb.AppendLine("OS version: " + Environment.OSVersion);
			sb.AppendLine("CLR version: " + Environment.Version);
			// Appended without a label, unlike the surrounding lines.
			sb.AppendLine(RuntimeInformation.FrameworkDescription);
			sb.AppendLine("Working directory: " + Environment.CurrentDirectory);
		}

		private static void AppendAppDomainDetails(StringBuilder sb)
		{
			sb.AppendLine("Base directory: " + AppDomain.CurrentDomain.BaseDirectory);
			sb.AppendLine("Is fully trusted: " + AppDomain.CurrentDomain.IsFullyTrusted);
		}

		private static void AppendThreadDetails(StringBuilder sb)
		{
			sb.AppendLine("Current culture: " + System.Threading.Thread.CurrentThread.CurrentCulture.Name);
		}
	}
}
