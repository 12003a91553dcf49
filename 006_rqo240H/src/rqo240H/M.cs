namespace rqo240H
{
	/// <summary>
	/// Base of a settings catalogue (ConnectionSettingCatalogue); the catalogue itself holds the table.
	/// </summary>
	internal abstract class M
	{
	}
}
