namespace rqo240H
{
	/// <summary>
	/// The permissions an operation asks of the connection (FD.G), named in its ProviderPermissions
	/// setting.
	/// </summary>
	internal enum Pl
	{
		a,
		bkt
	}
}
