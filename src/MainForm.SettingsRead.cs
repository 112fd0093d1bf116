/*
 * Loads the program's settings from DalviVik.xml and the unit and data lists from
 * MAESTROlogger.xml, then fills the form's controls, grids and the VeriDeposu store from them.
 * READ_GENERAL_XML keeps each tag's node list in a form field, so later code works on the same
 * in-memory nodes, some of which are rewritten here (decrypted credentials, placeholder "-"
 * values, capped counts). Tags read inside their own try block fall back to a default when they
 * are missing or unparsable; the rest are required, and any failure on them reaches the outer
 * handler, which shows a message and ends the process. In non-demo mode a count mismatch between
 * the two files rebuilds the input file and exits before any grid is filled. The per-unit loops
 * rely on numberofthreads, MAXUC and MAXVERI, and the later helper calls run only after the grids
 * they read have been filled.
 */
using System;
using System.Drawing;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Threading;
using System.Text;
using System.ServiceModel;
using System.Management; //!!! VENDOR INFO !!!//
using System.Runtime.Serialization.Formatters.Binary; //!!! FILE STREAM !!!//
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Globalization; //!!! UC SZS KIYASLAMA !!!//
using System.Drawing.Drawing2D; //!!! IL EXPLORER - INTERVAL EXPLORER !!!//
using System.Drawing.Imaging; //!!! IL DURUM RESIMLERI !!!//
using System.Linq;
using Oracle.DataAccess.Client;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

using System.Data.OleDb;
using System.Data.Odbc;

using Ionic.Zip;
using iTextSharp; //!!! PDF !!!//

namespace DalviVik
{
    public partial class MainForm : Form
    {




