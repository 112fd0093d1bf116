/*
 * Prepares the main window when it loads and then polls a time server on a timer. MainForm_Load
 * installs global exception handlers, double-buffers the grids and hides their row headers, and
 * fills the network fields. It reads an encrypted limit and seed from XMLData.xml and passes them
 * through CheckTimeLimit and then CheckYetki to set NOTDEMOUSER. That flag caps MAXUC and MAXVERI,
 * decides which timers run, and gates the restore of the saved day and the optional auto-start.
 * timer1_Tick stops itself, tries one NTP connection, colours the labels by the outcome, can
 * rotate servers after repeated failures, and restarts using the refresh time the user entered.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using System.Threading;
using System.Data.OleDb;



namespace DalviVik
{
	public partial class MainForm : Form
	{
        #region "Form Event: MainForm_Load"

        private void MainForm_Load(object sender, EventArgs e)
        {
            ds = new DataSet();
            encdec1 = new EncDec();
            m_TurkishCulture = Thread.CurrentThread.CurrentCulture;
            // otom and atom keep "nor" unless fields 3 and 4 of datetoprocess.txt overwrite them,
            // and only atom and otom steer the window state chosen at auto-start.
            string otom = "nor";
            string atom = "nor";
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // The first handler sees exceptions unhandled on any thread of the domain, and the
            // second sees exceptions thrown on the Windows Forms UI thread.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler1);
            Application.ThreadException += new ThreadExceptionEventHandler(MyHandler2);

            // DoubleBuffered is a non-public DataGridView property, so it is set through
            // reflection to cut flicker while the grids redraw.
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_Uc, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_Veri, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_EPosta, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_FK, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_Butunlestirme, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_DosyaListesi, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_VeriTuru, new object[] { true });
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv_TatilGunleri, new object[] { true });


            dgv_Uc.RowHeadersVisible = false;
            dgv_Veri.RowHeadersVisible = false;
            dgv_EPosta.RowHeadersVisible = false;
            dgv_FK.RowHeadersVisible = false;
            dgv_Butunlestirme.RowHeadersVisible = false;
            dgv_DosyaListesi.RowHeadersVisible = false;
            dgv_VeriTuru.RowHeadersVisible = false;
            dgv_TatilGunleri.RowHeadersVisible = false;

            CurrentDir = Environment.CurrentDirectory.ToString();
            string dchk = "";
            
            // This runs before READ_GENERAL_XML further down, so the folder is built from whatever
            // tb_HamVeri holds at this point.
            System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(tb_HamVeri.Text + "\\HEADERS");
            MyExtensions.CreateDirectory(directory);

            string[,] ipsettings;
            // Any exception from RETURNIPSETTINGS or from indexing its result falls back to
            // loopback, a /24 mask and an all-zero gateway.
            try
            {
                ipsettings = RETURNIPSETTINGS();
                tb_IP.Text = ipsettings[0, 0];
                tb_AgMaskesi.Text = ipsettings[0, 1];
                tb_VarsayilanAgGecidi.Text = ipsettings[0, 2];
            }
            catch
            {
                tb_IP.Text = "127.0.0.1";
                tb_AgMaskesi.Text = "255.255.255.0";
                tb_VarsayilanAgGecidi.Text = "0.0.0.0";
            }

            string seedfilesdirpath = CurrentDir + "\\APPDATA\\";
            directory = new System.IO.DirectoryInfo(seedfilesdirpath);
            MyExtensions.CreateDirectory(directory);

            tatilgunleri = CurrentDir + "\\APPDATA\\tatilgunleri.txt";
            
            XmlDocument XmlDoc = new XmlDocument();
            try
            {
                XmlDoc.Load(CurrentDir + "\\XMLData.xml");
                XmlNodeList nlSeed = XmlDoc.GetElementsByTagName("XMLSeedFactor");

                // A missing XMLFrist element or a failed decryption sets TIMELIMITDATE to
                // "fulllimit" instead of aborting the whole XML read.
                try
                {
                    XmlNodeList nlP21 = XmlDoc.GetElementsByTagName("XMLFrist");
                    TIMELIMITDATE = encdec1.Decrypt(nlP21[0].InnerText, genpass1);
                }
                catch
                {
                    TIMELIMITDATE = "fulllimit";
                }

                // dchk ends up empty when the seed element is absent or has empty text, and it is
                // decrypted only when text is present.
                if (nlSeed[0] != null)
                {
                    if (nlSeed[0].InnerText == "")
                    {
                        dchk = "";
                    }
                    else
                    {
                        dchk = encdec1.Decrypt(nlSeed[0].InnerText, genpass1);
                    }
                }
                else
                {
                    dchk = "";
                }

            }
            catch
            {
                // If XMLData.xml cannot be loaded or parsed, both values take the same fallbacks
                // as their individual branches.
                dchk = "";
                TIMELIMITDATE = "fulllimit";
            }


            // Both checks must pass, and CheckYetki runs only after the time limit has passed,
            // using the IP shown in tb_IP.
            NOTDEMOUSER = CheckTimeLimit(TIMELIMITDATE);
            if (NOTDEMOUSER)
            {
                NOTDEMOUSER = CheckYetki(dchk, tb_IP.Text);
            }
            
            if (NOTDEMOUSER)
            {
                // Convert.ToInt16 throws on non-numeric text or on values outside -32768 to 32767,
                // and no handler surrounds these two lines.
                MAXUC = Convert.ToInt16(tb_UcSayisi.Text);
                MAXVERI = Convert.ToInt16(tb_VeriSayisi.Text);
            }
            else
            {
                MAXUC = 1;
                MAXVERI = 3;
            }

            ContextMenu myMenu = new ContextMenu();
            MenuItem mi;

            mi = new MenuItem("Kes");
            mi.Click += new EventHandler(mi_Cut);
            myMenu.MenuItems.Add(mi);
            mi = new MenuItem("Kopyala");
            mi.Click += new EventHandler(mi_Copy);
            myMenu.MenuItems.Add(mi);
            mi = new MenuItem("Yapıştır");
            mi.Click += new EventHandler(mi_Paste);
            myMenu.MenuItems.Add(mi);

            rtb_Baslik.ContextMenu = myMenu;

            if (NOTDEMOUSER)
            {
                // timer2 ticks every second, while timer4 is given a two-minute interval (120000
                // ms) but left stopped here.
                timer2.Interval = 1000;
                timer2.Start();

                    timer4.Interval = 2 * 60 * 1000;
                    timer4.Stop();

            }
            else
            {
                // Without NOTDEMOUSER the controls are switched off and no timer is started in
                // this method.
                CHANGESTATUSOFCONTROLS(false);
            }

 
            // Settings are read for every user, after the limits and timers above have been
            // decided.
            READ_GENERAL_XML();

            if (NOTDEMOUSER)
            {
                // The interrupted day is resumed once the settings (units, data folder) are read.
                CheckCurrentProcess();

                try
                {
                    // The file's first line holds five dot-separated fields: year, month, day,
                    // otom and atom. Any failure, such as a missing file, too few fields or an
                    // invalid date, falls back to today. With only four fields, otom is already
                    // set when parsed[4] throws, so atom stays "nor".
                    StreamReader sr = new StreamReader(tb_HamVeri.Text + "\\datetoprocess.txt",IOEnc);
                    string line = sr.ReadLine();
                    sr.Close();
                    strisl1 = new StrIsl();
                    string[] parsed = strisl1.SplitByString(line, ".");
                    int year = Convert.ToInt32(parsed[0]);
                    int month = Convert.ToInt32(parsed[1]);
                    int day = Convert.ToInt32(parsed[2]);
                    otom = parsed[3];
                    atom = parsed[4];
                    DateTime dt = new DateTime(year, month, day);
                    dateTimePicker1.Value = dt;
                }
                catch
                {
                    dateTimePicker1.Value = DateTime.Now;
                }
                
                // The active day is always the day before the picker value, so an unread file
                // makes yesterday active.
                dtActive = dateTimePicker1.Value.AddDays(-1);

                // The date parts go to CheckAndCreate as unpadded strings, so a month of 3 is
                // passed as "3", not "03".
                CheckAndCreate(dtActive.Year.ToString(), dtActive.Month.ToString(), dtActive.Day.ToString());

                if (cb_AtomSaati.Checked)
                {
                    // itcount and curritem record the server list size and the current selection
                    // so timer1_Tick can rotate through them. The first tick fires after 100 ms.
                    itcount = cb_NPTServer.Items.Count;
                    curritem = cb_NPTServer.SelectedIndex;
                    timer1.Interval = 100;
                    timer1.Start();
                }
                else
                {
                    timer1.Stop();
                    lb_NTP.ForeColor = System.Drawing.Color.DimGray;
                    lb_NTP2.Text = cb_NPTServer.SelectedItem.ToString();
                    lb_NTP2.ForeColor = System.Drawing.Color.DimGray;
                }
                reportViewer1.RefreshReport();
                // Auto-start replaces the restored date with today, so dtActive becomes yesterday
                // relative to now, and it locks the controls while SYSTEMACTIVE is set.
                if (cb_AutoStart.Checked)
                {
                    dateTimePicker1.Value = DateTime.Now;
                    dtActive = dateTimePicker1.Value.AddDays(-1);
                    SYSTEMACTIVE = true;
                    CHANGESTATUSOFCONTROLS(false);
                    if (cb_MinAktif.Checked)
                    {
                        this.Visible = false;
                        notifyIcon1.Visible = true;
                        ShowInTaskbar = false;
                        WindowState = FormWindowState.Minimized;
                    }
                    else
                    {
                    
                        // An atom of "nor" always shows the window normally. Otherwise it goes to
                        // the tray only when cb_KurtarmaAktif is checked and otom is "min".
                        if (atom == "nor")
                        {
                            this.Visible = true;
                            notifyIcon1.Visible = false;
                            ShowInTaskbar = true;
                            WindowState = FormWindowState.Normal;
                        }
                        else
                        {
                            if (cb_KurtarmaAktif.Checked && otom == "min")
                            {
                                this.Visible = false;
                                notifyIcon1.Visible = true;
                                ShowInTaskbar = false;
                                WindowState = FormWindowState.Minimized;
                            }
                            else
                            {
                                this.Visible = true;
                                notifyIcon1.Visible = false;
                                ShowInTaskbar = true;
                                WindowState = FormWindowState.Normal;
                            }                    
                        }
                    }

                    this.Refresh();
                    // timer3 is started only on the auto-start path, with a five-second interval.
                    timer3.Interval = 5 * 1000;
                    timer3.Start();
                }
            }
        }

        #endregion

        #region "Form Event: timer1_Tick"
        private void timer1_Tick(object sender, EventArgs e)
        {
                // Stopping first keeps ticks from piling up while the blocking connection attempt
                // runs, and the timer is restarted at the end of both outcomes.
                timer1.Stop();
                // The Lime background marks an attempt in progress, and Refresh paints it
                // immediately because the UI thread is busy until Connect returns.
                lb_NTP2.BackColor = System.Drawing.Color.Lime;
                lb_NTP2.Refresh();
                try
                {
                    ntpclient1 = new NTPClient(cb_NPTServer.SelectedItem.ToString());
                    ntpclient1.Connect(true, false, 500);
                    lb_NTP.ForeColor = System.Drawing.Color.Lime;
                    lb_NTP2.Text = cb_NPTServer.SelectedItem.ToString();
                    lb_NTP2.ForeColor = System.Drawing.Color.Lime;
                    lb_NTP.Refresh();
                    lb_NTP2.Refresh();
                    // A success clears errcount, so only consecutive failures lead toward a server
                    // switch.
                    errcount = 0;
                }
                catch
                {
                    lb_NTP.ForeColor = System.Drawing.Color.Red;
                    lb_NTP2.Text = cb_NPTServer.SelectedItem.ToString();
                    lb_NTP2.ForeColor = System.Drawing.Color.Red;
                    lb_NTP.Refresh();
                    lb_NTP2.Refresh();
                    // Failures are counted only in continuity mode. On the fifth consecutive one
                    // curritem advances and wraps around, for example with itcount 3 a curritem of
                    // 2 becomes 3, exceeds 2 and resets to 0.
                    if (cb_NTPSureklilikModu.Checked)
                    {
                        errcount++;
                        if (errcount == 5)
                        {
                            curritem++;
                            if (curritem > itcount - 1)
                            {
                                curritem = 0;
                            }
                            errcount = 0;
                            // Changing SelectedIndex makes the next tick construct its client for
                            // the newly selected server.
                            cb_NPTServer.SelectedIndex = curritem;
                        }      
                    }
                }

                lb_NTP2.BackColor = System.Drawing.Color.Wheat;
                lb_NTP2.Refresh();
                // The box holds seconds, so "30" gives 30000 ms. Non-numeric text throws here,
                // before timer1.Start is reached.
                timer1.Interval = Convert.ToInt32(tb_NTPYenilemeZamani.Text) * 1000;
                timer1.Start();
        }
        #endregion

    }
}
