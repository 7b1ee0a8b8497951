using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// The sign-in of each server (by base URI), kept in the user settings.
	/// </summary>
	public class CredentialStore
	{
		public List<Credentials> Entries { get; set; } = new List<Credentials>();

		public Credentials GetOrNewCredentials(string baseUri)
		{
			var credentials = Entries.FirstOrDefault(c => c.BaseUri == baseUri);
			if (credentials == null)
			{
				credentials = new Credentials { BaseUri = baseUri };
				Entries.Add(credentials);
			}
			return credentials;
		}
	}

	public class Credentials
	{
		public string BaseUri { get; set; }
		public string UserName { get; set; }
		public string AcessToken { get; set; }
		public string UserEmail { get; set; }

		[XmlIgnore]
		public Dictionary<AccessCode, AccessLevel> Permissions { get; set; }

		/// <summary>The permissions in a form XmlSerializer can store (codes as numbers: AccessCode has aliases).</summary>
		[XmlArray("Permissions")]
		public Permission[] PermissionList
		{
			get => Permissions?.Select(p => new Permission { Code = (int)p.Key, Level = p.Value }).ToArray();
			set => Permissions = value?.ToDictionary(p => (AccessCode)p.Code, p => p.Level);
		}

		public class Permission
		{
			[XmlAttribute] public int Code { get; set; }
			[XmlAttribute] public AccessLevel Level { get; set; }
		}
	}
}
