namespace rqo240H
{
	/// <summary>
	/// The message integrity code of a text (X-AcctSyncMIC and the MIC of exported documents): a
	/// 32-bit polynomial hash of its characters, the same on every runtime.
	/// </summary>
	internal static class MessageIntegrityCode
	{
		public static int Compute(string text)
		{
			int hash = 0;
			for (int index = 0; index < text.Length; index++)
			{
				hash = unchecked(hash * 31 + text[index]);
			}
			return hash;
		}
	}
}
