// Stand-in for WinSCP's .NET assembly (namespace WinSCP, not served here), for the SFTP calls the
// project makes: open a session checking the server's host key fingerprint, list a folder,
// download a file, remove a file. The transfer runs through SSH.NET (Renci.SshNet) instead of the
// WinSCP program. A fingerprint is accepted in WinSCP's forms: "ssh-rsa 2048 xx:xx:...", an MD5
// "xx:xx:..." or a SHA-256 base64 value, several separated by ';'.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace WinSCP
{
    public enum Protocol
    {
        Sftp
    }

    public enum TransferMode
    {
        Binary
    }

    public sealed class SessionOptions
    {
        public Protocol Protocol { get; set; }

        public string HostName { get; set; }

        public int PortNumber { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string SshHostKeyFingerprint { get; set; }
    }

    public sealed class TransferOptions
    {
        public TransferMode TransferMode { get; set; }
    }

    public sealed class RemoteFileInfo
    {
        internal RemoteFileInfo(string name, bool isDirectory)
        {
            this.Name = name;
            this.IsDirectory = isDirectory;
        }

        public string Name { get; }

        public bool IsDirectory { get; }
    }

    public sealed class RemoteDirectoryInfo
    {
        internal RemoteDirectoryInfo(IList<RemoteFileInfo> files)
        {
            this.Files = new ReadOnlyCollection<RemoteFileInfo>(files);
        }

        public ReadOnlyCollection<RemoteFileInfo> Files { get; }
    }

    /// <summary>The outcome of a transfer: failures are kept, and Check throws the first.</summary>
    public sealed class TransferOperationResult
    {
        private readonly List<Exception> failures = new List<Exception>();

        public bool IsSuccess => this.failures.Count == 0;

        internal void AddFailure(Exception exception)
        {
            this.failures.Add(exception);
        }

        public void Check()
        {
            if (!this.IsSuccess)
            {
                // Rethrows the SSH.NET or I/O exception itself with its stack trace, whereas
                // WinSCP's Check throws a SessionRemoteException.
                ExceptionDispatchInfo.Capture(this.failures[0]).Throw();
            }
        }
    }

    public sealed class Session : IDisposable
    {
        private SftpClient client;

        public void Open(SessionOptions sessionOptions)
        {
            if (this.client != null)
            {
                throw new InvalidOperationException("The session is already open.");
            }

            if (string.IsNullOrWhiteSpace(sessionOptions.SshHostKeyFingerprint))
            {
                throw new ArgumentException("SessionOptions.SshHostKeyFingerprint must be set.");
            }

            int port = sessionOptions.PortNumber == 0 ? 22 : sessionOptions.PortNumber;
            // Connects through SSH.NET with password login only and sets Protocol aside, rather
            // than starting the WinSCP program as WinSCP's Session does.
            var client = new SftpClient(sessionOptions.HostName, port, sessionOptions.UserName, sessionOptions.Password);
            client.HostKeyReceived += (sender, e) => e.CanTrust = FingerprintMatches(sessionOptions.SshHostKeyFingerprint, e);
            try
            {
                client.Connect();
            }
            catch
            {
                client.Dispose();
                throw;
            }

            this.client = client;
        }

        public RemoteDirectoryInfo ListDirectory(string path)
        {
            return new RemoteDirectoryInfo(this.Client.ListDirectory(path).Select(f => new RemoteFileInfo(f.Name, f.IsDirectory)).ToList());
        }

        /// <summary>Downloads a remote file to a local file, or into a local folder under its own name.</summary>
        public TransferOperationResult GetFiles(string remotePath, string localPath, bool remove = false, TransferOptions options = null)
        {
            // This stub takes remotePath as one file and ignores the options argument, whereas
            // WinSCP's GetFiles also accepts wildcard masks and folders and applies the transfer
            // options.
            var result = new TransferOperationResult();
            string target = Directory.Exists(localPath) || localPath.EndsWith("\\") || localPath.EndsWith("/")
                ? Path.Combine(localPath.TrimEnd('\\', '/'), remotePath.Substring(remotePath.LastIndexOf('/') + 1))
                : localPath;
            try
            {
                using (Stream stream = File.Create(target))
                {
                    this.Client.DownloadFile(remotePath, stream);
                }

                if (remove)
                {
                    this.Client.DeleteFile(remotePath);
                }
            }
            catch (Exception ex) when (ex is SshException || ex is IOException || ex is UnauthorizedAccessException)
            {
                // A failed download leaves no partial local file.
                if (File.Exists(target))
                {
                    File.Delete(target);
                }

                result.AddFailure(ex);
            }

            return result;
        }

        public void RemoveFile(string path)
        {
            this.Client.DeleteFile(path);
        }

        public void Dispose()
        {
            if (this.client != null)
            {
                if (this.client.IsConnected)
                {
                    this.client.Disconnect();
                }

                this.client.Dispose();
                this.client = null;
            }
        }

        private SftpClient Client => this.client ?? throw new InvalidOperationException("The session is not open.");

        private static bool FingerprintMatches(string expected, HostKeyEventArgs e)
        {
            string md5 = string.Join(":", e.FingerPrint.Select(b => b.ToString("x2")));
            string sha256 = (e.FingerPrintSHA256 ?? string.Empty).TrimEnd('=');
            foreach (string fingerprint in expected.Split(';'))
            {
                string value = fingerprint.Trim().Split(' ').Last();
                if (string.Equals(value, md5, StringComparison.OrdinalIgnoreCase)
                    || (sha256.Length > 0 && string.Equals(value.TrimEnd('='), sha256, StringComparison.Ordinal)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
