/*
 * Wraps a single path string in an optional FileInfo and answers questions about it: full name,
 * existence, length, resolved path and creating its directory. The constructor decides once
 * whether a FileInfo is built, and every instance method branches on that null or catches
 * failures, returning a fixed fallback such as false, 0 or the original path. The static helpers
 * at the end forward one Stream or WinForms call and run it only when two key arguments XOR to a
 * set constant.
 */
using System;

namespace Hashing
{
    internal sealed class FileEntry
    {
        private System.IO.FileInfo file;

        private string path;

        /// <summary>
        /// Runs once per type, before first use, so the hook is in place before any FileEntry is
        /// built.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static FileEntry()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        internal FileEntry(string path)
        {
            this.path = path;
            // The decoded string is a sentinel path: when path equals it, no FileInfo is created
            // and file stays null.
            bool flag = !MessageDecoder.ValuesEqual<string, string>(path, CbcCipher.DecodeString(3, 'Ó', 1103844207), 22, 120);
            if (flag)
            {
                // A path FileInfo rejects also leaves file null rather than throwing, so the
                // constructor never fails on bad input.
                try
                {
                    this.file = new System.IO.FileInfo(path);
                }
                catch (Exception)
                {
                    this.file = null;
                }
            }
            else
            {
                this.file = null;
            }
        }

        internal string GetFullName()
        {
            if (this.file == null)
            {
                return CbcCipher.DecodeString(3, '\u0018', 1103844207);
            }
            return (string)(object)NumberReader.Ⴅ<System.IO.FileSystemInfo>(this.file, 413, 'ǩ');
        }

        internal bool Exists()
        {
            if (this.file == null)
            {
                return false;
            }
            // Falls back to HasFile, so a path that passes that directory check also counts as
            // existing.
            if (FileContentStream.FileExists<System.IO.FileSystemInfo>(this.file, 713, 679))
            {
                return true;
            }
            return this.HasFile();
        }

        internal long GetLength()
        {
            long result;
            // Any exception yields 0, so a failure looks the same as an empty file.
            try
            {
                result = ႷႠ.Ⴃ<System.IO.FileInfo>(this.file, 'ʁ', 695);
            }
            catch (Exception)
            {
                result = 0L;
            }
            return result;
        }

        internal string GetPath()
        {
            // With no FileInfo the stored path is returned unchanged, so this never returns null
            // for a non-null input.
            return (this.file == null) ? this.path : DataReader.GetFullPath<System.IO.FileSystemInfo>(this.file, 'ʷ', 705);
        }

        internal bool HasFile()
        {
            return this.file != null && AppException.DirectoryExists<string>(DataReader.GetFullPath<System.IO.FileSystemInfo>(this.file, '\b', 126), 'Ί', 937);
        }

        internal bool EnsureDirectory()
        {
            bool result;
            // The first branch runs when the full path passes the existing-file test and ensures a
            // directory derived from it; otherwise the full path itself is created as a directory.
            // Any exception gives false.
            try
            {
                if (PatternMatcher.IsExistingFilePath<string>(DataReader.GetFullPath<System.IO.FileSystemInfo>(this.file, 'm', 27), 750, 666))
                {
                    StreamWrapper.EnsureDirectory<string>(ErrorMessages.ႠႤ<string>(DataReader.GetFullPath<System.IO.FileSystemInfo>(this.file, 'ŏ', 313), 'ɒ', 529), 'Ť', 367);
                }
                else
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetFullPath(DataReader.GetFullPath<System.IO.FileSystemInfo>(this.file, 'Ƥ', 466)));
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        internal static System.IO.Stream OpenStream(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
        {
            // The caller owns the returned stream and must close it; FileStream throws on an
            // invalid path or mode.
            return new System.IO.FileStream(path, mode, access, share);
        }

        [System.Security.SecuritySafeCritical]
        internal static void CloseStream<T0>(T0 stream, char key, char check) where T0 : System.IO.Stream
        {
            // Closes only when key XOR check is 49, for example 'A' (65) with 112.
            if (((key ^ check) - 49) == 0)
            {
                stream.Close();
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static void SetEnabled<T0>(T0 control, bool enabled, short key, int check) where T0 : System.Windows.Forms.Control
        {
            // Sets Enabled only when check XOR key is 73; otherwise the control is unchanged.
            if (((check ^ key) - 73) == 0)
            {
                control.Enabled = enabled;
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static void SetCellValue<T0, T1>(T0 cell, T1 value, int key, int check) where T0 : System.Windows.Forms.DataGridViewCell
        {
            // Assigns the boxed value only when key XOR check is 50.
            if (((key ^ check) - 50) == 0)
            {
                cell.Value = (object)value;
            }
        }
    }
}
