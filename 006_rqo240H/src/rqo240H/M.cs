namespace rqo240H
{
	/// <summary>
	/// Base of a settings catalogue (Wo); the catalogue itself holds the table.
	/// </summary>
	internal abstract class M
	{
	}
}
