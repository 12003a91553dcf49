/*
 * Implements IChannelListener with empty methods, so every logged message and every byte array
 * passed for saving is discarded.
 */
#pragma warning disable 1591

namespace App.Networking
{
	internal sealed class NullReporter : IChannelListener
	{
		
		public void LogMessage(string message)
		{ // LogMessage
		} // LogMessage
		
		public void SaveBytes(byte[] bytes, string filePath, string fileName, string fileDateTime, bool[] fileFlags)
		{ // SaveBytes
		} // SaveBytes
	} // NullReporter
} // App.Networking
#pragma warning restore 1591
