namespace rqo240H
{
	/// <summary>
	/// A file opened for reading: its length, a block read, and closing it.
	/// </summary>
	internal sealed class InputFile
	{
		private readonly System.IO.FileStream stream;

		public InputFile(string fileName)
		{
			stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		}

		public long GetLength()
		{
			return stream.Length;
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			int total = 0;
			while (total < count)
			{
				int read = stream.Read(buffer, offset + total, count - total);
				if (read <= 0)
				{
					break;
				}
				total += read;
			}
			return total;
		}

		public void Close()
		{
			stream.Close();
		}
	}
}
