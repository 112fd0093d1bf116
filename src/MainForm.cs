/*
 * Runs the DalviVik Windows Forms front end. At startup it ends every other process with the same
 * name, then builds the form and the report tables. The exception handlers and RestartApp write to
 * DalviVikHR.txt, start DalviVik.exe again from the working directory and then exit. CheckYetki
 * and CheckTimeLimit decide the licence limits shown on the form: CheckYetki compares a
 * pipe-separated record with drive and machine identity strings, and CheckTimeLimit compares a
 * date limit with today. Each day's station statuses are kept in an XML file under the raw-data
 * folder in tb_HamVeri, and they colour the dgv_Uc grid. The holiday list file is read into
 * dgv_TatilGunleri, rewritten when it changes, and worked through one date at a time.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;
using System.Diagnostics;
using System.Threading;



using System.Drawing;


namespace DalviVik
{
    public partial class MainForm : Form
    {

        public MainForm()
        {
            // InitializeComponent has to run before anything touches designer controls. TeiasData1
            // is a field initialiser, so it already exists when the six tables are added below.
            InitializeComponent();
            // The report tables that the primary analysis fills by name.
            TeiasData1.Tables.AddRange(new System.Data.DataTable[] { MakeTableWithAutoIncrement2("TeiasDataTable0"),
                MakeTableWithAutoIncrement1("TeiasDataTable1"), MakeTableWithAutoIncrement1("TeiasDataTable2"),
                MakeTableWithAutoIncrement3("TeiasDataTable3"), MakeTableWithAutoIncrement3("TeiasDataTable4"),
                MakeTableWithAutoIncrement4("TeiasDataTable5") });
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, and this attribute on
        /// Main provides it.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // With CatchException and thread scope set to true, exceptions on Windows Forms
            // threads go to the Application.ThreadException event instead of ending the process
            // straight away. MyHandler2 has the signature of a handler for that event.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
            // This runs before the form is created, so only the newest DalviVik process survives and
            // a restarted copy takes over from a stuck one.
            SetBackgroundForRunning();
            // Application.Run blocks until the form closes or Application.Exit is called, for
            // example by the handlers or RestartApp.
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Ends every process that the name lookup returns, except the current one, so only the
        /// caller keeps running.
        /// </summary>
        public static void SetBackgroundForRunning()
        {
            Process currentProc = Process.GetCurrentProcess();
            // The lookup is by process name only, so any process called "DalviVik" is matched,
            // including copies started from other folders.
            Process[] runningProcs = Process.GetProcessesByName("DalviVik");
            // When the only match is this process, the array has one entry and nothing is ended.
            if (runningProcs.Length > 1)
            {
                for (int i = 0; i < runningProcs.Length; i++)
                {
                    // The process Id comparison is what keeps the current process alive, because
                    // the current process is also in the returned array.
                    if (currentProc.Id != runningProcs[i].Id)
                    {
                        runningProcs[i].Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Handler for AppDomain unhandled exceptions. It logs the error to DalviVikHR.txt, starts a
        /// new DalviVik.exe and then exits this instance.
        /// </summary>
        private static void MyHandler1(object sender, UnhandledExceptionEventArgs args)
        {
            // Only Win32Exception is caught. Process.Start throws that type when it cannot launch
            // the file, and in that case the failure is added to the same log.
            try
            {
                Process proc = new Process();
                // This relative name resolves against the current working directory, so a restart
                // only works when that directory holds DalviVik.exe.
                proc.StartInfo.FileName = "DalviVik.exe";
                // ExceptionObject is typed as object, so it is cast to Exception to reach Message
                // and StackTrace.
                Exception ex = (Exception)args.ExceptionObject;
                // The true argument opens the log for appending, so each crash adds lines and the
                // earlier entries stay.
                StreamWriter sw = new StreamWriter("DalviVikHR.txt", true, Encoding.Unicode);
                sw.WriteLine("UnhandledExceptionEventArgs Yakalandı!...");
                sw.WriteLine(DateTime.Now.ToString() + " " + ex.Message.ToString());
                sw.WriteLine(ex.StackTrace.ToString());
                sw.WriteLine("Program Kapanacak Ve Yeniden Başlatılacak!...");
                sw.Close();
                // The new process is started only after the log is closed, so the new instance can
                // open DalviVikHR.txt as well.
                proc.Start();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                StreamWriter sw2x = new StreamWriter("DalviVikHR.txt", true, Encoding.Unicode);
                sw2x.WriteLine("Win32Exception Yakalandı!...");
                sw2x.WriteLine(DateTime.Now.ToString() + " " + ex.Message.ToString());
                sw2x.Close();
            }
            // This runs whether the restart worked or not. After one second Application.Exit
            // closes this instance.
            Thread.Sleep(1000);
            Application.Exit();
        }

        /// <summary>
        /// Does the same as MyHandler1, but for ThreadExceptionEventArgs, which carry the exception
        /// directly. The log header line is different, so the two sources can be told apart.
        /// </summary>
        private static void MyHandler2(object sender, ThreadExceptionEventArgs args)
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = "DalviVik.exe";
                Exception ex = args.Exception;
                StreamWriter sw = new StreamWriter("DalviVikHR.txt", true, Encoding.Unicode);
                sw.WriteLine("ThreadExceptionEventArgs Yakalandı!...");
                sw.WriteLine(DateTime.Now.ToString() + " " + ex.Message.ToString());
                sw.WriteLine(ex.StackTrace.ToString());
                sw.WriteLine("Program Kapanacak Ve Yeniden Başlatılacak!...");
                sw.Close();
                proc.Start();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                StreamWriter sw2x = new StreamWriter("DalviVikHR.txt", true, Encoding.Unicode);
                sw2x.WriteLine("Win32Exception Yakalandı!...");
                sw2x.WriteLine(DateTime.Now.ToString() + " " + ex.Message.ToString());
                sw2x.Close();
            }
            Thread.Sleep(1000);
            Application.Exit();
        }

        #region DEFINE OPERATIONS

        /// <summary>
        /// Holds the path of the holiday list file, with one date per line. TATILGUNLERIOKU reads
        /// it and TATILGUNLERISAKLA rewrites it.
        /// </summary>
        public string tatilgunleri = "";

        // Settings nodes that READ_GENERAL_XML reads from DalviVik.xml, one list per tag.
        XmlNodeList _AutoStart, _Butunlestirme, _ButunlestirmeAktif, _CorrAktif, _CorrAuto, _CorrValue, _DataDilute, _DataMode;
        XmlNodeList _DataNormalization, _DetayliAnaliz, _DogrudanIslem, _DoldurChecked, _DoldurmaYontemi, _EMailActive, _EPosta, _EksikVeri;
        XmlNodeList _FK, _FTPPass, _FTPPort1, _FTPUser, _FrekansAdresi, _FrekansEntegrasyon, _FrekansOkumaZamanAsimi, _HamVeri;
        XmlNodeList _IKGunlukStatuRaporu, _IKNormalIslemAraligi, _IKNormalIslemBaslangic, _IKNormalIslemBitis, _IKTatilModu, _IKUyariModu, _IKYogunIslemAraligi, _IKYogunIslemBaslangic;
        XmlNodeList _IKYogunIslemBitis, _IKYogunIslemModu, _IKYoneticiAdresi1, _IKYoneticiAdresi2, _IOEncoding, _IPAdresi1, _InitPack, _KG1;
        XmlNodeList _KokDizini, _KurtarmaAktif, _LOG2DBName, _LOG2Host, _LOG2On, _LOG2Password, _LOG2Port, _LOG2SID;
        XmlNodeList _LOG2ServerTimeOut, _LOG2Type, _LOG2UName, _MWsetAyari, _MinAktif, _NTPAddress, _NTPChecked, _NTPSureklilikModu;
        XmlNodeList _NTPYenilemeZamani, _OndalikSifirlariDoldur, _ProxyAddress, _ProxyChecked, _ProxyPassword, _ProxyUName, _RMEmul, _RMEmulValue;
        XmlNodeList _Rapor24Ekle, _RaporFormati, _RaporsuzGonder, _SDEmul, _SDEmulValue, _SMTPAddress, _SMTPChecked, _SMTPDefaultCredentials;
        XmlNodeList _SMTPPassword, _SMTPPort, _SMTPSSLKullan, _SMTPServer, _SMTPTimeOut, _SMTPUName, _SMTPYontem, _SunucuDelayTime;
        XmlNodeList _TamZamanFormati, _TekZip, _UYARIChecked, _Uc1Label, _UcAdi, _UcAktif, _UcKisaAdi, _VendorInfo;
        XmlNodeList _Veri, _Veri2, _VeriSayisi, _VeriTuru;

        bool CalismaEnd = true, CalismaStart, CurrentDayNotFirstEntrance, ERKENUYKUMODU, FFFDataNormalization, FFFDetayliAnalizBool, FFFEMailActive;
        bool FFFInitPack, FFFSDEmul, FIRSTSTART = true, FREKANSBASARI, FREKANSBASARI2, FREKANSREADACTIVE, GunlukStatuRaporuTamam, ISLEMBASLADI;
        bool LOCKCHECKSTART, NORMALISLEMACTIVE, NOTDEMOUSER, RegionEnd = true, RegionLock, RegionStart, SYSTEMACTIVE, TIMERINIT;
        bool YOGUNISLEMACTIVE, YOGUNTIMERINIT, analizcountRESET = true;
        int BaslikCount, CurrentDay, EnterpriseDTbt, MAXUC, MAXVERI, NumOfBloks, SELECTEDBASLIKUCID = -1, SELECTEDBASLIKVERITURUID = -1;
        int SELECTEDDATAIND, SELECTEDDATAIND2, SELECTEDDATAIND3, SELECTEDDATAIND4, SELECTEDIND, SELECTEDTATILGUNUIND, analizcount, bantdisicount;
        int calismacount, curritem, datetimeformatARC, errcount, itcount, numberofthreads;
        double FFFRMEmulValue, FFFSDEmulValue, SetLowerY1, SetLowerY2, SetMedianY1, SetMedianY2, SetUpperY1, SetUpperY2, SetX1, SetX2;
        double coefficientA, coefficientB;
        string CurrentDir, CurrentHeaderFileName, FFFDetayliAnaliz, FFFFTPMethod, FFFFTPPass, FFFFTPPort, FFFFTPUser, FFFRMEmul;
        string FKTipiChangingValue, FKTipiNewValue, TIMELIMITDATE, VendorInfo, VeriTipiChangingValue, VeriTipiNewValue, Seviye1SifreValue;
        /// <summary>
        /// genpass1 is the passphrase used to encrypt and decrypt the date line in datastatus.txt.
        /// </summary>
        string genpass1 = "DvK-lisans-7Q2m", genpass2 = "DvK-ayar-4Tz9";
        TimeSpan NormalIslemBaslangic, NormalIslemBitis, YogunIslemBaslangic, YogunIslemBitis;
        DateTime dtActive;
        /// <summary>
        /// STATUSINFO holds one status code per dgv_Uc row, as text from "0" to "6". The fixed size
        /// of 500 sets the largest number of rows the status methods can handle.
        /// </summary>
        string[] BTNBUFFER, BlokDeposu = new string[500], STATUSINFO = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat("0", 500));
        /// <summary>
        /// VeriDeposu is a three-dimensional string store of 500 by 500 by 23 entries, created once
        /// with the form.
        /// </summary>
        string[,,] VeriDeposu = new string[500, 500, 23];
        int[] FAILCOUNT = new int[500], GelenVeriSayisi = new int[500];
        int[] analizstart = new int[500], analizend = new int[500], transientstart = new int[500], transientend = new int[500];
        int[] calismastart = new int[500], calismaend = new int[500];
        /// <summary>
        /// aylar holds month names without Turkish letters, and these names become part of folder
        /// names. aylar2 holds the same names with Turkish letters.
        /// </summary>
        string[] aylar = { "Ocak", "Subat", "Mart", "Nisan", "Mayis", "Haziran", "Temmuz", "Agustos", "Eylul", "Ekim", "Kasim", "Aralik" };
        string[] aylar2 = { "Ocak", "Şubat", "Mart", "Nisan", "Mayıs", "Haziran", "Temmuz", "Ağustos", "Eylül", "Ekim", "Kasım", "Aralık" };
        DateTime[] col1 = new DateTime[86400];
        double[] col2 = new double[86400], col3 = new double[86400], col4 = new double[86400], col5 = new double[86400];
        double[] col6 = new double[86400], col7 = new double[86400], col8 = new double[86400], col4norm = new double[86400];
        DriveInfo[] DINFO;
        char[] MyChar = { ';', ',' };
        System.Threading.Thread[] T_SONBUTUNLESTIRME;
        System.Threading.Thread T_LOCKCHECK;
        System.Data.DataSet ds = new System.Data.DataSet(), TeiasData1 = new System.Data.DataSet();
        Encoding IOEnc = Encoding.Default;
        System.Globalization.CultureInfo m_TurkishCulture;
        System.Net.Mail.MailMessage mail;
        EncDec encdec1;
        StrIsl strisl1;
        NTPClient ntpclient1;
        ORACLEManager ORACLEManagerARC;
        SQLSERVERManager SQLSERVERManagerARC;
        FIREBIRDManager FIREBIRDManagerARC;
        MYSQLManager MYSQLManagerARC;
        OLEDBManager OLEDBManagerARC;

        #endregion

        #region PRIYORITY
        /////////////////////////////////////////////////////////////////////////////////////////////////PRIYORITY//////////////////////////////////////////////////////////////////////////// 
        
        
        int RELOAD_DRIVES()
        {
            // Returns the number of drives found and leaves their details in DINFO for CheckYetki.
            // Any failure returns 0, so the drive loops in CheckYetki do not run and the check
            // fails.
            try
            {
                if (DINFO != null)
                {
                    DINFO.Initialize();
                }
                DINFO = DriveInfo.GetDrives();
                return DINFO.Length;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns true only when the record has exactly 9 fields and one drive produces the same
        /// identity string. That string is fields 2, 3 and 4 plus field 8, joined with "|". Field 8
        /// is compared with the fixed product code "DalviVik". On success, fields 5, 6 and 7 go to
        /// the limit text boxes; otherwise the trial defaults are shown.
        /// </summary>
        bool CheckYetki(string XMLSeedFactorTmp, string IPAddress)
        {
            bool retBool = false;
            strisl1 = new StrIsl();
            int drvCount = RELOAD_DRIVES();
            USBSerialNumber mtb = new USBSerialNumber();
            bool isUsbKey = false;
            string userType = "USB";
            string cpuid = "";
            string diskid = "";
            string baseid = "";
            string maxUc = "1";
            string maxVeri = "3";
            string mYetkiliKurulus = "";
            string mIPAddress = "";
            string decryptedSeedUserFactor = "";
            if (XMLSeedFactorTmp != "")
            {
                // An empty record skips all matching, so the trial defaults below are applied.
                string[] readed_data = strisl1.SplitByString(XMLSeedFactorTmp, "|");
                if (readed_data.Length == 9)
                {
                    userType = readed_data[0];
                    string tmpdata = readed_data[1];
                    cpuid = readed_data[2];
                    diskid = readed_data[3];
                    baseid = readed_data[4];
                    maxUc = readed_data[5];
                    maxVeri = readed_data[6];
                    mYetkiliKurulus = readed_data[7];
                    mIPAddress = readed_data[8];
                    decryptedSeedUserFactor = cpuid + "|" + diskid + "|" + baseid + "|" + mIPAddress;
                    // Only the exact text "USB" in field 0 selects the removable-drive check. Any
                    // other value selects the fixed-disk and hardware check.
                    if (userType == "USB")
                    {
                        isUsbKey = true;
                    }
                    else
                    {
                        isUsbKey = false;
                    }
                    if (isUsbKey)
                    {
                        for (int i = 0; i < drvCount; i++)
                        {
                            try
                            {
                                // A removable drive that is ready counts as a candidate, and so
                                // does a ready fixed drive formatted as FAT32. If a not-ready
                                // drive throws when its format is read, the catch below moves on
                                // to the next drive.
                                if (
                                    (DINFO[i].DriveType == DriveType.Removable && DINFO[i].IsReady) ||
                                    (DINFO[i].DriveType == DriveType.Fixed && DINFO[i].DriveFormat == "FAT32" && DINFO[i].IsReady)
                                    )
                                {
                                    
                                    string dxname = DINFO[i].Name;
                                    // Keeps only the drive letter and the colon, so "E:\" becomes
                                    // "E:", which is the form passed to getUSBINFOFromDriveLetter.
                                    string[] tmpnamesp = strisl1.SplitByString(dxname, ":");
                                    dxname = tmpnamesp[0] + ":";
                                    // Converts the size to decimal gigabytes rounded to three
                                    // places. For example, 8004304896 bytes becomes 8.004304896,
                                    // then 8.004, giving "8.004 GB". Convert.ToString uses the
                                    // current culture, so under Turkish settings the text is
                                    // "8,004 GB", and field 2 of the record must match that text
                                    // exactly.
                                    string Size = Convert.ToString(RoundDownThreeDigits(Convert.ToDouble(DINFO[i].TotalSize) / 1000000000)) + " GB";
                                    string ProductCode = "DalviVik";
                                    // Spaces are removed from both lookups before they are
                                    // compared, so the record must hold the serial and model parts
                                    // without spaces.
                                    string SerialID = mtb.getUSBINFOFromDriveLetter(dxname, 1).Replace(" ", "");
                                    string Model = mtb.getUSBINFOFromDriveLetter(dxname, 2).Replace(" ", "");
                                    string userSeedFactor = Size + "|" + SerialID + "|" + Model + "|" + ProductCode;
                                    // The first matching drive ends the loop with true. Drives
                                    // after it are not checked.
                                    if (decryptedSeedUserFactor == userSeedFactor)
                                    {
                                        retBool = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                // A drive that throws only ends its own attempt, and the loop
                                // continues with the next drive.
                                retBool = false;   
                            }
                        }
                    }
                    else
                    {
                        // The CPU, disk, board and MAC parts do not depend on the drive. The loop
                        // therefore only tries each ready fixed drive's size against field 2.
                        for (int i = 0; i < drvCount; i++)
                        {
                            try
                            {
                                if (DINFO[i].DriveType == DriveType.Fixed && DINFO[i].IsReady)
                                {
                                    string Size = Convert.ToString(RoundDownThreeDigits(Convert.ToDouble(DINFO[i].TotalSize) / 1000000000)) + " GB";
                                    string ProductCode = "DalviVik";
                                    string cpuidx = mtb.cpuId(2);
                                    string diskidx = mtb.diskId(6);
                                    string baseidx = mtb.baseId(4);
                                    string macid = mtb.macId();

                                    // The four hardware parts are joined with "_" and then all
                                    // spaces are removed, so field 3 must hold them in this order
                                    // with no spaces.
                                    string cpux = (cpuidx + "_" + diskidx + "_" + baseidx + "_" + macid);
                                    string cpu = cpux.Replace(" ", "");
                                    string basex = mtb.baseId(2);
                                    string cpu1x = mtb.cpuId(3);
                                    string diskidx2 = mtb.diskId(1);
                                    // Field 4 must hold the board, CPU and disk parts, in this
                                    // order, joined with "_" and with no spaces.
                                    string baseid1x = (basex + "_" + cpu1x + "_" + diskidx2);
                                    string baseid1 = baseid1x.Replace(" ", "");
                                    string userSeedFactor = Size + "|" + cpu + "|" + baseid1 + "|" + ProductCode;
                                    if (decryptedSeedUserFactor == userSeedFactor)
                                    {
                                        retBool = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                retBool = false;
                            }
                        }
                    }
                }
            }
            // The three text boxes are set on every call, so a failed check replaces any limits
            // shown before.
            if (retBool)
            {
                tb_UcSayisi.Text = maxUc;
                tb_VeriSayisi.Text = maxVeri;
                tb_YetkiliKurulus.Text = mYetkiliKurulus;
            }
            else
            {
                tb_UcSayisi.Text = "1";
                tb_VeriSayisi.Text = "3";
                tb_YetkiliKurulus.Text = "Deneme Kullanıcısı";
            }
            return retBool;
        }


       

        /// <summary>
        /// "fulllimit" always returns false and "nolimit" always returns true. Any other value is
        /// read as day.month.year, and true is returned up to and including that day. A value that
        /// does not split into three numbers throws out to the caller, because this method has no
        /// try block.
        /// </summary>
        bool CheckTimeLimit(string TimeLimitDate)
        {
            strisl1 = new StrIsl();
            bool retBool = false;
            if (TimeLimitDate == "fulllimit")
            {
                retBool = false;
            }
            else if (TimeLimitDate == "nolimit")
            {
                retBool = true;
            }
            else
            {
                string[] tmpsting = strisl1.SplitByString(TimeLimitDate, ".");
                DateTime d2 = DateTime.Now;
                DateTime d1 = new DateTime(Convert.ToInt16(tmpsting[2]), Convert.ToInt16(tmpsting[1]), Convert.ToInt16(tmpsting[0]));
                // Today is rebuilt without its time of day, so the limit day itself still counts
                // as valid. A limit of day D passes on D and fails from D+1.
                DateTime d2x = new DateTime(Convert.ToInt16(d2.Year), Convert.ToInt16(d2.Month), Convert.ToInt16(d2.Day));
                if (d2x > d1)
                {
                    retBool = false;
                }
                else
                {
                    retBool = true;
                }
            }

            return retBool;
        }



       
       
        #region PROCESSMETHODS  #############################################PROCESS METHODS BEGIN###############################################################

        #region PROCESSSTART
        ////////////////////////////////////////////////////////////////////PROCESSSTART////////////////////////////////////////////////////////////////////////////
        public void RestartApp()
        {
            // Application.Exit is inside the try, after Start. If Start throws Win32Exception, the
            // failure is logged and this instance keeps running.
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = "DalviVik.exe";
                proc.Start();
                System.Threading.Thread.Sleep(1000);
                Application.Exit();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // This writer uses IOEnc, while the static handlers write the same file as
                // Unicode.
                StreamWriter sw2x = new StreamWriter("DalviVikHR.txt", true, IOEnc);
                sw2x.WriteLine("Win32Exception Yakalandı!...");
                sw2x.WriteLine(DateTime.Now.ToString() + " " + ex.Message.ToString());
                sw2x.Close();
            }

        }

      

        /// <summary>
        /// Resets all 500 slots, not only the rows the grid has, so codes left from a grid that
        /// used to be larger are cleared as well.
        /// </summary>
        public void ClearStatusInfo()
        {
            for (int i = 0; i < 500; i++)
            {
                STATUSINFO[i] = "0";
            }
        }
        public void INITFAILCOUNT()
        {
            for (int i = 0; i < 500; i++)
            {
                FAILCOUNT[i] = 0;
            }
        }
        /// <summary>
        /// Builds the layout root\year\MM_Month and puts the STATUS folder and the day's folder in
        /// it. It then loads that day's status codes into STATUSINFO and colours each dgv_Uc row.
        /// For example, year "2024", month "03" and day "07" give the path
        /// ...\2024\03_Mart\STATUS\s_2024_03_07.xml. mmonth must be a number from 1 to 12, or the
        /// aylar lookup throws.
        /// </summary>
        public void ReadStatusInfo(string myear, string mmonth, string mday)
        {
            string filePath = tb_HamVeri.Text;

            filePath = tb_HamVeri.Text + "\\" + myear;
            filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1];


            filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1] + "\\STATUS";
            DirectoryInfo MaestroDir = new DirectoryInfo(filePath);
            MaestroDir.CreateDirectory();


            filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1] + "\\" + mday;
            MaestroDir = new DirectoryInfo(filePath);
            MaestroDir.CreateDirectory();


            filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1] + "\\STATUS\\s_" + myear + "_" + mmonth + "_" + mday + ".xml";
            // Codes and fail counts are reset before the file is read, so rows missing from the
            // file stay "0".
            ClearStatusInfo();
            INITFAILCOUNT();
            if (File.Exists(filePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(filePath);
                    // The tag name match is case-sensitive, so only the inner UC elements that
                    // WriteStatusInfo writes are returned, not the outer Uc elements. The Nth UC
                    // element goes to grid row N.
                    XmlNodeList DATARECORD = xmlDoc.GetElementsByTagName("UC");
                    for (int i = 0; i < dgv_Uc.RowCount; i++)
                    {
                        try
                        {
                            STATUSINFO[i] = DATARECORD[i].InnerText;
                        }
                        catch
                        {
                            // When the file has fewer UC elements than the grid has rows, the
                            // index throws and the extra rows get "0".
                            STATUSINFO[i] = "0";
                        }
                    }
                }
                catch
                {
                    // A file that cannot be loaded as XML is handed to FULLCLEAROPERATION for the
                    // same date.
                    FULLCLEAROPERATION(myear, mmonth, mday);
                }
            }
            else
            {
                for (int i = 0; i < dgv_Uc.RowCount; i++)
                {
                    STATUSINFO[i] = "0";
                }
                // A missing file is created as an empty skeleton, so later writes always have a
                // file to load.
                CreateStatusFile(myear, mmonth, mday);
            }

            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                // Codes "0" to "6" each choose a colour. Any other text leaves the cell's colour
                // unchanged.
                if (STATUSINFO[i] == "0")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.LightGray;
                }
                else if (STATUSINFO[i] == "1")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.Red;
                }
                else if (STATUSINFO[i] == "2")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.Orange;
                }
                else if (STATUSINFO[i] == "3")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.Yellow;
                }
                else if (STATUSINFO[i] == "4")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.RoyalBlue;
                }
                else if (STATUSINFO[i] == "5")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.Magenta;
                }

                else if (STATUSINFO[i] == "6")
                {
                    dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.Lime;
                }

                // REFRESHPAGE is called inside the loop, once for each row.
                REFRESHPAGE();
            }
        }

      

        /////Start Processing Status Part

        public DateTime ReadKullanimUyariInfo()
        {
            // Returns the date stored encrypted in datastatus.txt. The decrypted text must be
            // year.month.day. If the file is missing or cannot be read, decrypted or parsed, the
            // file is rewritten with the encrypted 1900.01.01 value and that date is returned.
            encdec1 = new EncDec();
            DateTime retdt;
            string filePath = tb_HamVeri.Text;
            DirectoryInfo MaestroDir = new DirectoryInfo(filePath);
            MaestroDir.CreateDirectory();
            filePath = tb_HamVeri.Text + "\\datastatus.txt";
            if (File.Exists(filePath))
            {
                try
                {
                    StreamReader sr44 = new StreamReader(tb_HamVeri.Text + "\\datastatus.txt", IOEnc);
                    string tmpbuf44 = sr44.ReadLine();
                    tmpbuf44 = encdec1.Decrypt(tmpbuf44, genpass1);
                    // strisl1 is not created in this method; it comes from an earlier CheckYetki
                    // or CheckTimeLimit call. If it is still null, the split throws into the
                    // catch, which resets the file.
                    string[] tmpbuf55 = strisl1.SplitByString(tmpbuf44, ".");
                    int YY = Convert.ToInt32(tmpbuf55[0]);
                    int MM = Convert.ToInt32(tmpbuf55[1]);
                    int DD = Convert.ToInt32(tmpbuf55[2]);
                    retdt = new DateTime(YY, MM, DD);
                    sr44.Close();
                    sr44.Dispose();
                }
                catch
                {
                    if (File.Exists(tb_HamVeri.Text + "\\datastatus.txt"))
                    {
                        File.Delete(tb_HamVeri.Text + "\\datastatus.txt");
                    }
                    StreamWriter sw7 = new StreamWriter(tb_HamVeri.Text + "\\datastatus.txt", false, IOEnc);
                    sw7.WriteLine(encdec1.Encrypt("1900.01.01", genpass1));
                    sw7.Close();
                    sw7.Dispose();
                    retdt = new DateTime(1900, 1, 1);
                }
            }
            else
            {
                if (File.Exists(tb_HamVeri.Text + "\\datastatus.txt"))
                {
                    File.Delete(tb_HamVeri.Text + "\\datastatus.txt");
                }
                StreamWriter sw44 = new StreamWriter(tb_HamVeri.Text + "\\datastatus.txt", false, IOEnc);
                sw44.WriteLine(encdec1.Encrypt("1900.01.01", genpass1));
                sw44.Close();
                sw44.Dispose();
                retdt = new DateTime(1900, 1, 1);
            }
            return retdt;
        }

        /// <summary>
        /// Writes the empty XML skeleton for one day. Its single Uc element with ID 0 has no UC
        /// child, so ReadStatusInfo reads every row of a fresh file as "0". The STATUS folder must
        /// already exist, and ReadStatusInfo creates it.
        /// </summary>
        public void CreateStatusFile(string myear, string mmonth, string mday)
        {
            string filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1] + "\\STATUS\\s_" + myear + "_" + mmonth + "_" + mday + ".xml";
            StreamWriter sw = new StreamWriter(filePath, false);
            sw.WriteLine("<?xml version=\"1.0\"?>");
            sw.WriteLine("<DalviVik>");
            sw.WriteLine("<StatusData>");
            sw.WriteLine("<Uc ID=\"0\">");
            sw.WriteLine("</Uc>");
            sw.WriteLine("</StatusData>");
            sw.WriteLine("</DalviVik>");
            sw.Close();
        }
        /// <summary>
        /// Saves STATUSINFO for the day given. It first creates the skeleton if the file is
        /// missing, then replaces all of StatusData with one Uc per grid row, numbered from 1. For
        /// example, two rows with codes "6" and "1" give Uc ID 1 holding UC 6 and Uc ID 2 holding
        /// UC 1.
        /// </summary>
        public void WriteStatusInfo(string myear, string mmonth, string mday)
        {

            string filePath = tb_HamVeri.Text + "\\" + myear + "\\" + mmonth + "_" + aylar[Convert.ToInt16(mmonth) - 1] + "\\STATUS\\s_" + myear + "_" + mmonth + "_" + mday + ".xml";
            if (!File.Exists(filePath))
            {
                StreamWriter sw = new StreamWriter(filePath, false);
                sw.WriteLine("<?xml version=\"1.0\"?>");
                sw.WriteLine("<DalviVik>");
                sw.WriteLine("<StatusData>");
                sw.WriteLine("<Uc ID=\"0\">");
                sw.WriteLine("</Uc>");
                sw.WriteLine("</StatusData>");
                sw.WriteLine("</DalviVik>");
                sw.Close();
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);
            XmlNode node55 = xmlDoc.SelectSingleNode("/DalviVik/StatusData");
            // RemoveAll removes the old children and attributes of StatusData, so rows from an
            // earlier, larger grid do not remain.
            node55.RemoveAll();





            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                XmlElement XMLUC = xmlDoc.CreateElement("Uc");
                XMLUC.SetAttribute("ID", Convert.ToString(i + 1));
                // DocumentElement is the DalviVik element. XmlDocument drops insignificant
                // whitespace by default, so its first child here is StatusData.
                xmlDoc.DocumentElement.ChildNodes[0].AppendChild(XMLUC);
                XmlElement XMLDataRecord1 = xmlDoc.CreateElement("UC");
                XmlText STATUS = xmlDoc.CreateTextNode(STATUSINFO[i]);
                XMLUC.AppendChild(XMLDataRecord1);
                XMLDataRecord1.AppendChild(STATUS);
            }



            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// Stores today's date encrypted as year.month.day, with zero padding, which is the format
        /// ReadKullanimUyariInfo splits on ".". For example, the third day of the fifth month of
        /// year Y is written as Y.05.03.
        /// </summary>
        public void WriteKullanimUyariInfo()
        {
            encdec1 = new EncDec();
            if (File.Exists(tb_HamVeri.Text + "\\datastatus.txt"))
            {
                File.Delete(tb_HamVeri.Text + "\\datastatus.txt");
            }
            StreamWriter sw7 = new StreamWriter(tb_HamVeri.Text + "\\datastatus.txt", false, IOEnc);
            DateTime tmpdts = DateTime.Now;
            sw7.WriteLine(encdec1.Encrypt(string.Format("{0:0000}", tmpdts.Year) + "." + string.Format("{0:00}", tmpdts.Month) + "." + string.Format("{0:00}", tmpdts.Day), genpass1));
            sw7.Close();
            sw7.Dispose();
        }

        /// <summary>
        /// Writes the same 1900.01.01 value that ReadKullanimUyariInfo falls back to.
        /// </summary>
        public void ResetKullanimUyariInfo()
        {
            encdec1 = new EncDec();
            if (File.Exists(tb_HamVeri.Text + "\\datastatus.txt"))
            {
                File.Delete(tb_HamVeri.Text + "\\datastatus.txt");
            }
            StreamWriter sw7 = new StreamWriter(tb_HamVeri.Text + "\\datastatus.txt", false, IOEnc);
            sw7.WriteLine(encdec1.Encrypt("1900.01.01", genpass1));
            sw7.Close();
            sw7.Dispose();
        }

        private void bt_kapat_Click(object sender, EventArgs e)
        {
             Application.Exit();
        }

        /// <summary>
        /// Replaces the destination by deleting it and then moving the source there. The two steps
        /// are not atomic: between them there is no file at the destination, and if the move fails
        /// the old destination file is already gone.
        /// </summary>
        public static void MoveWithReplace(string sourceFileName, string destFileName)
        {
            if (File.Exists(destFileName))
            {
                File.Delete(destFileName);
            }
            File.Move(sourceFileName, destFileName);
        }
        #endregion

        #endregion PROCESSMETHODS  #############################################PROCESS METHODS END###############################################################
        #endregion PRIYORITY

        /// <summary>
        /// Replaces the grid rows with one row for each line of the holiday file. Lines are not
        /// checked here; only TATILGUNLERISAKLA filters them.
        /// </summary>
        private void TATILGUNLERIOKU()
        {
            if (File.Exists(tatilgunleri))
            {
                StreamReader sr = File.OpenText(tatilgunleri);

                dgv_TatilGunleri.Rows.Clear();
                string s = "";
                while ((s = sr.ReadLine()) != null)
                {
                    string[] row = { s };
                    dgv_TatilGunleri.Rows.Add(row);
                }
                sr.Close();
            }
        }
        /// <summary>
        /// Rewrites the whole holiday file. It keeps only non-empty cells that parse as dates in
        /// the current culture once a noon time is appended. Rows that do not parse stay in the
        /// grid but are left out of the file.
        /// </summary>
        private void TATILGUNLERISAKLA()
        {
            StreamWriter writer = new StreamWriter(tatilgunleri, false);
            string tmpvalue = null;
            for (int i = 0; i < dgv_TatilGunleri.RowCount; i++)
            {
                if (dgv_TatilGunleri.Rows[i].Cells[0].Value != null && dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString() != "")
                {
                    string tmpDate = dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString();
                    bool valueValidated = false;
                    try
                    {
                        Convert.ToDateTime(tmpDate + " 12:00:00");
                        valueValidated = true;
                    }
                    catch
                    {
                        valueValidated = false;
                    }
                    if (valueValidated)
                    {
                        tmpvalue = dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString();
                        writer.WriteLine(tmpvalue);
                    }
                }
            }
            writer.Close();
        }
        /// <summary>
        /// Matches rows by exact string equality with dtsil, so the text must have the same format
        /// as the stored cell. The file is rewritten only when at least one row was removed.
        /// </summary>
        private void TATILGUNLERISIL(string dtsil)
        {
            bool deletedSuccess = false;
            for (int i = 0; i < dgv_TatilGunleri.RowCount; i++)
            {
                if (dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString() == dtsil)
                {
                    int rowIndex = i;
                    if (rowIndex >= 0 && dgv_TatilGunleri.Rows.Count > 0)
                    {
                        dgv_TatilGunleri.Rows.RemoveAt(rowIndex);
                        deletedSuccess = true;
                    }
                }
            }
            if (deletedSuccess)
            {
                TATILGUNLERISAKLA();   
            }
        }
        /// <summary>
        /// Ignores a date whose text is already in the grid. Otherwise it adds one row and saves.
        /// </summary>
        private void TATILGUNLERIEKLE(string dtekle)
        {
            for (int i = 0; i < dgv_TatilGunleri.RowCount; i++)
            {
                if (dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString() == dtekle)
                {
                    return;
                }
            }
            string[] row = { dtekle };
            dgv_TatilGunleri.Rows.Add(row);
            TATILGUNLERISAKLA();//Tüm Değerleri Sıfırdan Yazıyor.
        }
        /// <summary>
        /// Reprocesses each listed holiday, from the last row up so that removing one skips none. A
        /// date is removed from the list only after AllSuccessCheck passes, so failed days stay
        /// queued for another run.
        /// </summary>
        private void TATILGUNLERIPROCEED()
        {
            for (int i = dgv_TatilGunleri.RowCount - 1; i >= 0; i--)
            {
                if (dgv_TatilGunleri.Rows[i].Cells[0].Value != null && dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString() != "")
                {
                    string tmpDate = dgv_TatilGunleri.Rows[i].Cells[0].Value.ToString();
                    bool valueValidated = false;
                    try
                    {
                        Convert.ToDateTime(tmpDate + " 12:00:00");
                        valueValidated = true;
                    }
                    catch
                    {
                        valueValidated = false;
                    }
                    if (valueValidated)
                    {
                        // The noon time appended to the date is the same one used in validation,
                        // so this parse matches the one that just succeeded.
                        DateTime tmpdtSecili = Convert.ToDateTime(tmpDate + " 12:00:00");
                        dtActive = tmpdtSecili;
                        // The picker is set to one day after the holiday being processed.
                        dateTimePicker1.Value = dtActive.AddDays(1);
                    this.Refresh();
                        // This loop waits on the calling thread until FREKANSREADACTIVE becomes
                        // false. Only code on another thread can clear it, so the form does not
                        // respond until then.
                        do
                        {
                        } while (FREKANSREADACTIVE);
                        // A forced frequency read for the date runs only when the last read did
                        // not succeed.
                        if (!FREKANSBASARI)
                        {
                            FrekansForcedRead(dtActive);
                        }
                        do
                        {
                        } while (FREKANSREADACTIVE);
                        this.Refresh();
                        // ProcessStart runs once; a day whose run fails stays in the list.
                        ProcessStart(false);
                        if (AllSuccessCheck())
                        {
                            // The removal uses ToShortDateString, so the date is removed only if
                            // the stored text has the same short date format.
                            TATILGUNLERISIL(dtActive.ToShortDateString());
                        }
                        this.Refresh();
                    }
                }
            }
        }

        #region MAESTROENCDEC
  /// <summary>
  /// Despite the name, this rounds to the nearest value with three decimals, and exact midpoints
  /// round to the even digit. For example, 2.1236 becomes 2.124 and 2.1234 becomes 2.123.
  /// </summary>
  public double RoundDownThreeDigits(double valueToRound)
        {
            double result = Math.Round(valueToRound, 3); 
            return result;
        }

        #endregion
        
    }
}
