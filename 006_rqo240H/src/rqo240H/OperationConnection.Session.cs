using System;
using System.Globalization;

namespace rqo240H
{
	/// <summary>What ConnectionAttributes needs of the connection: the permission check, the culture, and the Other settings.</summary>
	internal partial class OperationConnection
	{
		/// <summary>The culture values are formatted in.</summary>
		internal sealed class Formats
		{
			internal CultureInfo culture = CultureInfo.CurrentCulture;

			public void SetCulture(CultureInfo value)
			{
				culture = value;
			}
		}

		private readonly Formats formats = new Formats();

		public Formats GetFormats()
		{
			return formats;
		}

		/// <summary>
		/// The operation may run when ProviderPermissions is empty or "All", or lists the permission
		/// (comma separated); otherwise it is refused.
		/// </summary>
		public void CheckPermission(Pl permission, string operation)
		{
			string allowed = GetSetting("ProviderPermissions");
			if (TextHelper.IsEmpty(allowed) || TextHelper.EqualsIgnoreCase(allowed.Trim(), "All"))
			{
				return;
			}
			foreach (string name in allowed.Split(','))
			{
				if (TextHelper.EqualsIgnoreCase(name.Trim(), permission.ToString()))
				{
					return;
				}
			}
			throw CodedErrors.Create("500", "The ProviderPermissions setting does not allow " + operation + ".");
		}
	}

	internal static partial class qB
	{
		/// <summary>The connection's Other setting ("name=value;name=value") goes into the request attributes.</summary>
		public static void ApplyOtherSetting(AttributeBag attributes, OperationConnection connection)
		{
			string other = connection.GetSetting("Other");
			if (TextHelper.IsEmpty(other))
			{
				return;
			}
			foreach (string pair in other.Split(';'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0)
				{
					attributes.Set(pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim());
				}
			}
		}
	}
}
