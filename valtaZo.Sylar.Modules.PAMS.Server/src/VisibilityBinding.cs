/*
 * Builds WPF bindings that feed a permission-to-visibility converter. Each multi-binding combines,
 * in this order, an access code read by path from a new Permissions object, the view access level,
 * and the user permissions from the server root's session token.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public static class VisibilityBinding
	{
		/// <summary>
		/// Each read of these properties creates a new Binding and a new Permissions source.
		/// </summary>
		public static Binding ViewAccessLevelBinding => new Binding()
		{
			Path = new PropertyPath(nameof(Permissions.ViewAccessLevel)),
			Source = new Permissions()
		};

		public static Binding UserPermissionsBinding => new Binding()
		{
			Path = new PropertyPath("SessionToken.UserPermissions"),
			Source = ServerRoot.Instance
		};

		private static Binding GetAccessCodesBinding(string accessCodePath)
		{
			return new Binding()
			{
				Path = new PropertyPath(accessCodePath),
				Source = new Permissions()
			};
		}

		/// <summary>
		/// The converter relies on this order of the three child bindings.
		/// </summary>
		public static CultureAwareMultiBinding GetMultiBinding(string accessCodePath)
		{
			var b = new CultureAwareMultiBinding() { Converter = new PermissionToVisibiltyConverter() };

			b.Bindings.Add(GetAccessCodesBinding(accessCodePath));
			b.Bindings.Add(ViewAccessLevelBinding);
			b.Bindings.Add(UserPermissionsBinding);

			return b;
		}
	}
}
