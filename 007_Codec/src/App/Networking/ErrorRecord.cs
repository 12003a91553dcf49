/*
 * Opens a file for writing as the base stream of a `StreamWrapper`, either appending to it or
 * replacing it.
 */
namespace App.Networking
{
    using System;
    using System.Windows;
    using System.IO;    
    using System.Security;
    using System.Security.Policy;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Net.Sockets;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.ServiceProcess;
    
    internal sealed class ErrorRecord : StreamWrapper 
    {
        internal ErrorRecord(string _file) : this(_file, false)
        {
        }

        /// <summary>
        /// Without a share mode, other handles are refused access while this one is open.
        /// </summary>
        internal ErrorRecord(string _file, bool _append) : this(_file, _append, System.IO.FileShare.None)
        {
        }

        internal ErrorRecord(string _file, bool _append, System.IO.FileShare _file_share)
        {
            try 
            {
                // When `_append` is false, `FileMode.Create` overwrites an existing file.
                BaseStream = FileOpener.Open(_file, (_append ? System.IO.FileMode.Append : System.IO.FileMode.Create) ,System.IO.FileAccess.Write ,_file_share);
            } 
            catch (System.Exception j) 
            {
                System.Exception _ex = j;

		        // Any failure, including one that is already an `IOException`, is rethrown as a
		        // new `IOException` with the same message and the original as `InnerException`.
		        throw new System.IO.IOException(_ex.Message, _ex);
            }
        }
    }
}
