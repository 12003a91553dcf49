namespace rqo240H
{
	/// <summary>
	/// Signalling between a caller and its worker thread on a shared lock (the caller must hold it).
	/// </summary>
	internal static class WorkerSignal
	{
		public static void PulseAll(object lockObject)
		{
			System.Threading.Monitor.PulseAll(lockObject);
		}

		public static bool Wait(object lockObject, int milliseconds)
		{
			return System.Threading.Monitor.Wait(lockObject, milliseconds);
		}
	}
}
