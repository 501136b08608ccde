namespace FASTER.Business.Helper
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Net;
    using System.IO;
    using Csla;
    using WinSCP;
    using Renci.SshNet;
    using Session = WinSCP.Session;

    /// <summary>
    /// Class that controls all of the FTP operations executions.
    /// </summary>
    public class FTPOperationHelper : BusinessBase<BusinessHelper>
    {
        /// <summary>
        /// FTP address.
        /// </summary>
        private string _ftpAddress;

        /// <summary>
        /// SFTP flag
        /// </summary>
        public bool _isSftp;

        /// <summary>
        /// FTP username.
        /// </summary>
        private readonly string _userName;

        /// <summary>
        /// FTP password.
        /// </summary>
        private readonly string _password;

        /// <summary>
        /// SSh server host key used for SFTP.
        /// </summary>
        private readonly string _sSHHostKeyFingerprint;

        /// <summary>
        /// FTP port number.
        /// </summary>
        private readonly string _port;

        /// <summary>
        /// FTP download path.
        /// </summary>
        private readonly string _downloadPath;

        /// <summary>
        /// Local storage path.
        /// </summary>
        private readonly string _localStoragePath;

        /// <summary>
        /// Initializes a new instance of the FTPOperationHelper class.
        /// </summary>
        private FTPOperationHelper()
        { }

        /// <summary>
        /// Initializes a new instance of the FTPOperationHelper class.
        /// </summary>
        /// <param name="ftpAddress">FTP adress of the site</param>
        /// <param name="userName">FTP user name</param>
        /// <param name="password">FTP password</param>
        /// <param name="sSHHostKeyFingerprint">SSh server host key</param>
        /// <param name="port">FTP port number</param>
        /// <param name="donwloadPath">FTP download path</param>
        /// <param name="fileLocation">FTP file location.</param>
        internal FTPOperationHelper(string ftpAddress, string userName, string password, string sSHHostKeyFingerprint, string port, string donwloadPath, string fileLocation, string localStoragePath = null)
        {
            this._userName = userName;
            this._password = password;
            this._port = port;
            this._downloadPath = donwloadPath;
            this._sSHHostKeyFingerprint = sSHHostKeyFingerprint;
            this._ftpAddress = ftpAddress;

            // Any fileLocation other than the SFTP enum name, including null, is treated as plain
            // FTP.
            if (fileLocation == Application.Common.CFI_FileLocation.FTP_SFTP.ToString())
            {
                this._isSftp = true;
            }
            else
            {
                // Download, DeleteFile and the FTP listing rely on this prefix, so they produce
                // usable URIs only for non-SFTP instances.
                this._ftpAddress = "ftp://" + ftpAddress;
            }

            // When left null, string concatenation with it yields just the file name, so SFTP
            // downloads land relative to the process's current directory.
            this._localStoragePath = localStoragePath;
        }

        /// <summary>
        /// Get the file name list.
        /// </summary>
        /// <param name="fileFormat">File format</param>
        /// <param name="startsWith">Start with the string</param>
        /// <param name="isCFI">If is CFI file or not</param>
        /// <returns></returns>
        public string[] GetFileList(string fileFormat, string startsWith, bool isCFI = false)
        {
            var result = new StringBuilder();
            WebResponse response = null;
            StreamReader reader = null;
            try
            {
                var fileStart = string.Empty;
                if (this._isSftp)
                {
                    // This rewrites the shared field on every call, so later calls see the
                    // stripped value; running it again changes nothing further.
                    this._ftpAddress = this._ftpAddress.Replace("//", "");
                    this._ftpAddress = this._ftpAddress.TrimEnd('/');
                    // A fingerprint selects WinSCP, which needs it to open the session; without
                    // one the SSH.NET client below is used instead.
                    if (!string.IsNullOrWhiteSpace(this._sSHHostKeyFingerprint))
                    {
                        // Setup session options
                        var sessionOptions = new SessionOptions
                        {
                            Protocol = Protocol.Sftp,
                            HostName = this._ftpAddress,
                            PortNumber = Convert.ToInt32(this._port),
                            UserName = this._userName,
                            Password = this._password,
                            SshHostKeyFingerprint = this._sSHHostKeyFingerprint
                        };

                        using (Session session = new Session())
                        {
                            // Connect
                            session.Open(sessionOptions);

                            // Download files
                            var transferOptions = new TransferOptions();
                            transferOptions.TransferMode = TransferMode.Binary;

                            // The WinSCP listing includes the "." and ".." entries, so they are
                            // dropped before the name tests.
                            foreach (string fileName in session.ListDirectory(this._downloadPath).Files.Where(file => file.Name != "." && file.Name != "..")
                                                                                            .Select(file => file.Name)) 
                            {
                                // startsWith must not be null, or ToLower throws; an empty string
                                // matches every name.
                                if (fileName.ToLower().StartsWith(startsWith.ToLower()))
                                {
                                    // The extension compare ignores case here, and fileFormat must
                                    // include the dot, since Path.GetExtension("a.CSV") returns
                                    // ".CSV".
                                    if (String.IsNullOrEmpty(fileFormat) || Path.GetExtension(fileName).Equals(fileFormat, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string remoteFilePath = this._downloadPath + "/" + fileName;
                                        // Joined as SaveSFTPFile joins it (and the caller reads it), so
                                        // _localStoragePath must end with a separator.
                                        string localFilePath = this._localStoragePath + fileName;

                                        result.Append(fileName).Append("\n");

                                        // The final false keeps the remote file after copying;
                                        // Check throws on a failed transfer, which aborts the loop
                                        // and the whole call.
                                        TransferOperationResult transferResult = session.GetFiles(remoteFilePath, localFilePath, false, transferOptions);

                                        // Did the download succeed?
                                        transferResult.Check();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        using (var client = new SftpClient(this._ftpAddress, Convert.ToInt32(this._port), this._userName, this._password))
                        {
                            client.Connect();

                            // The null argument is the optional progress callback.
                            var files = client.ListDirectory(this._downloadPath, null).ToList();
                            for (int i = 0; i < files.Count; i++)
                            {
                                var name = files[i].Name;
                                if (name.ToLower().StartsWith(startsWith.ToLower()))
                                {
                                    // Unlike the WinSCP branch, this extension compare is
                                    // case-sensitive, and "." and ".." are excluded only after the
                                    // prefix and extension tests.
                                    if (String.IsNullOrEmpty(fileFormat) || Path.GetExtension(name).Equals(fileFormat))
                                    {
                                        if (name != "." && name != "..")
                                        {
                                            result.Append(name);
                                            result.Append("\n");
                                            // Listing here has a side effect: each accepted name
                                            // is downloaded at once through the still-open client.
                                            this.SaveSFTPFile(client, name);
                                        }
                                    }
                                }
                            }
                            // Disconnects explicitly before the using block disposes the client.
                            client.Disconnect();
                        }
                    }
                }
                else
                {
                    this._ftpAddress = this._ftpAddress.TrimEnd('/');
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(this._ftpAddress + ":" + this._port + "/" + this._downloadPath + "/"));
                    request.UseBinary = true;
                    // Listing uses passive mode, while Download and DeleteFile set active mode.
                    request.UsePassive = true;
                    request.Credentials = new NetworkCredential(this._userName, this._password);
                    request.Method = WebRequestMethods.Ftp.ListDirectory;
                    response = request.GetResponse();
                    reader = new StreamReader(response.GetResponseStream());
                    // The ListDirectory response carries one name per line, and ReadLine returns
                    // null at its end.
                    fileStart = reader.ReadLine();
                    while (fileStart != null)
                    {
                        var period = fileStart.LastIndexOf('.');
                        // Only when isCFI is set, fileFormat is matched with its dot against
                        // Path.GetExtension, so ".csv" accepts "a.csv".
                        if (isCFI && fileStart.ToLower().StartsWith(startsWith.ToLower()))
                        {
                            if (String.IsNullOrEmpty(fileFormat) || Path.GetExtension(fileStart).Equals(fileFormat))
                            {
                                result.Append(fileStart);
                                result.Append("\n");
                            }
                        }

                        // This test compares the text after the last period, so it matches
                        // fileFormat given without a dot, such as "csv". Requiring period > 0
                        // rejects names that have no period or start with one.
                        if (fileStart.ToLower().StartsWith(startsWith.ToLower()) && period > 0 && fileStart.Substring(period + 1).Equals(fileFormat))
                        {
                            result.Append(fileStart);
                            result.Append("\n");
                        }

                        fileStart = reader.ReadLine();
                    }
                }
                if (!string.IsNullOrWhiteSpace(Convert.ToString(result)))
                {
                    // Drops the trailing separator so Split yields no empty last entry:
                    // "a.csv\nb.csv\n" becomes "a.csv\nb.csv", which splits into two names.
                    result.Remove(result.ToString().LastIndexOf('\n'), 1);
                }

                // The caller gets null rather than an empty array when nothing matched.
                return result.ToString().Equals(string.Empty) ? null : result.ToString().Split('\n');
            }
            catch
            {
                // Rethrows with the original stack, so the finally block still closes the reader
                // and response.
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Download file from FTP site to local destination.
        /// </summary>
        /// <param name="ftpFile">FTP file</param>
        /// <param name="downloadPath">Download path</param>
        /// <param name="generatedFileName">The newly generated file name</param>
        /// <returns>The result if FTP file is downloaded success</returns>
        public Boolean Download(string ftpFile, string downloadPath, string generatedFileName)
        {
            FtpWebResponse response = null;
            Stream responseStream = null;
            FileStream writeStream = null;
            try
            {
                // The file is copied in 2048-byte chunks rather than loaded whole into memory.
                int bufferSize = 2048;
                int readCount = 0;
                byte[] buffer = new byte[bufferSize];
                // FileMode.Create overwrites an existing file, and downloadPath is concatenated
                // directly, so it must end with a separator.
                writeStream = new FileStream(downloadPath + generatedFileName, FileMode.Create);
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(this._ftpAddress + ":" + this._port + "/" + this._downloadPath + "/" + ftpFile));
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                // Download and DeleteFile share this connection group name, so FtpWebRequest can
                // reuse one pooled connection across both.
                request.ConnectionGroupName = "FTPConnection";
                request.UseBinary = true;
                request.UsePassive = false;
                request.Credentials = new System.Net.NetworkCredential(this._userName, this._password);
                response = (FtpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();
                // Read returns 0 only at end of stream, which ends the copy loop.
                readCount = responseStream.Read(buffer, 0, bufferSize);

                while (readCount > 0)
                {
                    writeStream.Write(buffer, 0, readCount);
                    readCount = responseStream.Read(buffer, 0, bufferSize);
                }

                // The method only ever returns true; any failure surfaces as an exception instead.
                return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The response stream is released before the local file and the response.
                if (responseStream != null)
                {
                    responseStream.Dispose();
                }

                if (writeStream != null)
                {
                    writeStream.Dispose();
                }

                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Delete one file in the particular path on FTP site.
        /// </summary>
        /// <param name="ftpFile">The file need to be deleted</param>
        /// <returns>And indication whether the file is successfully deleted</returns>
        public Boolean DeleteFile(string ftpFile)
        {
            FtpWebResponse response = null;
            try
            {
                // The URI is built the same way as in Download, so ftpFile is resolved inside the
                // download path.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(this._ftpAddress + ":" + this._port + "/" + this._downloadPath + "/" + ftpFile));
                request.Method = WebRequestMethods.Ftp.DeleteFile;
                request.ConnectionGroupName = "FTPConnection";
                request.UseBinary = true;
                request.UsePassive = false;
                request.Credentials = new System.Net.NetworkCredential(this._userName, this._password);
                // The delete command is sent here, and a server refusal surfaces as a WebException
                // from GetResponse.
                response = (FtpWebResponse)request.GetResponse();
                return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Streams one remote file through an already connected SFTP client into the local storage
        /// folder, under the same name.
        /// </summary>
        private void SaveSFTPFile(SftpClient sftpClient, string fileName)
        {
            // File.Create truncates any existing local file of that name, and the using block
            // closes it even if the download fails.
            using (var fileStream = System.IO.File.Create(this._localStoragePath + fileName))
            {
                // Path.Combine can insert a backslash, which the SFTP server would not read as a
                // separator, so "in" and "a.csv" become "in\a.csv" and then "in/a.csv".
                var downloadFile = Path.Combine(this._downloadPath, fileName).Replace("\\", "/");

                sftpClient.DownloadFile(downloadFile, fileStream);
            }
        }
    }
}
