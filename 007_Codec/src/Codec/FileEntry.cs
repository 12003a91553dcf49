/*
 * Wraps a path in a FileInfo and answers name, existence, length, path and directory queries about
 * it. The constructor stores the raw path in state. It leaves fileInfo null when a helper check on
 * the path succeeds or when FileInfo construction throws. It also always builds a
 * FileNotFoundException that names the path. Most queries test for a null fileInfo and fall back
 * to a fixed answer or the raw path. Length and TryCreateDirectory instead catch any exception and
 * return 0 or false.
 */
using ႳႰႣ;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Codec
{
    internal sealed class FileEntry
    {
        private FileInfo fileInfo;
        private l state;

        internal FileEntry(string path)
        {
            // The raw path is kept so that GetPath can still return it when fileInfo is null.
            this.state.Ⴅ = path;
            if (nsoftware.core.AboutBox.Ⴓ<string, string>(path, CertificateSaveDialog.Ⴅ(11, 1902181547, 6), 'ɫ', 609))
            {
                this.fileInfo = (FileInfo)null;
            }
            else
            {
                // If FileInfo throws for a path it rejects, the entry then behaves like a missing
                // file instead of failing.
                try
                {
                    this.fileInfo = new FileInfo(path);
                }
                catch (Exception)
                {
                    this.fileInfo = (FileInfo)null;
                }
            }
            // The exception is only built and stored here; nothing in this class throws it.
            this.state.Ⴀ = (object)new FileNotFoundException(XteaEncryptor3.JoinStrings<string, string, string>(NativeStrings.DecodeString(7, 818732705, typeof(CipherHelper)), path, ErrorText.Ⴃ(null, 0, 'ô', 1841367906), 'ū', 309));
        }

        internal string GetName()
        {
            if (this.fileInfo == null)
                return CertificateSaveDialog.Ⴅ(15, 1902181551, 2);
            return FileKeyReader.GetName<FileSystemInfo>(this.fileInfo, 'Φ', 937);
        }

        internal bool IsPresent()
        {
            if (this.fileInfo == null)
                return false;
            // A path counts as present when it is an existing file or an existing directory.
            return WrappedStream.CheckFileExists<FileSystemInfo>(this.fileInfo, 836, 849) || this.IsDirectory();
        }

        internal long Length()
        {
            try
            {
                return RequestHandler.Ⴈ<FileInfo>(this.fileInfo, 108, '\u0014');
            }
            catch (Exception)
            {
                // Any exception during the lookup is reported as a length of zero.
                return 0L;
            }
        }

        internal string GetPath()
        {
            if (this.fileInfo == null)
                return this.state.Ⴅ;
            return SymmetricBase2.Ⴜ<FileSystemInfo>(this.fileInfo, 905, 'ϰ');
        }

        internal bool IsDirectory()
        {
            if (this.fileInfo == null)
                return false;
            return ItemProcessor.DirectoryExists<string>(SymmetricBase2.Ⴜ<FileSystemInfo>(this.fileInfo, 304, 'ŉ'), 653, 'ʚ');
        }

        internal bool TryCreateDirectory()
        {
            try
            {
                // If the helper check on the path fails, the full path is created as a directory.
                // Otherwise a directory is ensured for a part taken from the path.
                if (!ControlSetters.HasFileExtension<string>(SymmetricBase2.Ⴜ<FileSystemInfo>(this.fileInfo, 340, 'ĭ'), '½', 173))
                    Directory.CreateDirectory(Path.GetFullPath(SymmetricBase2.Ⴜ<FileSystemInfo>(this.fileInfo, 558, 'ɗ')));
                else
                    SessionHandler.EnsureDirectory<string>(XteaDecryptor2.GetPathPart<string>(SymmetricBase2.Ⴜ<FileSystemInfo>(this.fileInfo, 882, '̋'), 'ɓ', 'ɺ'), 'Ή', '\u0380');
                return true;
            }
            catch (Exception)
            {
                // Any exception is reported as false instead of propagating to the caller.
                return false;
            }
        }

        internal static Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(path, mode, access, share);
        }

        internal static void CopyToNative(char[] source, int startIndex, nint destination, int length, char check1, short check2)
        {
            // The chars are copied to unmanaged memory only when check1 XOR check2 equals 95;
            // otherwise nothing is copied.
            if ((check1 ^ check2) - 95 == 0)
                Marshal.Copy(source, startIndex, destination, length);
        }
    }
}