        //=============================================================================//
        public void READ_GENERAL_XML()
        {
            // Fresh helper instances for each call: strisl1 splits the "|"-joined values and
            // encdec1 decrypts credential fields with genpass2.
            strisl1 = new StrIsl();
            encdec1 = new EncDec();

            // Holds the last unit row that was built without error, so a unit whose nodes cannot
            // be read is shown as a copy of the row before it.
            string[] buffer = null;
            // Last unit name added to lb_Veri, reused when a later name cannot be read.
            string temp = "";

            // Every exception not caught by an inner try lands in the handler at the end, which
            // always calls Environment.Exit.
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, the document does not fetch external DTDs or entities while
                // loading.
                xmldoc.XmlResolver = null;
                xmldoc.Load("DalviVik.xml");

                // These per-unit lists are indexed by unit number in the dgv_Uc loop below, so the
                // n-th element of each tag belongs to the n-th unit.
                _UcAktif = xmldoc.GetElementsByTagName("UcAktif");
                _UcAdi = xmldoc.GetElementsByTagName("UcAdi");
                _UcKisaAdi = xmldoc.GetElementsByTagName("UcKisaAdi");
                _VeriSayisi = xmldoc.GetElementsByTagName("VeriSayisi");

                _DataMode = xmldoc.GetElementsByTagName("DataMode");
                _Rapor24Ekle = xmldoc.GetElementsByTagName("Rapor24Ekle");
                _DataDilute = xmldoc.GetElementsByTagName("DataDilute");
                _DetayliAnaliz = xmldoc.GetElementsByTagName("DetayliAnaliz");
                _SDEmul = xmldoc.GetElementsByTagName("SDEmul");
                _SDEmulValue = xmldoc.GetElementsByTagName("SDEmulValue");
                _RMEmul = xmldoc.GetElementsByTagName("RMEmul");
                _RMEmulValue = xmldoc.GetElementsByTagName("RMEmulValue");
                _CorrAktif = xmldoc.GetElementsByTagName("CorrAktif");
                _CorrAuto = xmldoc.GetElementsByTagName("CorrAuto");
                _CorrValue = xmldoc.GetElementsByTagName("CorrValue");
                _DataNormalization = xmldoc.GetElementsByTagName("DataNormalization");
                _FTPUser = xmldoc.GetElementsByTagName("FTPUser");
                _FTPPass = xmldoc.GetElementsByTagName("FTPPass");
                _FTPPort1 = xmldoc.GetElementsByTagName("FTPPort1");
                _InitPack = xmldoc.GetElementsByTagName("InitPack");
                _EMailActive = xmldoc.GetElementsByTagName("EMailActive");
                _Uc1Label = xmldoc.GetElementsByTagName("Uc1Label");
                _EPosta = xmldoc.GetElementsByTagName("EPosta");
                _FK = xmldoc.GetElementsByTagName("FK");
                _VeriTuru = xmldoc.GetElementsByTagName("VeriTuru");

                _IPAdresi1 = xmldoc.GetElementsByTagName("IPAdresi1");

                _KG1 = xmldoc.GetElementsByTagName("KG1");

                _Butunlestirme = xmldoc.GetElementsByTagName("Butunlestirme");

                _SunucuDelayTime = xmldoc.GetElementsByTagName("SunucuDelayTime");
                // Required tags such as this one have no local try, so a missing element (indexer
                // returns null) or a non-boolean text ends in the outer handler.
                tb_SunucuDelayTime.Text = _SunucuDelayTime[0].InnerText;

                _AutoStart = xmldoc.GetElementsByTagName("AutoStart");
                // Convert.ToBoolean accepts only "true"/"false" text, ignoring case; any other
                // text throws a FormatException.
                cb_AutoStart.Checked = Convert.ToBoolean(_AutoStart[0].InnerText);

                try
                {
                    // Optional flag: a missing tag or unparsable text leaves the box unchecked
                    // instead of aborting the load.
                    _FrekansEntegrasyon = xmldoc.GetElementsByTagName("FrekansEntegrasyon");
                    cb_FrekansEntegrasyon.Checked = Convert.ToBoolean(_FrekansEntegrasyon[0].InnerText);
                }
                catch
                {
                    cb_FrekansEntegrasyon.Checked = false;
                }

                try
                {
                    _TamZamanFormati = xmldoc.GetElementsByTagName("TamZamanFormati");
                    cb_TamZamanFormati.Checked = Convert.ToBoolean(_TamZamanFormati[0].InnerText);
                }
                catch
                {
                    cb_TamZamanFormati.Checked = false;
                }
         
                try
                {
                    _OndalikSifirlariDoldur = xmldoc.GetElementsByTagName("OndalikSifirlariDoldur");
                    cb_OndalikSifirlariDoldur.Checked = Convert.ToBoolean(_OndalikSifirlariDoldur[0].InnerText);
                }
                catch
                {
                    cb_OndalikSifirlariDoldur.Checked = false;
                }               


                // Required flag, read without a local try block.
                _DogrudanIslem = xmldoc.GetElementsByTagName("DogrudanIslem");
                cb_DogrudanIslem.Checked = Convert.ToBoolean(_DogrudanIslem[0].InnerText);

                try
                {
                    _KurtarmaAktif = xmldoc.GetElementsByTagName("KurtarmaAktif");
                    cb_KurtarmaAktif.Checked = Convert.ToBoolean(_KurtarmaAktif[0].InnerText);
                }
                catch
                {
                    cb_KurtarmaAktif.Checked = false;
                }

                try
                {
                    _MinAktif = xmldoc.GetElementsByTagName("MinAktif");
                    cb_MinAktif.Checked = Convert.ToBoolean(_MinAktif[0].InnerText);
                }
                catch
                {
                    cb_MinAktif.Checked = false;
                }

                _NTPChecked = xmldoc.GetElementsByTagName("NTPChecked");
                cb_AtomSaati.Checked = Convert.ToBoolean(_NTPChecked[0].InnerText);

                _NTPSureklilikModu = xmldoc.GetElementsByTagName("NTPSureklilikModu");
                cb_NTPSureklilikModu.Checked = Convert.ToBoolean(_NTPSureklilikModu[0].InnerText);

                _NTPYenilemeZamani = xmldoc.GetElementsByTagName("NTPYenilemeZamani");
                tb_NTPYenilemeZamani.Text = _NTPYenilemeZamani[0].InnerText;

                _NTPAddress = xmldoc.GetElementsByTagName("NTPAddress");
                // SelectedItem is set from the text; a value that is not in the combo's items
                // leaves it with no selection.
                cb_NPTServer.SelectedItem = _NTPAddress[0].InnerText;

                // Second source: the logger file supplies the unit names, per-unit data counts,
                // unique IDs and the first sixteen fields of each data entry.
                XmlDocument xmldoc2 = new XmlDocument();
                xmldoc2.XmlResolver = null;
                xmldoc2.Load("MAESTROlogger.xml");
                XmlNodeList logger_veri = xmldoc2.GetElementsByTagName("VeriSayisi");
                XmlNodeList logger_uc = xmldoc2.GetElementsByTagName("UcName");

                XmlNodeList logger_logbase = xmldoc2.GetElementsByTagName("LOGBASE");
                XmlNodeList logger_dbtektablo = xmldoc2.GetElementsByTagName("DBTekTablo");

                // Required in the logger file; a missing DBTekTablo element aborts the whole load
                // through the outer handler.
                cb_DBTekTablo.Checked = Convert.ToBoolean(logger_dbtektablo[0].InnerText);

                XmlNodeList logger_unique = xmldoc2.GetElementsByTagName("UniqueID");
                try
                {
                    // Falls back to a fixed default folder when the LOGBASE tag is missing.
                    tb_LOGBASE.Text = logger_logbase[0].InnerText;
                }
                catch
                {
                    tb_LOGBASE.Text = @"C:\DataLogger";
                }


                // The same tag name is read from both documents; each list is one flat sequence of
                // entries for all units, consumed in order by the VeriDeposu loop.
                XmlNodeList logger_veri2 = xmldoc2.GetElementsByTagName("Veri");
                _Veri2 = xmldoc.GetElementsByTagName("Veri");

                // These three counts drive the consistency check below: the unit count in the
                // logger file and the number of data entries in each file.
                Int32 Veri_Sayisi_Count_xmldoc2 = logger_veri2.Count;
                Int32 Veri_Sayisi_Count_Uc_sayisi = logger_uc.Count;
                Int32 Veri_Sayisi_Count_xmldoc = _Veri2.Count;

                // A non-demo user gets one worker per UcAdi element; a demo user always gets
                // MAXUC.
                if (NOTDEMOUSER)
                {
                    numberofthreads = _UcAdi.Count; //!!! Maestro içindeki Uc sayısını otomatik ayarla !!!//
                }
                else
                {
                    numberofthreads = MAXUC;
                }





                if (NOTDEMOUSER)
                {
                    // Mismatch example: DalviVik.xml lists 3 units but MAESTROlogger.xml has 4
                    // UcName elements, or the files hold 40 and 42 Veri elements; either case
                    // triggers the rebuild.
                    if (numberofthreads != Veri_Sayisi_Count_Uc_sayisi || Veri_Sayisi_Count_xmldoc2 != Veri_Sayisi_Count_xmldoc)
                    {
                        MessageBox.Show("Progam Girdi Dosyası DalviVik.xml ile MAESTROlogger.xml uyumlu değil. Sizin İçin MAESTROlogger.xml Doyasını Esas Alarak Otomatikman Yeniden Düzenlenecek!...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        // The current input is kept as DalviVikESKI.xml before MakeAutoInput runs,
                        // and MoveWithReplace then moves DalviVik.xml again to DalviVikTEMP.xml
                        // before CorrectAutoInput.
                        MoveWithReplace("DalviVik.xml", "DalviVikESKI.xml");

                        MakeAutoInput();
                        MoveWithReplace("DalviVik.xml", "DalviVikTEMP.xml");

                        DialogResult dg = MessageBox.Show("En Güncel CSV Veri Listesi Yüklensin mi? DİKKAT: Evet Seçerseniz Bütün Verilerin Bağlarını Yeniden Ayarlamanız Gerekecektir!...", "MAESTRO fcmaster", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        // The user's answer becomes the flag passed to CorrectAutoInput.
                        if (dg == DialogResult.Yes)
                        {
                            CorrectAutoInput(true);                            

                        }
                        else
                        {
                            CorrectAutoInput(false);
                        }

                        MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Sizin İçin Otomatikman Yeniden Oluşturuldu... DİKKAT: Veri Veya Ayar Kaybı Gerçekleşmiş Olabilir!... Eski Girdi Dosyası DalviVik.xml Sizin İçin Otomatikman DalviVikESKI.xml Adı İle Saklandı... Lütfen Programı Yeniden Başlatıp Otomatik Olarak Düzenlenen Program Ayarlarını Düzeltiniz... DİKKAT: Veri Bağ Ayarlarını Dikkatlice Kontrol Ediniz!..", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        // Ends the process at once, so nothing below runs; the user has to restart
                        // the program.
                        Environment.Exit(0);

                    }
                }



                //!!! Birim ayarlarý !!!//
                dgv_Uc.Rows.Clear();
                // One grid row per unit; the break keeps the index inside MAXUC even when more
                // units are configured.
                for (int i = 0; i < numberofthreads; i++)
                {
                    if (i > MAXUC - 1) { break; }

                    try
                    {
                        // An empty label is written back into the node as "-", so the grid and any
                        // later save see the placeholder.
                        if (_Uc1Label[i].InnerText == null || _Uc1Label[i].InnerText == "") { _Uc1Label[i].InnerText = "-"; }

                        try
                        {
                            // The node text is replaced by its decrypted value, so after this load
                            // the in-memory nodes hold plain text; "-" or empty means no user, and
                            // a decryption failure also leaves it empty.
                            if (_FTPUser[i].InnerText == null || _FTPUser[i].InnerText == "" || _FTPUser[i].InnerText == "-")
                            { _FTPUser[i].InnerText = ""; }
                            else { _FTPUser[i].InnerText = encdec1.Decrypt(_FTPUser[i].InnerText.ToString(), genpass2); }
                        }
                        catch { _FTPUser[i].InnerText = ""; }

                        try
                        {
                            if (_FTPPass[i].InnerText == null || _FTPPass[i].InnerText == "" || _FTPPass[i].InnerText == "-")
                            { _FTPPass[i].InnerText = ""; }
                            else { _FTPPass[i].InnerText = encdec1.Decrypt(_FTPPass[i].InnerText.ToString(), genpass2); }
                        }
                        catch { _FTPPass[i].InnerText = ""; }

                        // Column order in this 24-value array must match the column order of
                        // dgv_Uc; position 3 is left empty here.
                        string[] row = new string [24] //!!! Buffer Bellegi ayarla !!!//
                                    {_UcAdi[i].InnerText,_UcAktif[i].InnerText,_UcKisaAdi[i].InnerText,"",_Uc1Label[i].InnerText,
                         _IPAdresi1[i].InnerText,_DataMode[i].InnerText,_Rapor24Ekle[i].InnerText,
                         _DataDilute[i].InnerText,_DetayliAnaliz[i].InnerText,_SDEmul[i].InnerText,_SDEmulValue[i].InnerText,
                         _RMEmul[i].InnerText, _RMEmulValue[i].InnerText,_CorrAktif[i].InnerText,_CorrAuto[i].InnerText,_CorrValue[i].InnerText,
                         _DataNormalization[i].InnerText, _FTPUser[i].InnerText ,_FTPPass[i].InnerText ,
                         _FTPPort1[i].InnerText, _InitPack[i].InnerText, _EMailActive[i].InnerText,_KG1[i].InnerText};

                        // Stored only after the row was built in full, so buffer always holds the
                        // last complete row.
                        dgv_Uc.Rows.Add(row);
                        buffer = row;
                    }
                    catch
                    {
                        // A missing element for this unit makes the indexer return null and the
                        // access throw, so the unit is shown with the previous unit's values.
                        dgv_Uc.Rows.Add(buffer);
                    }

                }



                //!!! Veri turu ayarlarý !!!//

                dgv_VeriTuru.Rows.Clear();
                // Each VeriTuru entry is a "|"-joined record shown as a 5-column row; empty
                // entries are skipped.
                for (int i = 0; i < _VeriTuru.Count; i++)
                {
                    if (_VeriTuru[i].InnerText != null && _VeriTuru[i].InnerText != "")
                    {
                        strisl1 = new StrIsl();
                        string[] veriturusplit = strisl1.SplitByString(_VeriTuru[i].InnerText, "|");

                        // Five fields are shown as they are; four fields get an empty fifth
                        // column.
                        if (veriturusplit.Length == 5)
                        {
                            string[] buffer2 = new string[] { veriturusplit[0], veriturusplit[1], veriturusplit[2], veriturusplit[3], veriturusplit[4] };
                            dgv_VeriTuru.Rows.Add(buffer2);
                        }
                        else if (veriturusplit.Length == 4)
                        {
                            string[] buffer2 = new string[] { veriturusplit[0], veriturusplit[1], veriturusplit[2], veriturusplit[3], "" };
                            dgv_VeriTuru.Rows.Add(buffer2);
                        }
                        else
                        {
                            // Any other field count keeps only the first three fields and fills
                            // the rest with "false" and "".
                            string[] buffer2 = new string[] { veriturusplit[0], veriturusplit[1], veriturusplit[2], "false", "" };
                            dgv_VeriTuru.Rows.Add(buffer2);
                        }

                        // The first field of each entry becomes a choice in the header data type
                        // combo.
                        cb_BaslikVeriTuru.Items.Add(veriturusplit[0]);
                    }
                }

                //!!! Proxy Ayarlarý !!!//
                _ProxyChecked = xmldoc.GetElementsByTagName("ProxyChecked");
                // Proxy settings are required tags; only the credentials below tolerate errors.
                cb_Proxy.Checked = Convert.ToBoolean(_ProxyChecked[0].InnerText);

                _ProxyAddress = xmldoc.GetElementsByTagName("ProxyAddress");
                tb_proxy.Text = _ProxyAddress[0].InnerText;

                _ProxyUName = xmldoc.GetElementsByTagName("ProxyUName");

                try
                {
                    // "-" or an empty value means no user name; a decryption failure also leaves
                    // the box empty rather than aborting.
                    if (_ProxyUName[0].InnerText == "" || _ProxyUName[0].InnerText == "-") { tb_uname.Text = ""; }
                    else { tb_uname.Text = (encdec1.Decrypt(_ProxyUName[0].InnerText.ToString(), genpass2)); }
                }
                catch { tb_uname.Text = ""; }

                _ProxyPassword = xmldoc.GetElementsByTagName("ProxyPassword");

                try
                {
                    if (_ProxyPassword[0].InnerText == "" || _ProxyPassword[0].InnerText == "-") { tb_sifre.Text = ""; }
                    else { tb_sifre.Text = (encdec1.Decrypt(_ProxyPassword[0].InnerText.ToString(), genpass2)); }
                }
                catch { tb_sifre.Text = ""; }

                //!!! FREKANS Ayarlarý !!!//
                _FrekansAdresi = xmldoc.GetElementsByTagName("FrekansAdresi");
                // The indexer returns null when the tag is absent, so this check handles a missing
                // element without an exception; "-" is shown for missing or empty values.
                if (_FrekansAdresi[0] == null) { tb_FrekansAdresi.Text = "-"; }
                else
                {
                    if (_FrekansAdresi[0].InnerText == "" || _FrekansAdresi[0].InnerText == "-") { tb_FrekansAdresi.Text = "-"; }
                    else { tb_FrekansAdresi.Text = _FrekansAdresi[0].InnerText; }
                }

                try
                {
                    _FrekansOkumaZamanAsimi = xmldoc.GetElementsByTagName("FrekansOkumaZamanAsimi");
                    tb_FrekansOkumaZamanAsimi.Text = _FrekansOkumaZamanAsimi[0].InnerText;
                }
                catch
                {
                    // Default used when the timeout tag is missing.
                    tb_FrekansOkumaZamanAsimi.Text = "120";
                }

                //!!! SMTP ayarlari !!!//
                _SMTPChecked = xmldoc.GetElementsByTagName("SMTPChecked");
                cb_EMail.Checked = Convert.ToBoolean(_SMTPChecked[0].InnerText);

                _SMTPDefaultCredentials = xmldoc.GetElementsByTagName("SMTPDefaultCredentials");
                cb_SMTPDefaultCredentials.Checked = Convert.ToBoolean(_SMTPDefaultCredentials[0].InnerText);

                _SMTPServer = xmldoc.GetElementsByTagName("SMTPServer");
                tb_SMTPSunucu.Text = _SMTPServer[0].InnerText;

                _SMTPAddress = xmldoc.GetElementsByTagName("SMTPAddress");
                tb_SMTPEPostaAdresi.Text = _SMTPAddress[0].InnerText;
                // The address is colored by validity: AliceBlue when IsValidEmail accepts it, red
                // otherwise.
                if (IsValidEmail(tb_SMTPEPostaAdresi.Text)) { tb_SMTPEPostaAdresi.BackColor = Color.AliceBlue; }
                else { tb_SMTPEPostaAdresi.BackColor = Color.Red; }

                _SMTPUName = xmldoc.GetElementsByTagName("SMTPUName");

                // Unlike the proxy and FTP credentials, this decryption has no local try, so a
                // value that cannot be decrypted aborts the load through the outer handler.
                if (_SMTPUName[0].InnerText == null || _SMTPUName[0].InnerText == "" || _SMTPUName[0].InnerText == "-")
                { tb_SMTPKullanici.Text = ""; }
                else
                {
                    tb_SMTPKullanici.Text = encdec1.Decrypt(_SMTPUName[0].InnerText.ToString(), genpass2);
                }


                _SMTPPassword = xmldoc.GetElementsByTagName("SMTPPassword");

                // Same rule as the SMTP user name: "-" or empty means none, and Decrypt errors are
                // not caught here.
                if (_SMTPPassword[0].InnerText == null || _SMTPPassword[0].InnerText == "" || _SMTPPassword[0].InnerText == "-")
                { tb_SMTPSifre.Text = ""; }
                else
                {
                    tb_SMTPSifre.Text = encdec1.Decrypt(_SMTPPassword[0].InnerText.ToString(), genpass2);
                }

                _SMTPTimeOut = xmldoc.GetElementsByTagName("SMTPTimeOut");
                // Timeout, method and port are copied as text with no range check at this point.
                tb_SMTPTimeOut.Text = _SMTPTimeOut[0].InnerText;


                _SMTPYontem = xmldoc.GetElementsByTagName("SMTPYontem");
                cb_SMTPYontem.SelectedItem = _SMTPYontem[0].InnerText;

                _SMTPPort = xmldoc.GetElementsByTagName("SMTPPort");
                tb_SMTPPort.Text = _SMTPPort[0].InnerText;

                _SMTPSSLKullan = xmldoc.GetElementsByTagName("SMTPSSLKullan");
                cb_SMTPSSLKullan.Checked = Convert.ToBoolean(_SMTPSSLKullan[0].InnerText);

                _EksikVeri = xmldoc.GetElementsByTagName("EksikVeri");
                cb_EksikVeri.Checked = Convert.ToBoolean(_EksikVeri[0].InnerText);

                _RaporsuzGonder = xmldoc.GetElementsByTagName("RaporsuzGonder");
                cb_RaporsuzGonder.Checked = Convert.ToBoolean(_RaporsuzGonder[0].InnerText);

                _MWsetAyari = xmldoc.GetElementsByTagName("MWsetAyari");
                cb_MWsetAyari.Checked = Convert.ToBoolean(_MWsetAyari[0].InnerText);


                try
                {
                    _TekZip = xmldoc.GetElementsByTagName("TekZip");
                    // Matched case-insensitively against the four known modes; any other text or a
                    // missing tag selects "tek bir zip".
                    if (_TekZip[0].InnerText.ToLower() == "tek bir zip") { cb_TekZip.SelectedItem = "tek bir zip"; }
                    else if (_TekZip[0].InnerText.ToLower() == "ayri ayri zip") { cb_TekZip.SelectedItem = "ayri ayri zip"; }
                    else if (_TekZip[0].InnerText.ToLower() == "toplu grup zip") { cb_TekZip.SelectedItem = "toplu grup zip"; }
                    else if (_TekZip[0].InnerText.ToLower() == "grup zip ve rapor") { cb_TekZip.SelectedItem = "grup zip ve rapor"; }
                    else { cb_TekZip.SelectedItem = "tek bir zip"; }
                }
                catch
                {
                    cb_TekZip.SelectedItem = "tek bir zip";
                }

                //!!! Ýstasyon Konsol Ayarlarý //!!!// 

                try
                {
                    // These three console flags are optional and default to unchecked.
                    _IKTatilModu = xmldoc.GetElementsByTagName("IKTatilModu");
                    cb_IKTatilModu.Checked = Convert.ToBoolean(_IKTatilModu[0].InnerText);
                }
                catch
                {
                    cb_IKTatilModu.Checked = false;
                }

                try
                {
                    _IKUyariModu = xmldoc.GetElementsByTagName("IKUyariModu");
                    cb_IKUyariModu.Checked = Convert.ToBoolean(_IKUyariModu[0].InnerText);
                }
                catch
                {
                    cb_IKUyariModu.Checked = false;
                }

                try
                {
                    _IKGunlukStatuRaporu = xmldoc.GetElementsByTagName("IKGunlukStatuRaporu");
                    cb_IKGunlukStatuRaporu.Checked = Convert.ToBoolean(_IKGunlukStatuRaporu[0].InnerText);
                }
                catch
                {
                    cb_IKGunlukStatuRaporu.Checked = false;
                }

                _IKYogunIslemModu = xmldoc.GetElementsByTagName("IKYogunIslemModu");
                // Required flag, unlike the three before it.
                cb_IKYogunIslemModu.Checked = Convert.ToBoolean(_IKYogunIslemModu[0].InnerText);

                _IKYoneticiAdresi1 = xmldoc.GetElementsByTagName("IKYoneticiAdresi1");
                tb_IKYoneticiAdresi1.Text = _IKYoneticiAdresi1[0].InnerText;
                // Both manager addresses are colored by validity in the same way as the SMTP
                // address.
                if (IsValidEmail(tb_IKYoneticiAdresi1.Text)) { tb_IKYoneticiAdresi1.BackColor = Color.AliceBlue; }
                else { tb_IKYoneticiAdresi1.BackColor = Color.Red; }

                _IKYoneticiAdresi2 = xmldoc.GetElementsByTagName("IKYoneticiAdresi2");
                tb_IKYoneticiAdresi2.Text = _IKYoneticiAdresi2[0].InnerText;
                if (IsValidEmail(tb_IKYoneticiAdresi2.Text)) { tb_IKYoneticiAdresi2.BackColor = Color.AliceBlue; }
                else { tb_IKYoneticiAdresi2.BackColor = Color.Red; }

                _IKNormalIslemAraligi = xmldoc.GetElementsByTagName("IKNormalIslemAraligi");
                tb_IKNormalIslemAraligi.Text = _IKNormalIslemAraligi[0].InnerText;

                _IKNormalIslemBaslangic = xmldoc.GetElementsByTagName("IKNormalIslemBaslangic");
                // The start and end times go into masked boxes and are parsed again from those
                // boxes below.
                mtb_IKNormalIslemBaslangic.Text = _IKNormalIslemBaslangic[0].InnerText;
                _IKNormalIslemBitis = xmldoc.GetElementsByTagName("IKNormalIslemBitis");
                mtb_IKNormalIslemBitis.Text = _IKNormalIslemBitis[0].InnerText;

                _IKYogunIslemAraligi = xmldoc.GetElementsByTagName("IKYogunIslemAraligi");
                tb_IKYogunIslemAraligi.Text = _IKYogunIslemAraligi[0].InnerText;

                _IKYogunIslemBaslangic = xmldoc.GetElementsByTagName("IKYogunIslemBaslangic");
                mtb_IKYogunIslemBaslangic.Text = _IKYogunIslemBaslangic[0].InnerText;
                _IKYogunIslemBitis = xmldoc.GetElementsByTagName("IKYogunIslemBitis");
                mtb_IKYogunIslemBitis.Text = _IKYogunIslemBitis[0].InnerText;

                // Parsed with the current culture and reduced to the time of day, e.g. "08:30"
                // gives 08:30:00; text that does not parse as a date or time aborts the load.
                NormalIslemBaslangic = Convert.ToDateTime(mtb_IKNormalIslemBaslangic.Text).TimeOfDay;

                NormalIslemBitis = Convert.ToDateTime(mtb_IKNormalIslemBitis.Text).TimeOfDay;

                YogunIslemBaslangic = Convert.ToDateTime(mtb_IKYogunIslemBaslangic.Text).TimeOfDay;

                YogunIslemBitis = Convert.ToDateTime(mtb_IKYogunIslemBitis.Text).TimeOfDay;

                //!!! LOG2 ayarlari !!!//
                _LOG2On = xmldoc.GetElementsByTagName("LOG2On");
                cb_Logger2.Checked = Convert.ToBoolean(_LOG2On[0].InnerText);

                _LOG2Type = xmldoc.GetElementsByTagName("LOG2Type");
                // Only the five listed database types are selected; any other text leaves the
                // combo's current selection unchanged.
                if (_LOG2Type[0].InnerText == "ORACLE") { cb_db2.SelectedItem = "ORACLE"; }
                else if (_LOG2Type[0].InnerText == "SQLSERVER") { cb_db2.SelectedItem = "SQLSERVER"; }
                else if (_LOG2Type[0].InnerText == "FIREBIRD") { cb_db2.SelectedItem = "FIREBIRD"; }
                else if (_LOG2Type[0].InnerText == "MYSQL") { cb_db2.SelectedItem = "MYSQL"; }
                else if (_LOG2Type[0].InnerText == "OLEDB CSV") { cb_db2.SelectedItem = "OLEDB CSV"; }

                _LOG2Host = xmldoc.GetElementsByTagName("LOG2Host");
                tb_host2.Text = _LOG2Host[0].InnerText;

                _LOG2Port = xmldoc.GetElementsByTagName("LOG2Port");
                tb_port2.Text = _LOG2Port[0].InnerText;

                _LOG2DBName = xmldoc.GetElementsByTagName("LOG2DBName");
                tb_dbName2.Text = _LOG2DBName[0].InnerText;

                _LOG2SID = xmldoc.GetElementsByTagName("LOG2SID");
                tb_sid2.Text = _LOG2SID[0].InnerText;

                _LOG2ServerTimeOut = xmldoc.GetElementsByTagName("LOG2ServerTimeOut");
                tb_timeout2.Text = _LOG2ServerTimeOut[0].InnerText;

                _LOG2UName = xmldoc.GetElementsByTagName("LOG2UName");

                // The second logger's credentials follow the same "-" or empty means none rule,
                // with decryption errors caught locally.
                try
                {
                    if (_LOG2UName[0].InnerText == null || _LOG2UName[0].InnerText == "-" || _LOG2UName[0].InnerText == "")
                    { tb_user2.Text = ""; }
                    else
                    {
                        tb_user2.Text = (encdec1.Decrypt(_LOG2UName[0].InnerText.ToString(), genpass2));
                    }
                }
                catch { _LOG2UName[0].InnerText = ""; }

                _LOG2Password = xmldoc.GetElementsByTagName("LOG2Password");

                try
                {
                    if (_LOG2Password[0].InnerText == null || _LOG2Password[0].InnerText == "-" || _LOG2Password[0].InnerText == "")
                    { tb_password2.Text = ""; }
                    else
                    {
                        tb_password2.Text = encdec1.Decrypt(_LOG2Password[0].InnerText.ToString(), genpass2);
                    }
                }
                catch { _LOG2Password[0].InnerText = ""; }




                //!!! Diger Ayarlar !!!//
                _DoldurChecked = xmldoc.GetElementsByTagName("DoldurChecked");
                cb_Doldur.Checked = Convert.ToBoolean(_DoldurChecked[0].InnerText);

                _DoldurmaYontemi = xmldoc.GetElementsByTagName("DoldurmaYontemi");
                // The stored value is an index into the combo's items; a non-number or an index
                // outside the item range throws and aborts the load.
                cb_DoldurmaYontemi.SelectedIndex = Convert.ToInt16(_DoldurmaYontemi[0].InnerText);

                _UYARIChecked = xmldoc.GetElementsByTagName("UYARIChecked");
                cb_UYARI.Checked = Convert.ToBoolean(_UYARIChecked[0].InnerText);



                try
                {
                    // The vendor is taken from this tag when present, lowercased before
                    // CHECKVENDOR gets it.
                    _VendorInfo = xmldoc.GetElementsByTagName("VendorInfo");  //!!!275_DalviVikVENDERINFO_ADDED !!!//                                                                       
                    VendorInfo = _VendorInfo[0].InnerText.ToString().ToLower();
                    CHECKVENDOR(VendorInfo);
                }
                catch
                {
                    // Without the tag, a vendor.info file in the current working directory
                    // supplies the vendor from its first line.
                    String ApplicationPath = Environment.CurrentDirectory.ToString();

                    if (File.Exists(ApplicationPath + @"\vendor.info")) //!!! önce dosya var mý dosyaya bak !!!//
                    {
                        StreamReader sr = new StreamReader(ApplicationPath + @"\vendor.info");
                        VendorInfo = sr.ReadLine();
                        sr.Close();
                        Thread.Sleep(500);
                        CHECKVENDOR(VendorInfo);
                    }
                    else
                    {
                        // With neither source the vendor is "default" and the vendor icon and web
                        // button are turned off.
                        VendorInfo = "default";
                        pb_VendorIcon.Visible = false;
                        tb_VendorEMAIL.Text = "destek@vendor.example";
                        bt_GotoHTTP.Enabled = false;
                    }
                }


                try
                {
                    // Optional folder paths fall back to fixed defaults when their tags are
                    // missing.
                    _HamVeri = xmldoc.GetElementsByTagName("HamVeri");
                    tb_HamVeri.Text = _HamVeri[0].InnerText;
                }
                catch
                {
                    tb_HamVeri.Text = @"C:\MAESTROdata";
                }


                try
                {
                    _KokDizini = xmldoc.GetElementsByTagName("KurulumKokDizini");
                    tb_KokDizini.Text = _KokDizini[0].InnerText;
                }
                catch
                {
                    tb_KokDizini.Text = @"C:\Program Files";
                }


                // "Default" is used both when the tag is missing and when its text is not one of
                // the known names.
                string kodlama = "Default";
                try
                {
                    _IOEncoding = xmldoc.GetElementsByTagName("IOEncoding");
                    kodlama = _IOEncoding[0].InnerText;
                    cb_IOEncoding.SelectedItem = kodlama;
                }
                catch
                {
                    kodlama = "Default";
                    cb_IOEncoding.SelectedItem = kodlama;
                }

                // Maps the stored name to an Encoding for the program's file I/O; for example
                // "UTF8" gives Encoding.UTF8 and "Latin1" gives Encoding.Default.
                if (kodlama == "ASCII") { IOEnc = Encoding.ASCII; }
                else if (kodlama == "BigEndianUnicode") { IOEnc = Encoding.BigEndianUnicode; }
                else if (kodlama == "Default") { IOEnc = Encoding.Default; }
                else if (kodlama == "Unicode") { IOEnc = Encoding.Unicode; }
                else if (kodlama == "UTF32") { IOEnc = Encoding.UTF32; }
                else if (kodlama == "UTF7") { IOEnc = Encoding.UTF7; }
                else if (kodlama == "UTF8") { IOEnc = Encoding.UTF8; }
                else { IOEnc = Encoding.Default; }

                try
                {
                    _ButunlestirmeAktif = xmldoc.GetElementsByTagName("ButunlestirmeAktif");
                    cb_ButunlestirmeAktif.Checked = Convert.ToBoolean(_ButunlestirmeAktif[0].InnerText);
                }
                catch
                {
                    cb_ButunlestirmeAktif.Checked = false;
                }

                try
                {
                    // Only the four known report formats are kept; anything else, or a missing
                    // tag, selects "PDF".
                    _RaporFormati = xmldoc.GetElementsByTagName("RaporFormati");
                    if (_RaporFormati[0].InnerText == "PDF") { cb_RaporFormati.SelectedItem = "PDF"; }
                    else if (_RaporFormati[0].InnerText == "Excel") { cb_RaporFormati.SelectedItem = "Excel"; }
                    else if (_RaporFormati[0].InnerText == "Word") { cb_RaporFormati.SelectedItem = "Word"; }
                    else if (_RaporFormati[0].InnerText == "Image") { cb_RaporFormati.SelectedItem = "Image"; }
                    else { cb_RaporFormati.SelectedItem = "PDF"; }
                }
                catch
                {
                    cb_RaporFormati.SelectedItem = "PDF";
                }


                // Running offset into the flat Veri lists: the entries of unit n start after the
                // entries of all earlier units.
                int tanim1 = 0;

                // Units are numbered from 1 here, so uc - 1 is the grid row and the first index
                // into GelenVeriSayisi and VeriDeposu.
                for (int uc = 1; uc < numberofthreads + 1; uc++)
                {
                    bool ISLENLENLER = false;

                    try
                    {
                        // The logger file's count and unique ID for this unit go into the unit
                        // grid; a missing element throws and leads to the fallback below.
                        dgv_Uc.Rows[uc - 1].Cells["VeriSayisi"].Value = logger_veri[uc - 1].InnerText;
                        dgv_Uc.Rows[uc - 1].Cells["UNIQUEID"].Value = logger_unique[uc - 1].InnerText;
                        GelenVeriSayisi[uc - 1] = Convert.ToInt32(logger_veri[uc - 1].InnerText);

                        // Example: with counts 3 and 2, unit 1 reads flat entries 0 to 2, tanim1
                        // becomes 3, and unit 2 reads entries 3 and 4.
                        for (int i = 1; i < GelenVeriSayisi[uc - 1] + 1; i++)
                        {

                            // Entries past MAXVERI are not stored; the flag records that this
                            // unit's count must be capped.
                            if (i - 1 > MAXVERI - 1)
                            {
                                ISLENLENLER = true;
                                break;
                            }

                            // Fields 1 to 16 of the logger entry fill slots 0 to 15; a missing
                            // field is stored as "-999".
                            string[] veriden = strisl1.SplitByString(logger_veri2[tanim1 + i - 1].InnerText, "|");
                            for (int i2 = 1; i2 < 17; i2++)
                            {
                               try { VeriDeposu[uc - 1, i - 1, i2 - 1] = veriden[i2 - 1]; }
                               catch { VeriDeposu[uc - 1, i - 1, i2 - 1] = "-999"; }
                            }

                            // Slots 16 to 22 come from the matching Veri entry in DalviVik.xml,
                            // each with its own default when the field is absent, e.g. slot 22
                            // becomes "0,3".
                            string[] veriden2 = strisl1.SplitByString(_Veri2[tanim1 + i - 1].InnerText, "|");
                            try { VeriDeposu[uc - 1, i - 1, 16] = veriden2[0]; }
                            catch { VeriDeposu[uc - 1, i - 1, 16] = "-999"; }
                            try { VeriDeposu[uc - 1, i - 1, 17] = veriden2[1]; }
                            catch { VeriDeposu[uc - 1, i - 1, 17] = "false"; }
                            try { VeriDeposu[uc - 1, i - 1, 18] = veriden2[2]; }
                            catch { VeriDeposu[uc - 1, i - 1, 18] = "false"; }
                            try { VeriDeposu[uc - 1, i - 1, 19] = veriden2[3]; }
                            catch { VeriDeposu[uc - 1, i - 1, 19] = "none"; }
                            try { VeriDeposu[uc - 1, i - 1, 20] = veriden2[4]; }
                            catch { VeriDeposu[uc - 1, i - 1, 20] = "4"; }
                            try { VeriDeposu[uc - 1, i - 1, 21] = veriden2[5]; }
                            catch { VeriDeposu[uc - 1, i - 1, 21] = "true"; }
                            try { VeriDeposu[uc - 1, i - 1, 22] = veriden2[6]; }
                            catch { VeriDeposu[uc - 1, i - 1, 22] = "0,3"; }


                        }

                        
                        // The offset grows by the full uncapped count before any capping, so the
                        // next unit still starts at its own entries in the flat list. Example:
                        // with MAXVERI 50 and a count of 60, tanim1 still grows by 60.
                        tanim1 = tanim1 + GelenVeriSayisi[uc - 1]; //!!! sonrakinin çekileceði tanim en basa alýnýyor !!!//


                        if (ISLENLENLER)
                        {
                            // The cap is written to both the in-memory count and the logger node,
                            // so later users of either see at most MAXVERI entries.
                            GelenVeriSayisi[uc - 1] = MAXVERI;
                            logger_veri[uc - 1].InnerText = MAXVERI.ToString();
                        }






                    }
                    catch //!!! OnceKine Geri Don !!!//
                    {
                        // On any failure this unit takes the previous unit's count and copies its
                        // 23 stored slots per entry.
                        GelenVeriSayisi[uc - 1] = GelenVeriSayisi[uc - 2];
                        for (int i = 1; i < GelenVeriSayisi[uc - 1] + 1; i++)
                        {

                            if (i - 1 > MAXVERI - 1)
                            {
                                ISLENLENLER = true;
                                break;
                            }

                            for (int i2 = 1; i2 < 24; i2++)
                            {
                                VeriDeposu[uc - 1, i - 1, i2 - 1] = VeriDeposu[uc - 2, i - 1, i2 - 1];
                            }

                        }


                        // The offset grows by the copied count, so later units read from a
                        // position shifted by that amount.
                        tanim1 = tanim1 + GelenVeriSayisi[uc - 1];


                        if (ISLENLENLER)
                        {
                            GelenVeriSayisi[uc - 1] = MAXVERI;
                            logger_veri[uc - 1].InnerText = MAXVERI.ToString();
                        }


                    }




                }


                // Fills the data source list with one name per unit; an unreadable name repeats
                // the last good one.
                for (int i = 0; i < numberofthreads; i++) //!!! veri kaynakları listesi !!!//
                {
                    try
                    {
                        lb_Veri.Items.Add(_UcAdi[i].InnerText);
                        temp = _UcAdi[i].InnerText.ToString(); //!!! ilerdeki hata için !!!//
                    }
                    catch
                    {
                        lb_Veri.Items.Add(temp); //!!! ilerde hata olunca arayla listeyi doldur !!!//
                    }
                }


                //!!! E-POSTA Ayarlari !!!//

                dgv_EPosta.Rows.Clear();
                // Both grids are cleared so a second call does not append duplicates.
                dgv_FK.Rows.Clear();



                // These two helpers run before the e-mail and FK rows are added.
                UpdatePKColumn();
                UpdateEPostaColumn();





                // TATILGUNLERIOKU runs between the column updates and the filling of the e-mail
                // rows.
                TATILGUNLERIOKU();


                // E-mail rows are loaded only for a non-demo user; in demo mode the grid stays
                // empty.
                if (NOTDEMOUSER) //!!!!! DEMO KULLANICI DEGILSE !!!!//
                {

                    for (int i = 0; i < _EPosta.Count; i++)
                    {

                        // An empty entry becomes "-|-" in the node, so the split below always
                        // yields at least two fields.
                        if (_EPosta[i].InnerText == null || _EPosta[i].InnerText == "") { _EPosta[i].InnerText = "-|-"; }

                        strisl1 = new StrIsl();
                        string[] esplit = strisl1.SplitByString(_EPosta[i].InnerText, "|");

                        // The second field is kept only when CheckEPostaColumn accepts it,
                        // otherwise it is cleared.
                        if (!CheckEPostaColumn(esplit[1])) { esplit[1] = ""; }

                        try
                        {
                            string[] buff2 = new string[] { esplit[0], esplit[1] };
                            dgv_EPosta.Rows.Add(buff2);
                        }
                        catch
                        {
                            string[] buff2 = new string[] { esplit[0], "" };
                            dgv_EPosta.Rows.Add(buff2);
                        }
                    }


                    // Each address cell is colored white when valid and red when not, checked
                    // after all rows exist.
                    for (int i = 0; i < dgv_EPosta.RowCount; i++)
                    {
                        if (IsValidEmail(dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Value.ToString())) { dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Style.BackColor = Color.White; }
                        else { dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Style.BackColor = Color.Red; }
                    }

                }

                for (int i = 0; i < _FK.Count; i++)
                {
                    // An empty entry becomes "-|", giving at least two fields for the row below.
                    if (_FK[i].InnerText == null || _FK[i].InnerText == "") { _FK[i].InnerText = "-|"; }
                    string[] fksplit = strisl1.SplitByString(_FK[i].InnerText, "|");
                    string vTuru = "";
                    if (fksplit.Length >= 3) { vTuru = fksplit[2]; }
                    // Row layout: first field, 1-based position, "false", second field, and the
                    // optional third field or "" when absent.
                    string[] fkRow = new string[] { fksplit[0], (i + 1).ToString(), "false", fksplit[1], vTuru };
                    dgv_FK.Rows.Add(fkRow);
                }




                // Runs after dgv_FK and dgv_EPosta have been filled from the file.
                DOBAGCHECK();



                //!!! Butunlestirmeler !!!//
                ButunlestirmeDoldur();


                //!!! Dosya Listesi !!!//
                UPDATEBLOKNAMES();
                // Block names and the block column are refreshed before the file list rows that
                // use them are added.
                UpdateBlokColumn();

                dgv_DosyaListesi.Rows.Clear();
                string tmp = "";

                // The first unit's short name is the fallback value for the third column of the
                // file list rows below; it is "" when the unit grid is empty or the cell has no
                // value.
                try { tmp = dgv_Uc.Rows[0].Cells["UcKisaAdi"].Value.ToString(); }
                catch { tmp = ""; }
                if (tmp == null) { tmp = ""; }

                for (int i = 0; i < _Butunlestirme.Count; i++)
                {
                    strisl1 = new StrIsl();
                    string[] ssplit = strisl1.SplitByString(_Butunlestirme[i].InnerText, "|");


                    // Entries whose second field is empty are not shown.
                    if (ssplit[1] != null && ssplit[1] != "")
                    {

                        if (ssplit.Length == 6)
                        {
                            // For six fields the block type is passed through CHECKBLOKTURU and
                            // fields 3 and 4 are joined back with "|" into one column.
                            ssplit[2] = CHECKBLOKTURU(ssplit[2], tmp);
                            string[] buffer2 = new string[] { ssplit[0], ssplit[1], ssplit[2], ssplit[3] + "|" + ssplit[4], ssplit[5] };

                            dgv_DosyaListesi.Rows.Add(buffer2);
                        }
                        else if (ssplit.Length == 5)
                        {
                            ssplit[2] = CHECKBLOKTURU(ssplit[2], tmp);

                            // For five fields the fourth column is the field joined with the
                            // result of OndalikHaneDuzenle on the same field.
                            string[] buffer2 = new string[] { ssplit[0], ssplit[1], ssplit[2], ssplit[3] + "|" + OndalikHaneDuzenle(ssplit[3], ""), ssplit[4] };

                            dgv_DosyaListesi.Rows.Add(buffer2);
                        }

                        else if (ssplit.Length == 4)
                        {
                            // For four fields there is no block type field, so the first unit's
                            // short name is used and the last field shifts into the fifth column.
                            string[] buffer2 = new string[] { ssplit[0], ssplit[1], tmp, ssplit[2] + "|" + OndalikHaneDuzenle(ssplit[2], ""), ssplit[3] };

                            dgv_DosyaListesi.Rows.Add(buffer2);
                        }

                        else
                        {
                            // For any other field count the fifth column is "false".
                            string[] buffer2 = new string[] { ssplit[0], ssplit[1], tmp, ssplit[2] + "|" + OndalikHaneDuzenle(ssplit[2], ""), "false" };

                            dgv_DosyaListesi.Rows.Add(buffer2);
                        }

                    }
                }



                // Called last, once the unit grid and the other lists are filled.
                DOLDURCBBASLIKUC();


            }
            catch (Exception ecept)
            {

                // The branch is chosen by the exception's message text, so it depends on the
                // runtime's English message wording.
                if (ecept.Message.Contains("Could not find file") && ecept.Message.Contains("DalviVik.xml"))
                {
                    MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Bulunamadı. Sizin İçin Otomatikman Oluşturulacak!... HATA MESAJI: " + ecept.Message.ToString() + " Program Şimdi Kapatılacak...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    // For a missing input file MakeAutoInput runs, and the user is told to restart
                    // the program.
                    MakeAutoInput();
                    MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Sizin İçin Otomatikman Yeniden Oluşturuldu... Lütfen Programı Yeniden Başlatıp Otomatik Oluşturulan Program Ayarlarını Düzeltiniz...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                else if (ecept.Message.Contains("Invalid character"))
                {
                    MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Doğru Düzenlenmemiş. Sizin İçin Otomatikman Düzeltilmeye Çalışılacak!... HATA MESAJI: " + ecept.Message.ToString() + " Program Şimdi Kapatılacak...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // A message containing "Invalid character" leads to RepairInput before the
                    // process exits.
                    RepairInput();

                    MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Sizin İçin Otomatikman Düzeltildi... Lütfen Programı Yeniden Başlatıp Ayarlarını Kontrol Ediniz...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


                }

                else
                {
                    MessageBox.Show("Progam Girdi Dosyası DalviVik.xml Doğru Düzenlenmemiş... HATA MESAJI: " + ecept.Message.ToString() + " Program Şimdi Kapatılacak...", "MAESTRO fcmaster", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }
                // Every failure path ends the process here, whatever branch handled the message.
                Environment.Exit(0);
            }



        }
        //=============================================================================//



    }
}
