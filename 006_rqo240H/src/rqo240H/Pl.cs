namespace rqo240H
{
	/// <summary>
	/// The permissions an operation asks of the connection (OperationConnection.G), named in its ProviderPermissions
	/// setting.
	/// </summary>
	internal enum Pl
	{
		a,
		bkt
	}
}
