namespace rqo240H
{
	/// <summary>
	/// A growing text buffer.
	/// </summary>
	internal sealed class TextBuffer
	{
		private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

		public void Append(char value)
		{
			text.Append(value);
		}

		public void Append(string value)
		{
			text.Append(value);
		}

		public string GetText()
		{
			return text.ToString();
		}

		public override string ToString()
		{
			return text.ToString();
		}
	}
}
