/*
 * Turns the share of input consumed into percentage steps of size retryCount, with chunkIndex
 * keeping the next step across calls.
 */
namespace Ciphers
{
    using System.IO;

    internal sealed partial class Base64TableBuilder : ThreadWorker
    {
        /// <summary>
        /// Reports progress for every chunk of the input that has been consumed.
        /// </summary>
        private void CopyChunks()
        {
            // A zero bytesRead would divide by zero below, and a zero retryCount would keep the
            // loop from ever ending.
            if (!hasPending || retryCount == 0 || bytesRead == 0)
            {
                return;
            }

            try
            {
                int percent = (bytesRead - InputStream.Remaining()) * 100 / bytesRead;
                // Example: 200 bytesRead with 100 remaining gives 50; with retryCount 20 and
                // chunkIndex 1, steps 20 and 40 are reported and chunkIndex ends at 3.
                while (percent >= retryCount * chunkIndex)
                {
                    ReportProgress(retryCount * chunkIndex);
                    chunkIndex++;
                }
            }
            catch (IOException)
            {
                // An IOException from reading Remaining surfaces as a DecodeException.
                throw new DecodeException(5, ErrorFormatter.Format(1038538274, null, null, 8));
            }
        }
    }
}
