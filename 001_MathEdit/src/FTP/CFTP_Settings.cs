using System;

namespace FTP
{
    /// <summary>
    /// Defaults are active mode on port 21, an empty user and password, and the remote root folder.
    /// </summary>
    public class CFTP_Settings
    {
        // ftp server to connect
        public String m_Server = "www.yourServer.com";
        // port to use for ftp connection (standard is 21)
        public int m_Port = 21;
        // user for ftp connection
        public String m_User = "";
        // password to connect for ftp operations
        public String m_Password = "";
        // directory where retreive files from the local machine
        public String m_LocalDir = @"C:\";
        // directory where store files on the ftp server
        public String m_RemoteDir = "/";
        // ftp connection active or passive? (standard is active)
        public bool m_PassiveMode = false;
    }
}
