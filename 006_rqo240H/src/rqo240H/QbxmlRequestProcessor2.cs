using System.Reflection;

namespace rqo240H
{
	/// <summary>
	/// The QuickBooks request processor for qbXML 3.0 and later. The authorization preferences are
	/// set before the connection opens; Use RDS opens a remote (RDS) connection instead of a local one.
	/// </summary>
	internal sealed class QbxmlRequestProcessor2 : RequestProcessor
	{
		public QbxmlRequestProcessor2()
			: base("QBXMLRP2.RequestProcessor")
		{
		}

		public override void OpenConnection(string appId, string appName)
		{
			lastError = 0;
			object preferences = Invoke(null, "AuthPreferences", BindingFlags.GetProperty);
			if (preferences != null)
			{
				if (authFlags != 0)
				{
					Prefer(preferences, "PutAuthFlags", authFlags);
				}
				Prefer(preferences, "PutIsReadOnly", readOnly);
				Prefer(preferences, "PutUnattendedModePref", unattendedModePref == 1 ? 0 : 1);
				Prefer(preferences, "PutPersonalDataPref", personalDataPref == 3 ? 0 : personalDataPref == 1 ? 2 : 1);
			}
			lastError = 0;
			Call("OpenConnection2", appId, appName, remote ? 2 : 1);
		}

		private void Prefer(object preferences, string name, object value)
		{
			Invoke(preferences, name, BindingFlags.InvokeMethod, value);
			if (lastError != 0)
			{
				throw new QbxmlException(701, "The current Request Processor does not support " + name + ".");
			}
		}
	}
}
