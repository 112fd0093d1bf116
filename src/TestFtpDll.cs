/*
 * Wraps the Windows WinINet FTP functions through P/Invoke so a caller can open an Internet
 * session, connect to an FTP host, then change directory, find a file, download, upload or delete.
 * funIOpen gets a session handle and funIConnect gets a connection handle from it, opening the
 * session first when none exists. Each FTP wrapper first requires funIConnected to pass, then
 * clears the last-error code, makes the native call and, on a failed result with a nonzero code,
 * throws with the text funGetError stored. Both handles, the error fields and one reused FileData
 * record are shared state, so one instance serves one connection at a time.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace DalviVik
{
    /// <summary>
    /// Only an outer holder: its empty constructor does nothing, and the work is in the nested
    /// FileData record and FtpDll class.
    /// </summary>
    public class TestFtpDll
    {
        public TestFtpDll()
        {

        }
        /// <summary>
        /// The sequential layout mirrors the native find-data record. The fields must keep this
        /// order and these sizes: the name holds 260 characters (MAX_PATH) and the short name 14.
        /// CharSet.Auto picks the wide form to match the Auto imports.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class FileData
        {
            /// <summary>
            /// Attribute bits of the found entry, as the native search fills them in.
            /// </summary>
            public int fileAttributes;
            /// <summary>
            /// Each time is split into a low and a high 32-bit half of a 64-bit file time. To join
            /// them, read the low half as unsigned: (long)(uint)low | ((long)high &lt;&lt; 32).
            /// </summary>
            public int creationTime_lowDateTime;
            public int creationTime_highDateTime;
            public int lastAccessTime_lowDateTime;
            public int lastAccessTime_highDateTime;
            public int lastWriteTime_lowDateTime;
            public int lastWriteTime_highDateTime;
            /// <summary>
            /// The size is split the same way: size = high * 4294967296 + (uint)low. For example,
            /// high 1 and low 0 give 4294967296 bytes.
            /// </summary>
            public int nFileSizeHigh;
            public int nFileSizeLow;
            public int dwReserved0;
            public int dwReserved1;
            /// <summary>
            /// ByValTStr embeds a fixed character array in the record rather than a pointer, so the
            /// native side writes the name in place and marshalling turns it into a string.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String fileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public String alternateFileName;
        }
        /// <summary>
        /// Holds the WinINet constants and imports plus the per-instance session state. Its
        /// wrappers turn native failures into exceptions whose text comes from funGetError.
        /// </summary>
        public class FtpDll
        {

            // misc. constants
            public const uint OPEN_TYPE_PRECONFIG = 0;		    // use IE setting - (IE5 and older version proxy cfg)
            /// <summary>
            /// Access type for InternetOpen. funIOpen passes this one, so no proxy is used and the
            /// proxy strings are not consulted.
            /// </summary>
            public const uint OPEN_TYPE_DIRECT = 1;		        // direct to net
            public const uint OPEN_TYPE_PROXY = 3;			    // use named proxy
            public const uint OPEN_TYPE_GATEWAY = 2;
            /// <summary>
            /// funIConnect treats a port of 0, like 21, as a request for the default FTP port.
            /// </summary>
            public const uint INVALID_PORT_NUMBER = 0;      // use default port
            // Default service port numbers (where the ports are INTERNET_PORT types):
            public const uint DEFAULT_FTP_PORT = 21;           // default for FTP servers
            /// <summary>
            /// Of these ports, only the FTP one is used by the code below.
            /// </summary>
            public const uint DEFAULT_GOPHER_PORT = 70;        //    "     "  gopher    "
            public const uint DEFAULT_HTTP_PORT = 80;          //    "     "  HTTP      "
            public const uint DEFAULT_HTTPS_PORT = 443;        //    "     "  HTTPS     "
            public const uint DEFAULT_SOCKS_PORT = 1080;        //    "     "  Socks     "
            //    service type
            public const uint SERVICE_FTP = 1;
            public const uint SERVICE_GOPHER = 2;
            public const uint SERVICE_HTTP = 3;
            //  connection states
            public const uint CONNECTION_MODEM = 1;
            /// <summary>
            /// The connection states are single bits (1, 2, 4, 8), so InternetGetConnectedState can
            /// report several at once in one flags value.
            /// </summary>
            public const uint CONNECTION_LAN = 2;
            public const uint CONNECTION_PROXY = 4;
            public const uint CONNECTION_MODEM_BUSY = 8;
            //  ftp transfer types
            public const uint FTP_TRANSFER_TYPE_ASCII = 1;
            /// <summary>
            /// Transfer types for the flags argument of FtpGetFile and FtpPutFile. The wrappers
            /// below pass 0 in that argument.
            /// </summary>
            public const uint FTP_TRANSFER_TYPE_BINARY = 2;

            //  regarding LastError:
            [DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Auto)]
            public static extern uint SetLastError(uint uiErrorCode);
            /// <summary>
            /// funClearError zeroes the thread's error code through the SetLastError import.
            /// funGetError reads codes through Marshal.GetLastWin32Error, which returns the value
            /// the runtime saved after an import marked SetLastError = true.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = false, CharSet = CharSet.Auto)]
            public static extern uint GetLastError();


            //  regarding WinINet (handling Internet protocols):
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool InternetGetLastResponseInfo(
                    ref uint ulError,
                    [MarshalAs(UnmanagedType.LPTStr)]	StringBuilder strBuffer,
                    ref uint ulBufferLength
                    );

            /// <summary>
            /// With CharSet.Auto and no ExactSpelling, the runtime binds the wide ("W") export of
            /// each WinINet function, so strings cross as UTF-16. The returned IntPtr is the
            /// session handle, and zero means failure.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern IntPtr InternetOpen(
                    String strAppName,	// A null-terminated string that contains the name of an application or entity
                                        // calling the Win32 Internet functions. This name is used as the user
                                        // agent in the HTTP protocol.
                    uint ulAccessType,	// An unsigned long integer that contains the type of access required.
                    String strProxy,

                    //        A pointer to a NULL-terminated string containing either the name of the
                    //        proxy server to use when proxy access is specified by passing
                    //        INTERNET_OPEN_TYPE_PROXY in the dwAccessType parameter, or a pointer
                    //        to a string containing an address if passing
                    //        INTERNET_OPEN_TYPE_PRECONFIG_WITH_NO_AUTOPROXY or
                    //        WPAD_OPTION_AUTO_PROXY_CONFIG_URL.

                    String strProxyBypass,

                    //        A pointer to a NULL-terminated string containing an optional list of
                    //        host names or IP addresses, or both, that should not be routed through
                    //        the proxy when the dwAccessType parameter is set to
                    //        INTERNET_OPEN_TYPE_PROXY.

                    uint ulFlags		// flags
                    );
            /// <summary>
            /// Returns a connection handle that is a child of the session handle, or zero on
            /// failure. The user name and password go to the FTP login.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern IntPtr InternetConnect(
                    IntPtr ulSession,	// binary session identifier
                    String strServer,
                    uint ulPort,		// port address no. (0 == INTERNET_INVALID_PORT_NUMBER)
                    String strUser,
                    String strPassword,

                    uint ulService,	// service (FTP, HTTP, socks)
                    uint ulFlags,		// flags
                    uint ulContext		// context=0
                    );

            /// <summary>
            /// Fills ulFlags with the CONNECTION_* bits for the computer as a whole. It takes no
            /// session or connection handle.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool InternetGetConnectedState(
                    ref uint ulFlags,	// flags
                    uint ulReserved		// reserved=0
                    );

            //  regarding FTP:
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool FtpSetCurrentDirectory(
                    IntPtr ulSession,	// binary session identifier
                    String strPath);
            /// <summary>
            /// FileData is a class, so it is passed by reference. [In, Out] copies what the native
            /// side writes back into the same managed object. The returned search handle is zero on
            /// failure.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern IntPtr FtpFindFirstFile(
                    IntPtr ulSession,
                    String strPath,

                    [In, Out]               FileData dirData, //found dir...
                    uint ulFlags,
                    uint ulContext);

            /// <summary>
            /// With bolFailIfExist false, an existing local file of the same name is overwritten
            /// rather than the call failing.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool FtpGetFile(
                    IntPtr ulSession,
                    String strRemoteFile,
                    String strLocalFile,
                    bool bolFailIfExist,
                    uint ulFlags,
                    uint ulInetFals,
                    uint ulContext
                    );
            /// <summary>
            /// Uploads the local file to the given remote name on the current connection's server.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool FtpPutFile(
                    IntPtr ulSession,
                    String strLocalFile,

                    String strRemoteFile,
                    uint ulFlags,
                    uint ulContext
                    );
            /// <summary>
            /// Deletes a remote file. funFTPDeleteFile treats a failure with code 2 as tolerable.
            /// </summary>
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool FtpDeleteFile(
                    IntPtr ulSession,
                    String strFileName
                    );

            //  internet closing process:
            [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern bool InternetCloseHandle(
                IntPtr ulSession
                );

            //  global variables used in the FTP connections...
            private uint remotePort = DEFAULT_FTP_PORT;
            /// <summary>
            /// Session handle from InternetOpen; zero means no session is open. funIConnect checks
            /// it to decide whether to call funIOpen.
            /// </summary>
            private IntPtr hInternetSession = new IntPtr(0);
            /// <summary>
            /// Connection handle from InternetConnect, used by every Ftp* wrapper. Zero means no
            /// connection, and funIConnected throws in that case.
            /// </summary>
            private IntPtr hInternetConnection = new IntPtr(0);
            /// <summary>
            /// Last code read by funGetError. Callers build exception text from it and from
            /// strErrorText.
            /// </summary>
            private uint intErrorValue = 0;   // not actually required...
            private String strErrorText = "";
            /// <summary>
            /// When true, every catch writes the exception message to the console before
            /// rethrowing. Since it starts true and is not changed here, that logging always
            /// happens.
            /// </summary>
            private bool bolDebug = true;
            /// <summary>
            /// A single record reused by every funFTPFirstFile call, so each search overwrites the
            /// previous result.
            /// </summary>
            private FileData myFileData;

           

            /// <summary>
            /// Allocates the find-data record once so FtpFindFirstFile always has an object to
            /// fill.
            /// </summary>
            public FtpDll()
            {
                myFileData = new FileData();
            }
            /// <summary>
            /// Sets only the port that funIConnect will use, not a host. It takes effect on the
            /// next funIConnect call.
            /// </summary>
            public void setRemoteHost(uint port)
            {
                remotePort = port;
            }

            public void funIOpen()
            {
                // The proxy strings are empty because direct access is requested. InternetOpen
                // does not consult them in that mode.
                String strProxy = "", strProxyBypass = "";

                try
                {
                    funClearError();
                    // The agent name is "FTPTest" and the flags are 0, so calls are synchronous.
                    // The handle replaces whatever hInternetSession held before.
                    hInternetSession = InternetOpen("FTPTest", OPEN_TYPE_DIRECT, strProxy, strProxyBypass, 0);
                    //   call this function first time after program opens 
                    //			 returns an open handle to integrated Win INet function
                    // ulFlags options: INTERNET_FLAG_ASYNC - calls become background events
                    //					INTERNET_FLAG_FROM_CACHE - ignored at the moment...

                    if (hInternetSession == IntPtr.Zero && funGetError())
                    {
                        // Only a zero session handle is a failure; its codes 127 and 87 are still
                        // not treated as failures. Any other nonzero code throws.
                        if ((intErrorValue != 127) && (intErrorValue != 87)) // try to stop spurious error values... 
                        {
                            throw new Exception("funIOpen failed, error value: " + intErrorValue + " - " + strErrorText);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }
            /// <summary>
            /// Reports whether the machine has any network connection. It throws when there is no
            /// connection handle or when the state query fails with a code.
            /// </summary>
            public bool funIConnected()
            {
                uint sFlags = 0;
                bool bolConnected = false;

                try
                {
                    // A connection handle, not just a session, is required. Each FTP wrapper calls
                    // this first, so every FTP operation fails with an exception until funIConnect
                    // has succeeded.
                    if (hInternetConnection != IntPtr.Zero)
                    {
                        funClearError();
                        bool bolState = InternetGetConnectedState(ref sFlags, 0);

                        // Any bit counts as connected. For example, a LAN-only machine reports 2
                        // (CONNECTION_LAN), giving true. The result rests on the flags and not on
                        // the returned bool.
                        if (sFlags > 0) bolConnected = true;

                        // A false result only throws when a nonzero error code was recorded.
                        // Otherwise the flags-based answer is returned.
                        if (!bolState && funGetError())
                        {
                            throw new Exception("funIConnected failed, error value: " + intErrorValue + " - " + strErrorText);
                        }
                    }
                    else
                    {
                        throw new Exception("funIConnected failed; need to establish an Internet session first!");
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
                return bolConnected;
            }
            /// <summary>
            /// Connects with a built-in host and anonymous login by delegating to the
            /// three-argument overload. Any exception is logged and rethrown.
            /// </summary>
            public void funIConnect()
            {
                try
                {
                    // let's assume some of the details... 
                    String strHostURL = "ftp.microsoft.com", strUser = "anonymous", strPW = "guest@mail.example";
                    funIConnect(strHostURL, strUser, strPW);
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }
            /// <summary>
            /// This connects to an FTP host on the session and opens the session first if needed.
            /// The connection handle is kept in hInternetConnection and used by all the Ftp*
            /// wrappers. Calling it again closes the earlier handle before replacing it.
            /// </summary>
            public void funIConnect(String strHostURL, String strUser, String strPW)
            {
                // funIOpen runs outside the try below, so its own exception reaches the caller
                // without a second log line from here.
                if (hInternetSession == IntPtr.Zero)
                {
                    funIOpen();
                    //	ulPort
                    //		TCP/IP port on the server (as in INTERNET_DEFAULT_FTP_PORT). If this
                    //		parameter is zero, the default port is used.

                    //	ulService
                    //		Type of service to access. For possible values, see the Remarks
                    //		section.
                }
                try
                {
                    // An earlier connection is closed before its handle is replaced.
                    if (hInternetConnection != IntPtr.Zero) { InternetCloseHandle(hInternetConnection); hInternetConnection = IntPtr.Zero; }
                    funClearError();

                    // A stored port of 0 or 21 both yield 21. Any other value is passed through.
                    // For example, setRemoteHost(2121) makes this connect to port 2121.
                    if ((remotePort == INVALID_PORT_NUMBER) || (remotePort == DEFAULT_FTP_PORT))
                        hInternetConnection = InternetConnect(hInternetSession, strHostURL, DEFAULT_FTP_PORT, strUser, strPW, SERVICE_FTP, 0, 0);
                    else
                        hInternetConnection = InternetConnect(hInternetSession, strHostURL, remotePort, strUser, strPW, SERVICE_FTP, 0, 0);

                    if (hInternetConnection == IntPtr.Zero && funGetError())
                    {
                        throw new Exception("funIConnect failed, error value: " + intErrorValue + " - " + strErrorText);
                    }

                    if (hInternetConnection == IntPtr.Zero)
                    {
                        throw new Exception("Failed to get a handle in funIConnect - no error code given!");
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// Changes the server's current directory on the connection, so later relative names in
            /// get, put, delete and find resolve against it.
            /// </summary>
            public void funFTPChangeDir(String strDir)
            {
                try
                {
                    if (!funIConnected())
                    {
                        throw new Exception("Please connect to FTP host first!");
                    }

                    funClearError();
                    // FtpSetCurrentDirectory returns false on failure. Only a failure with a
                    // nonzero code throws.
                    if (!FtpSetCurrentDirectory(hInternetConnection, strDir) && funGetError())
                    {
                        throw new Exception("funFTPChangeDir failed, error value: " + intErrorValue + " - " + strErrorText);
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// Returns the name of the first entry that matches strPath, or an empty string if an
            /// error is raised. Calling it again with the same pattern returns the same first
            /// match, because the search handle is not kept.
            /// </summary>
            public String funFTPFirstFile(String strPath)
            {
                String strFile = "";

                try
                {
                    if (!funIConnected())
                    {
                        throw new Exception("Please connect to FTP host first!");
                    }

                    funClearError();
                    // Only the filled FileData is used; the search handle is closed, as the
                    // connection allows one search at a time.
                    IntPtr hFind = FtpFindFirstFile(hInternetConnection, strPath, myFileData, 0, 0);

                    // A zero search handle with a nonzero code, such as 18 ("There are no more
                    // files."), throws with the mapped text.
                    if (hFind == IntPtr.Zero && funGetError())
                    {
                        throw new Exception("funFTPFirstFile failed, error value: " + intErrorValue + " - " + strErrorText);
                    }
                    else
                    {
                        // Only the long name is returned. The other fields stay in myFileData
                        // until the next search overwrites them.
                        strFile = myFileData.fileName;
                        InternetCloseHandle(hFind);
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
                return strFile;
            }

            /// <summary>
            /// Downloads a remote file to a local path, replacing any existing local file. It
            /// passes 0 for the flags, attributes and context.
            /// </summary>
            public void funFTPGetFile(String strRemoteFile, String strLocalFile)
            {
                try
                {
                    if (!funIConnected())
                    {
                        throw new Exception("Please connect to FTP host first!");
                    }

                    funClearError();
                    if (!FtpGetFile(hInternetConnection, strRemoteFile, strLocalFile, false, 0, 0, 0) && funGetError())
                    {
                        throw new Exception("funFTPGet failed, error value: " + intErrorValue + " - " + strErrorText);
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }
            /// <summary>
            /// Uploads a local file to the remote name. It passes 0 for both the flags and the
            /// context.
            /// </summary>
            public void funFTPPutFile(String strLocalFile, String strRemoteFile)
            {
                try
                {
                    if (!funIConnected())
                    {
                        throw new Exception("Please connect to FTP host first!");
                    }

                    funClearError();
                    if (!FtpPutFile(hInternetConnection, strLocalFile, strRemoteFile, 0, 0) && funGetError())
                    {
                        throw new Exception("funFTPPut failed, error value: " + intErrorValue + " - " + strErrorText);
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }
            /// <summary>
            /// Deletes a remote file. The native failure is checked against code 2 before deciding
            /// whether to throw.
            /// </summary>
            public void funFTPDeleteFile(String strFileName)
            {
                try
                {
                    if (!funIConnected())
                    {
                        throw new Exception("Please connect to FTP host first!");
                    }

                    funClearError();
                    if (!FtpDeleteFile(hInternetConnection, strFileName) && funGetError())
                    {
                        // Code 2 maps to "The system cannot find the file specified." Here it is
                        // logged in debug mode and the method returns normally. Any other nonzero
                        // code throws.
                        if (intErrorValue == 2)
                        {
                            if (bolDebug) Console.WriteLine("funFTPDeleteFile succeeded, but returned an error code 2 - ignored!");
                        }
                        else
                        {
                            throw new Exception("funFTPDeleteFile failed, error value: " + intErrorValue + " - " + strErrorText);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (bolDebug) Console.WriteLine(e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// This closes the connection handle and then the session handle. Both fields are
            /// zeroed, the session field even when its close reports an error.
            /// </summary>
            public void funFTPDisconnect()
            {
                if (hInternetSession != IntPtr.Zero)
                    try
                    {
                        // The connection is closed before its parent session, and its close result
                        // is not checked.
                        if (hInternetConnection != IntPtr.Zero) { InternetCloseHandle(hInternetConnection); hInternetConnection = IntPtr.Zero; }
                        funClearError();
                        if (!InternetCloseHandle(hInternetSession) && funGetError())
                        {
                            throw new Exception("funFTPDisconnect failed, error value: " + intErrorValue + " - " + strErrorText);
                        }
                    }
                    catch (Exception e)
                    {
                        if (bolDebug) Console.WriteLine(e.Message);
                        throw e;
                    }
                // Reached when the session handle was already zero or its close raised no
                // exception. The session is then marked closed, so a later funIConnect opens a new
                // one.
                hInternetSession = IntPtr.Zero;
            }

            /// <summary>
            /// Zeroes the thread's error code before a WinINet call. The next funGetError can then
            /// tell a code the call set from a zero.
            /// </summary>
            public void funClearError()
            {
                SetLastError(0);
            }

            /// <summary>
            /// This maps the last-error code of the latest WinINet call to a message in
            /// strErrorText and stores the code in intErrorValue. It returns true for any nonzero
            /// code. Unlisted codes still count as errors and get the "Unknown error code" text.
            /// </summary>
            public bool funGetError()
            {
                // Codes are cast from int to uint, so a value stays the same positive number for
                // the range used in the cases below.
                intErrorValue = (uint)Marshal.GetLastWin32Error();

                // Each case only sets strErrorText. The return value depends on intErrorValue
                // alone, so a code with no case still counts as an error.
                switch (intErrorValue)
                {
                    case 2:
                        strErrorText = "The system cannot find the file specified.";
                        break;
                    // 12003 means the server sent its own reply. Its text is fetched with
                    // InternetGetLastResponseInfo in two calls.
                    case 12003:
                        //12003 - The server has returned an extended error. Retrieve the text using InternetGetLastResponseInfo
                        try
                        {
                            StringBuilder strError = new StringBuilder();
                            uint ulBufferLength = 0;
                            // The first call passes a length of 0, so WinINet writes back the
                            // number of characters it needs in ulBufferLength instead of the text.
                            // intErrorValue is passed by ref, so the server's code written here
                            // replaces 12003, and the final return tests that new value.
                            InternetGetLastResponseInfo(
                                    ref intErrorValue,
                                    strError,
                                    ref ulBufferLength
                                        );
                            if (ulBufferLength > 0)
                            {
                                // A buffer of ulBufferLength characters takes the reply text in
                                // the second call.
                                strError = new StringBuilder((int)ulBufferLength);
                                InternetGetLastResponseInfo(
                                    ref intErrorValue,
                                    strError,
                                    ref ulBufferLength
                                        );
                                // A second length of 0 means no text came back, which gets its own
                                // fallback message.
                                if (ulBufferLength > 0)
                                { // assume strError is still 0 terminated...
                                    strErrorText = "The server has returned an extended error: " + strError;
                                }
                                else
                                {
                                    strErrorText = "The server has returned an extended error, but the text can not be recovered at all?!?.";
                                }
                            }
                            else
                            {
                                strErrorText = "The server has returned an extended error, but the text can not be recovered!?.";
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception here is logged but not rethrown. strErrorText then
                            // keeps its previous value, and the method still returns based on
                            // intErrorValue.
                            if (bolDebug) Console.WriteLine(e.Message);
                        }
                        break;
                    case 12029:
                        strErrorText = "The attempt to connect to the server failed.";
                        break;
                    case 12042:
                        strErrorText = "The application is posting and attempting to change multiple lines of text on a server that is not secure.";
                        break;
                    case 12044:
                        strErrorText = "The server is requesting client authentication.";
                        break;
                    case 12046:
                        strErrorText = "Client authorization is not set up on this computer.";
                        break;
                    case 12030:
                        strErrorText = "The connection with the server has been terminated.";
                        break;
                    case 12031:
                        strErrorText = "The connection with the server has been reset.";
                        break;
                    case 12049:
                        strErrorText = "Another thread has a password dialog in progress.";
                        break;
                    case 12032:
                        strErrorText = "The Win32 Internet function needs to redo the request.";
                        break;
                    case 12036:
                        strErrorText = "The request failed because the handle already exists.";
                        break;

                    case 12039:
                        strErrorText = "The application is moving from a non-SSL to an SSL connection because of a redirect.";
                        break;
                    case 12040:
                        strErrorText = "The application is moving from an SSL to an non-SSL connection because of a redirect.";
                        break;
                    case 12027:
                        strErrorText = "The format of the request is invalid.";
                        break;
                    case 12018:
                        strErrorText = "The type of handle supplied is incorrect for this operation.";
                        break;
                    case 12014:
                        strErrorText = "The request to connect and log on to an FTP server could not be completed because the supplied password is incorrect.";
                        break;
                    case 12013:
                        strErrorText = "The request to connect and log on to an FTP server could not be completed because the supplied user name is incorrect.";
                        break;
                    case 12053:
                        strErrorText = "The request requires a CD-ROM to be inserted in the CD-ROM drive to locate the resource requested.";
                        break;
                    case 12004:
                        strErrorText = "An internal error has occurred.";
                        break;
                    case 12045:
                        strErrorText = "The function is unfamiliar with the Certificate Authority that generated the server's certificate.";
                        break;
                    case 12016:
                        strErrorText = "The requested operation is invalid.";
                        break;
                    case 12009:
                        strErrorText = "A request to InternetQueryOption or InternetSetOption specified an invalid option value.";
                        break;
                    case 12033:
                        strErrorText = "The request to the proxy was invalid.";
                        break;
                    case 12005:
                        strErrorText = "The URL is invalid.";
                        break;
                    case 12028:
                        strErrorText = "The requested item could not be located.";
                        break;
                    case 12015:
                        strErrorText = "The request to connect and log on to an FTP server failed.";
                        break;
                    case 12041:
                        strErrorText = "The content is not entirely secure. Some of the content being viewed may have come from unsecured servers.";
                        break;
                    case 12007:
                        strErrorText = "The server name could not be resolved.";
                        break;
                    case 12034:
                        strErrorText = "A user interface or other blocking operation has been requested.";
                        break;
                    case 12025:
                        strErrorText = "An asynchronous request could not be made because a callback function has not been set.";
                        break;
                    case 12024:
                        strErrorText = "An asynchronous request could not be made because a zero context value was supplied.";
                        break;
                    case 12023:
                        strErrorText = "Direct network access cannot be made at this time.";
                        break;
                    case 12020:
                        strErrorText = "The request cannot be made via a proxy.";
                        break;
                    case 12017:
                        strErrorText = "The operation was canceled, usually because the handle on which the request was operating was closed before the operation completed.";
                        break;
                    case 12011:
                        strErrorText = "The requested option cannot be set, only queried.";
                        break;
                    case 12001:
                        strErrorText = "No more handles could be generated at this time.";
                        break;
                    case 12043:
                        strErrorText = "The application is posting data to a sever that is not secure.";
                        break;
                    case 12008:
                        strErrorText = "The requested protocol could not be located.";
                        break;
                    case 12048:
                        strErrorText = "The function could not handle the redirection, because the scheme changed (HTTP to FTP).";
                        break;
                    case 12026:
                        strErrorText = "The required operation could not be completed because one or more requests are pending.";
                        break;
                    case 12038:
                        strErrorText = "SSL certificate common name (host name field) is incorrect. eg if you entered www.server.com and the common name on the certificate says www.different.com.";
                        break;
                    case 12037:
                        strErrorText = "SSL certificate date that was received from the server is bad. The certificate is expired.";
                        break;
                    case 12012:
                        strErrorText = "The Win32 Internet function support is being shut down or unloaded.";
                        break;
                    case 12002:
                        strErrorText = "The request has timed out.";
                        break;
                    case 12006:
                        strErrorText = "The URL scheme could not be recognized, or is not supported.";
                        break;
                    // 127 has a message here, and funIOpen ignores it when deciding whether to
                    // throw.
                    case 127:
                        strErrorText = "The specified procedure could not be found.";
                        break;
                    case 18:
                        strErrorText = "There are no more files.";
                        break;
                    case 12111:
                        strErrorText = "The FTP operation was not completed because the session was aborted.";
                        break;
                    case 12110:
                        strErrorText = "The requested operation cannot be made on the FTP session handle because an operation is already in progress.";
                        break;
                    case 123:
                        strErrorText = "The filename, directory name, or volume label syntax is incorrect.";
                        break;
                    case 12137:
                        strErrorText = "The requested attribute could not be located.";
                        break;
                    case 12132:
                        strErrorText = "An error was detected while receiving data from the Gopher server.";
                        break;
                    case 12133:
                        strErrorText = "The end of the data has been reached.";
                        break;
                    case 12135:
                        strErrorText = "The type of the locator is not correct for this operation.";
                        break;
                    case 12134:
                        strErrorText = "The supplied locator is not valid.";
                        break;
                    case 12131:
                        strErrorText = "The request must be made for a file locator.";
                        break;
                    case 12136:
                        strErrorText = "The requested operation can only be made against a Gopher+ server, or with a locator that specifies a Gopher+ operation.";
                        break;
                    case 12130:
                        strErrorText = "An error was detected while parsing data returned from the Gopher server.";
                        break;
                    case 12138:
                        strErrorText = "The locator type is unknown.";
                        break;

                    case 12010:
                        strErrorText = "The length of an option supplied to InternetQueryOption or InternetSetOption is incorrect for the type of option specified.";
                        break;
                    case 12022:
                        strErrorText = "A required registry value was located but is an incorrect type or has an invalid value.";
                        break;
                    case 12047:
                        strErrorText = "The application could not start an asynchronous thread.";
                        break;
                    case 12019:
                        strErrorText = "The requested operation cannot be carried out because the handle supplied is not in the correct state.";
                        break;
                    case 12021:
                        strErrorText = "A required registry value could not be located.";
                        break;
                    case 12151:
                        strErrorText = "The server did not return any headers.";
                        break;
                    case 12155:
                        strErrorText = "The header could not be added because it already exists.";
                        break;
                    case 12150:
                        strErrorText = "The requested header could not be located.";
                        break;
                    case 12153:
                        strErrorText = "The supplied header is invalid.";
                        break;
                    case 12154:
                        strErrorText = "The request made to HttpQueryInfo is invalid.";
                        break;
                    case 12156:
                        strErrorText = "The redirection failed because either the scheme changed (HTTP to FTP) or all attempts made to redirect failed.";
                        break;
                    case 12168:
                        strErrorText = "The redirection requires user confirmation.";
                        break;
                    case 12152:
                        strErrorText = "The server response could not be parsed.";
                        break;
                    case 12166:
                        strErrorText = "There was an error in the automatic proxy configuration script.";
                        break;
                    case 12163:
                        strErrorText = "The Internet connection has been lost.";
                        break;
                    case 12171:
                        strErrorText = "The function failed due to a security check.";
                        break;

                    case 12165:
                        strErrorText = "The designated proxy server cannot be reached.";
                        break;
                    case 12170:
                        strErrorText = "SSL certificate was revoked.";
                        break;
                    case 12169:
                        strErrorText = "SSL certificate is invalid.";
                        break;
                    case 12157:
                        strErrorText = "The application experienced an internal error loading the SSL libraries.";
                        break;


                    case 12164:
                        strErrorText = "The Web site or server indicated is unreachable.";
                        break;
                    case 12159:
                        strErrorText = "The required protocol stack is not loaded and the application cannot start WinSock.";
                        break;
                    case 12158:
                        strErrorText = "The function was unable to cache the file.";
                        break;
                    case 12167:
                        strErrorText = "The automatic proxy configuration script could not be downloaded. The INTERNET_FLAG_MUST_CACHE_REQUEST flag was set.";
                        break;

                    // Unmapped codes get a generic text that carries the number. For example, 5
                    // becomes "Unknown error code: 5", and the method still returns true.
                    default:
                        strErrorText = "Unknown error code: " + intErrorValue;
                        break;
                }
                // True for any nonzero code. Callers pair it with a failed native result, so a
                // failure with code 0 does not throw from those checks.
                return (intErrorValue != 0);
            }
        }

    }
}
