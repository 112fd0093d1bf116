/*
 * Saves the form's whole configuration as hand-built XML, one WriteLine per element, reading grids
 * and controls and encrypting user names and passwords with encdec1 and genpass2. CheckAndCreate
 * builds the dated folder tree under tb_HamVeri for each dgv_Uc row, and GoLockCheck runs on its
 * own thread and calls RestartApp if LOCKCHECKSTART stays set for more than 90 seconds.
 * AllSuccessCheck tells whether every active row reached the needed STATUSINFO code.
 * GelenVeriSayisi, VeriDeposu, STATUSINFO and _UcKisaAdi are all indexed by dgv_Uc row position,
 * so they must stay in step with that grid. The remaining helpers turn rounded numbers into text
 * and create empty DataTable schemas.
 */
using System;
using System.Data;
using System.IO;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace DalviVik
{
    public partial class MainForm : Form
    {
        #region FULL XML

        /// <summary>
        /// Writes every setting to DalviVik.xml in the working directory, overwriting it
        /// (append is false), in the IOEnc encoding. Sections are written in a fixed order: UcData,
        /// VeriTuruData, FKData, EPostaData, ButunlestirmeData, then General.
        /// </summary>
        public void SAVE_FULL_XML()
        {
            // strTemp is reused as the buffer for every output line; Pass holds the encrypted or
            // empty credential text for each user or password element in turn.
            string strTemp=null;
            string Pass = "";

            // The path is relative, so the file lands in the process's current working directory.
            // Each line is written as soon as it is built, so the file content is only complete
            // once the closing root tag is written below.
            StreamWriter stringWriter = new StreamWriter("DalviVik.xml", false, IOEnc);

            strTemp = "<?xml version=\"1.0\"?>";
            stringWriter.WriteLine(strTemp);
            strTemp = "<DalviVik>";
            stringWriter.WriteLine(strTemp);

            strTemp = "  <UcData>";
            stringWriter.WriteLine(strTemp);

            // Write Unit Data Here ...

            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                // The ID attribute is the 1-based row position at save time, not a stored key: the
                // third grid row is written as ID="3". After a row is deleted, the rows below it
                // get new IDs on the next save.
                strTemp = "    <Uc ID=\"" + (i + 1).ToString() + "\">";
                stringWriter.WriteLine(strTemp);
                // Free-text cells pass through SecurityElement.Escape, which turns <, >, &, quotes
                // and apostrophes into entities. Flag and number cells are written raw. Every
                // cell's Value is dereferenced, so a null cell throws NullReferenceException and
                // stops the save partway through.
                strTemp = "      <UcAdi>" + SecurityElement.Escape(dgv_Uc.Rows[i].Cells["UcAdi"].Value.ToString()) + "</UcAdi>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <UcAktif>" + dgv_Uc.Rows[i].Cells["UcAktif"].Value.ToString() + "</UcAktif>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <UcKisaAdi>" + SecurityElement.Escape(dgv_Uc.Rows[i].Cells["UcKisaAdi"].Value.ToString()) + "</UcKisaAdi>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <VeriSayisi>" + dgv_Uc.Rows[i].Cells["VeriSayisi"].Value.ToString() + "</VeriSayisi>";
                stringWriter.WriteLine(strTemp);
                // The element name and the grid column differ: Uc1Label takes its value from the
                // DownloadStatus1 column, so any reader must map it back to that column.
                strTemp = "      <Uc1Label>" + SecurityElement.Escape(dgv_Uc.Rows[i].Cells["DownloadStatus1"].Value.ToString()) + "</Uc1Label>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <IPAdresi1>" + SecurityElement.Escape(dgv_Uc.Rows[i].Cells["IPAdresi1"].Value.ToString()) + "</IPAdresi1>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <DataMode>" + dgv_Uc.Rows[i].Cells["DataMode"].Value.ToString() + "</DataMode>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <Rapor24Ekle>" + dgv_Uc.Rows[i].Cells["Rapor24Ekle"].Value.ToString() + "</Rapor24Ekle>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <DataDilute>" + dgv_Uc.Rows[i].Cells["DataDilute"].Value.ToString() + "</DataDilute>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <DetayliAnaliz>" + dgv_Uc.Rows[i].Cells["DetayliAnaliz"].Value.ToString() + "</DetayliAnaliz>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <SDEmul>" + dgv_Uc.Rows[i].Cells["SDEmul"].Value.ToString() + "</SDEmul>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <SDEmulValue>" + dgv_Uc.Rows[i].Cells["SDEmulValue"].Value.ToString() + "</SDEmulValue>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <RMEmul>" + dgv_Uc.Rows[i].Cells["RMEmul"].Value.ToString() + "</RMEmul>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <RMEmulValue>" + dgv_Uc.Rows[i].Cells["RMEmulValue"].Value.ToString() + "</RMEmulValue>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <CorrAktif>" + dgv_Uc.Rows[i].Cells["CorrAktif"].Value.ToString() + "</CorrAktif>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <CorrAuto>" + dgv_Uc.Rows[i].Cells["CorrAuto"].Value.ToString() + "</CorrAuto>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <CorrValue>" + dgv_Uc.Rows[i].Cells["CorrValue"].Value.ToString() + "</CorrValue>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <DataNormalization>" + dgv_Uc.Rows[i].Cells["DataNormalization"].Value.ToString() + "</DataNormalization>";
                stringWriter.WriteLine(strTemp);

                Pass = "";
                // An empty or never filled user name or "-" is stored as an empty element; anything
                // else is stored encrypted with genpass2. The same rule applies to every user and
                // password field below.
                if (dgv_Uc.Rows[i].Cells["FtpUser"].Value == null || dgv_Uc.Rows[i].Cells["FtpUser"].Value.ToString() == "" || dgv_Uc.Rows[i].Cells["FtpUser"].Value.ToString() == "-") Pass = ""; else Pass = encdec1.Encrypt(dgv_Uc.Rows[i].Cells["FtpUser"].Value.ToString(), genpass2);
                strTemp = "      <FTPUser>" + Pass + "</FTPUser>";
                stringWriter.WriteLine(strTemp);

                Pass = "";
                if (dgv_Uc.Rows[i].Cells["FTPPass"].Value == null || dgv_Uc.Rows[i].Cells["FTPPass"].Value.ToString() == "" || dgv_Uc.Rows[i].Cells["FTPPass"].Value.ToString() == "-") Pass = ""; else Pass = encdec1.Encrypt(dgv_Uc.Rows[i].Cells["FTPPass"].Value.ToString(), genpass2);
                strTemp = "      <FTPPass>" + Pass + "</FTPPass>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <FTPPort1>" + dgv_Uc.Rows[i].Cells["FTPPort1"].Value.ToString() + "</FTPPort1>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <InitPack>" + dgv_Uc.Rows[i].Cells["InitPack"].Value.ToString() + "</InitPack>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <EMailActive>" + dgv_Uc.Rows[i].Cells["EMailActive"].Value.ToString() + "</EMailActive>";
                stringWriter.WriteLine(strTemp);
                strTemp = "      <KG1>" + dgv_Uc.Rows[i].Cells["KG1"].Value.ToString() + "</KG1>";
                stringWriter.WriteLine(strTemp);
                // GelenVeriSayisi[i] gives the number of stored entries for row i. It and
                // VeriDeposu must have at least RowCount entries in their first dimension, or this
                // throws IndexOutOfRangeException.
                for (int j = 0; j < GelenVeriSayisi[i]; j++)
                {
                    // Each entry packs slots 16 to 22 of VeriDeposu[i, j] into one pipe-joined
                    // element, with a V-prefixed 1-based ID: entry 0 with slots "A","1",…,"6"
                    // becomes <Veri ID="V1">A|1|…|6</Veri>. Only slot 16 is escaped, and a reader
                    // has to split on '|', so field order matters.
                    strTemp = "      <Veri ID=\"V" + (j + 1).ToString() + "\">" + SecurityElement.Escape(VeriDeposu[i, j, 16]) + "|" + VeriDeposu[i, j, 17] + "|" + VeriDeposu[i, j, 18] + "|" + VeriDeposu[i, j, 19] + "|" + VeriDeposu[i, j, 20] + "|" + VeriDeposu[i, j, 21] + "|" + VeriDeposu[i, j, 22] + "</Veri>";
                    stringWriter.WriteLine(strTemp);
                }

                strTemp = "    </Uc>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "  </UcData>";
            stringWriter.WriteLine(strTemp);

            strTemp = "  <VeriTuruData>";
            stringWriter.WriteLine(strTemp);
            // Write VeriTuru Data Here ...

            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
            {
                // A null TEIASTuru cell is set to "" in the grid itself, so saving also changes
                // the grid. Only this column is guarded against null.
                if (dgv_VeriTuru.Rows[i].Cells["TEIASTuru"].Value == null) dgv_VeriTuru.Rows[i].Cells["TEIASTuru"].Value = "";
                // The field order is Ad|Kis|Period|Aktif|TEIASTuru. The Aktif flag is written
                // without escaping.
                strTemp = "      <VeriTuru>" + SecurityElement.Escape(dgv_VeriTuru.Rows[i].Cells["Ad"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString()) + "|" + dgv_VeriTuru.Rows[i].Cells["Aktif"].Value.ToString() + "|" + SecurityElement.Escape(dgv_VeriTuru.Rows[i].Cells["TEIASTuru"].Value.ToString()) + "</VeriTuru>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "  </VeriTuruData>";
            stringWriter.WriteLine(strTemp);

            strTemp = "  <FKData>";
            stringWriter.WriteLine(strTemp);
            // Write FK Data Here ...

            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                // As above, null Tur and VTuru cells are replaced by "" in the grid before the row
                // is written.
                if (dgv_FK.Rows[i].Cells["Tur"].Value == null) dgv_FK.Rows[i].Cells["Tur"].Value = "";
                if (dgv_FK.Rows[i].Cells["VTuru"].Value == null) dgv_FK.Rows[i].Cells["VTuru"].Value = "";
                // The field order is FKVeri|Tur|VTuru, each escaped.
                strTemp = "      <FK>" + SecurityElement.Escape(dgv_FK.Rows[i].Cells["FKVeri"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_FK.Rows[i].Cells["Tur"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_FK.Rows[i].Cells["VTuru"].Value.ToString()) +"</FK>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "  </FKData>";
            stringWriter.WriteLine(strTemp);


            strTemp = "  <EPostaData>";
            stringWriter.WriteLine(strTemp);
            // Write Data Here ...

            for (int i = 0; i < dgv_EPosta.RowCount; i++)
            {
                // Columns are addressed by position, not by name. A null second column becomes ""
                // and is written raw, while the first column is escaped.
                if (dgv_EPosta.Rows[i].Cells[1].Value == null) dgv_EPosta.Rows[i].Cells[1].Value = "";
                strTemp = "      <EPosta>" + SecurityElement.Escape(dgv_EPosta.Rows[i].Cells[0].Value.ToString()) + "|" + dgv_EPosta.Rows[i].Cells[1].Value.ToString() + "</EPosta>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "  </EPostaData>";
            stringWriter.WriteLine(strTemp);

            strTemp = "  <ButunlestirmeData>";
            stringWriter.WriteLine(strTemp);

            for (int i = 0; i < dgv_DosyaListesi.RowCount; i++)
            {
                // The field order is DosyaAdi|DLVeriTuru|DLBlokTuru|VeriListesi|DAktif. The final
                // flag is not escaped.
                strTemp = "      <Butunlestirme>" + SecurityElement.Escape(dgv_DosyaListesi.Rows[i].Cells["DosyaAdi"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_DosyaListesi.Rows[i].Cells["DLVeriTuru"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_DosyaListesi.Rows[i].Cells["DLBlokTuru"].Value.ToString()) + "|" + SecurityElement.Escape(dgv_DosyaListesi.Rows[i].Cells["VeriListesi"].Value.ToString()) + "|" + dgv_DosyaListesi.Rows[i].Cells["DAktif"].Value.ToString() + "</Butunlestirme>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "  </ButunlestirmeData>";
            stringWriter.WriteLine(strTemp);


            strTemp = "  <General>";
            stringWriter.WriteLine(strTemp);
            // Convert.ToString on a bool yields "True" or "False", which is the form every
            // check-box element below is stored in.
            strTemp = "    <AutoStart>" + Convert.ToString(cb_AutoStart.Checked) + "</AutoStart>";
            stringWriter.WriteLine(strTemp);
            strTemp = "   <DogrudanIslem>" + Convert.ToString(cb_DogrudanIslem.Checked) + "</DogrudanIslem>";
            stringWriter.WriteLine(strTemp);
            strTemp = "   <KurtarmaAktif>" + Convert.ToString(cb_KurtarmaAktif.Checked) + "</KurtarmaAktif>";
            stringWriter.WriteLine(strTemp);
            strTemp = "   <MinAktif>" + Convert.ToString(cb_MinAktif.Checked) + "</MinAktif>";
            stringWriter.WriteLine(strTemp);
            // Numeric text boxes are written exactly as typed, without escaping or validation.
            strTemp = "    <SunucuDelayTime>" + tb_SunucuDelayTime.Text + "</SunucuDelayTime>";
            stringWriter.WriteLine(strTemp);

            strTemp = "    <NTPChecked>" + Convert.ToString(cb_AtomSaati.Checked) + "</NTPChecked>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <NTPSureklilikModu>" + Convert.ToString(cb_NTPSureklilikModu.Checked) + "</NTPSureklilikModu>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <NTPYenilemeZamani>" + tb_NTPYenilemeZamani.Text + "</NTPYenilemeZamani>";
            stringWriter.WriteLine(strTemp);
            // Convert.ToString of a null SelectedItem returns an empty string, so an unselected
            // combo box gives an empty element, not an exception.
            strTemp = "    <NTPAddress>" + Convert.ToString(cb_NPTServer.SelectedItem) + "</NTPAddress>";
            stringWriter.WriteLine(strTemp);

            strTemp = "    <ProxyChecked>" + Convert.ToString(cb_Proxy.Checked) + "</ProxyChecked>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <ProxyAddress>" + SecurityElement.Escape(tb_proxy.Text) + "</ProxyAddress>";
            stringWriter.WriteLine(strTemp);


            // The single | evaluates both comparisons, which gives the same result as || here. An
            // empty box or "-" is stored as an empty element; anything else is encrypted.
            if (tb_uname.Text == "" | tb_uname.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_uname.Text, genpass2);
            strTemp = "    <ProxyUName>" + Pass + "</ProxyUName>";
            stringWriter.WriteLine(strTemp);

            if (tb_sifre.Text == "" | tb_sifre.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_sifre.Text, genpass2);
            strTemp = "    <ProxyPassword>" + Pass + "</ProxyPassword>";
            stringWriter.WriteLine(strTemp);

            // An empty FrekansAdresi box is set to "-" in the control itself, so "-" is what gets
            // stored for no address.
            if (tb_FrekansAdresi.Text == "") tb_FrekansAdresi.Text = "-";
            strTemp = "    <FrekansEntegrasyon>" + Convert.ToString(cb_FrekansEntegrasyon.Checked) + "</FrekansEntegrasyon>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <FrekansAdresi>" + SecurityElement.Escape(tb_FrekansAdresi.Text) + "</FrekansAdresi>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <FrekansOkumaZamanAsimi>" + tb_FrekansOkumaZamanAsimi.Text + "</FrekansOkumaZamanAsimi>";
            stringWriter.WriteLine(strTemp);

            strTemp = "    <SMTPChecked>" + Convert.ToString(cb_EMail.Checked) + "</SMTPChecked>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPDefaultCredentials>" + Convert.ToString(cb_SMTPDefaultCredentials.Checked) + "</SMTPDefaultCredentials>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPServer>" + SecurityElement.Escape(tb_SMTPSunucu.Text) + "</SMTPServer>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPAddress>" + SecurityElement.Escape(tb_SMTPEPostaAdresi.Text) + "</SMTPAddress>";
            stringWriter.WriteLine(strTemp);
            if (tb_SMTPKullanici.Text == "" | tb_SMTPKullanici.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_SMTPKullanici.Text, genpass2);
            strTemp = "    <SMTPUName>" + Pass + "</SMTPUName>";
            stringWriter.WriteLine(strTemp);

            if (tb_SMTPSifre.Text == "" | tb_SMTPSifre.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_SMTPSifre.Text, genpass2);
            strTemp = "    <SMTPPassword>" + Pass + "</SMTPPassword>";
            stringWriter.WriteLine(strTemp);

            strTemp = "    <SMTPTimeOut>" + tb_SMTPTimeOut.Text + "</SMTPTimeOut>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPYontem>" + Convert.ToString(cb_SMTPYontem.SelectedItem) + "</SMTPYontem>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPPort>" + tb_SMTPPort.Text + "</SMTPPort>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <SMTPSSLKullan>" + Convert.ToString(cb_SMTPSSLKullan.Checked) + "</SMTPSSLKullan>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <EksikVeri>" + Convert.ToString(cb_EksikVeri.Checked) + "</EksikVeri>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <RaporsuzGonder>" + Convert.ToString(cb_RaporsuzGonder.Checked) + "</RaporsuzGonder>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <MWsetAyari>" + Convert.ToString(cb_MWsetAyari.Checked) + "</MWsetAyari>";
            stringWriter.WriteLine(strTemp);
            // With nothing selected, a fixed lower-case default is written. Otherwise the selected
            // item's text is lower-cased, so stored values are always lower case.
            if (cb_TekZip.SelectedItem == null)
            {
                strTemp = "    <TekZip>tek bir zip</TekZip>";
                stringWriter.WriteLine(strTemp);
            }
            else
            {
                strTemp = "    <TekZip>" + cb_TekZip.SelectedItem.ToString().ToLower() + "</TekZip>";
                stringWriter.WriteLine(strTemp);
            }

            strTemp = "    <IKTatilModu>" + Convert.ToString(cb_IKTatilModu.Checked) + "</IKTatilModu>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKUyariModu>" + Convert.ToString(cb_IKUyariModu.Checked) + "</IKUyariModu>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKGunlukStatuRaporu>" + Convert.ToString(cb_IKGunlukStatuRaporu.Checked) + "</IKGunlukStatuRaporu>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKYogunIslemModu>" + Convert.ToString(cb_IKYogunIslemModu.Checked) + "</IKYogunIslemModu>";
            stringWriter.WriteLine(strTemp);
            if (tb_IKYoneticiAdresi1.Text == null) tb_IKYoneticiAdresi1.Text = "";
            if (tb_IKYoneticiAdresi2.Text == null) tb_IKYoneticiAdresi2.Text = "";
            strTemp = "    <IKYoneticiAdresi1>" + SecurityElement.Escape(tb_IKYoneticiAdresi1.Text) + "</IKYoneticiAdresi1>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKYoneticiAdresi2>" + SecurityElement.Escape(tb_IKYoneticiAdresi2.Text) + "</IKYoneticiAdresi2>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKNormalIslemAraligi>" + tb_IKNormalIslemAraligi.Text + "</IKNormalIslemAraligi>";
            stringWriter.WriteLine(strTemp);
            // A masked box's Text is written as returned under its current TextMaskFormat,
            // unescaped.
            strTemp = "    <IKNormalIslemBaslangic>" + mtb_IKNormalIslemBaslangic.Text + "</IKNormalIslemBaslangic>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKNormalIslemBitis>" + mtb_IKNormalIslemBitis.Text + "</IKNormalIslemBitis>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKYogunIslemAraligi>" + tb_IKYogunIslemAraligi.Text + "</IKYogunIslemAraligi>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKYogunIslemBaslangic>" + mtb_IKYogunIslemBaslangic.Text + "</IKYogunIslemBaslangic>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <IKYogunIslemBitis>" + mtb_IKYogunIslemBitis.Text + "</IKYogunIslemBitis>";
            stringWriter.WriteLine(strTemp);

            //LOG2
            strTemp = "    <LOG2On>" + Convert.ToString(cb_Logger2.Checked) + "</LOG2On>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2Type>" + Convert.ToString(cb_db2.SelectedItem) + "</LOG2Type>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2Host>" + SecurityElement.Escape(tb_host2.Text) + "</LOG2Host>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2Port>" + tb_port2.Text + "</LOG2Port>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2DBName>" + SecurityElement.Escape(tb_dbName2.Text) + "</LOG2DBName>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2SID>" + SecurityElement.Escape(tb_sid2.Text) + "</LOG2SID>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <LOG2ServerTimeOut>" + tb_timeout2.Text + "</LOG2ServerTimeOut>";
            stringWriter.WriteLine(strTemp);

            if (tb_user2.Text == "" | tb_user2.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_user2.Text, genpass2);
            strTemp = "    <LOG2UName>" + Pass + "</LOG2UName>";
            stringWriter.WriteLine(strTemp);

            if (tb_password2.Text == "" | tb_password2.Text == "-") Pass = ""; else Pass = encdec1.Encrypt(tb_password2.Text, genpass2);
            strTemp = "    <LOG2Password>" + Pass + "</LOG2Password>";
            stringWriter.WriteLine(strTemp);

            strTemp = "    <DoldurChecked>" + Convert.ToString(cb_Doldur.Checked) + "</DoldurChecked>";
            stringWriter.WriteLine(strTemp);
            // This stores the selected position, not the item text, and -1 when nothing is
            // selected. Loading it back relies on the combo box keeping the same item order.
            strTemp = "    <DoldurmaYontemi>" + Convert.ToString(cb_DoldurmaYontemi.SelectedIndex) + "</DoldurmaYontemi>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <UYARIChecked>" + Convert.ToString(cb_UYARI.Checked) + "</UYARIChecked>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <TamZamanFormati>" + Convert.ToString(cb_TamZamanFormati.Checked) + "</TamZamanFormati>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <OndalikSifirlariDoldur>" + Convert.ToString(cb_OndalikSifirlariDoldur.Checked) + "</OndalikSifirlariDoldur>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <ButunlestirmeAktif>" + Convert.ToString(cb_ButunlestirmeAktif.Checked) + "</ButunlestirmeAktif>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <HamVeri>" + SecurityElement.Escape(tb_HamVeri.Text) + "</HamVeri>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <KurulumKokDizini>" + SecurityElement.Escape(tb_KokDizini.Text) + "</KurulumKokDizini>";
            stringWriter.WriteLine(strTemp);

            // Encoding does not overload ==, so these are reference comparisons against the static
            // Encoding instances, checked in this order. Any other instance, for example a
            // separately constructed UTF8Encoding, is stored as "Default".
            string genel = "Default";
            if (IOEnc == Encoding.ASCII) genel = "ASCII";
            else if (IOEnc == Encoding.BigEndianUnicode) genel = "BigEndianUnicode";
            else if (IOEnc == Encoding.Default) genel = "Default";
            else if (IOEnc == Encoding.Unicode) genel = "Unicode";
            else if (IOEnc == Encoding.UTF32) genel = "UTF32";
            else if (IOEnc == Encoding.UTF7) genel = "UTF7";
            else if (IOEnc == Encoding.UTF8) genel = "UTF8";
            else genel = "Default";

            strTemp = "    <IOEncoding>" + genel + "</IOEncoding>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <RaporFormati>" + Convert.ToString(cb_RaporFormati.SelectedItem) + "</RaporFormati>";
            stringWriter.WriteLine(strTemp);
            strTemp = "    <VendorInfo>" + SecurityElement.Escape(VendorInfo) + "</VendorInfo>";
            stringWriter.WriteLine(strTemp);
            strTemp = "  </General>";
            stringWriter.WriteLine(strTemp);


            strTemp = "</DalviVik>";
            stringWriter.WriteLine(strTemp);
            // Close flushes the buffered lines and releases the file; the Dispose after it has
            // nothing left to release.
            stringWriter.Close();
            stringWriter.Dispose();
        }

        #endregion

        /// <summary>
        /// Returns true only once the day folder and both folders for every dgv_Uc row exist. Any
        /// exception along the way returns false, and folders already created are left in place.
        /// </summary>
        public bool CheckAndCreate(string dtyear, string dtmonth, string dtday)
        {
            try
            {
                // Month and day are left-padded to two digits, so "3" and "7" become "03" and
                // "07". Longer or non-numeric input is used unchanged.
                if (dtmonth.Length == 1) dtmonth = "0" + dtmonth;
                if (dtday.Length == 1) dtday = "0" + dtday;

                #region Klasörlerin Oluşturulması

                // aylar is indexed by month number minus one. For month "03" the folder is
                // tb_HamVeri\year\03_ followed by aylar[2], then \07. A month outside 1 to 12
                // throws and ends in the false return.
                string _dirName = tb_HamVeri.Text + "\\" + dtyear + "\\" + dtmonth + "_" + aylar[Convert.ToInt16(dtmonth) - 1] +
                           "\\" + dtday;
                DirectoryInfo _tempDi = new DirectoryInfo(_dirName);
                MyExtensions.CreateDirectory(_tempDi);

                for (int i = 0; i < dgv_Uc.RowCount; i++)
                {
                    string labelPath = "";
                    // labelPath starts empty and is replaced by whatever FillLabels returns for
                    // row i. That result becomes the suffix of the uc_ folder below.
                    labelPath = FillLabels(labelPath, i);

                    // The first per-row folder is named after the row's UcKisaAdi grid cell.
                    _dirName = tb_HamVeri.Text + "\\" + dtyear + "\\" + dtmonth + "_" +
                               aylar[Convert.ToInt16(dtmonth) - 1] + "\\" + dtday + "\\" +
                               dgv_Uc.Rows[i].Cells["UcKisaAdi"].Value.ToString();
                    if (!Directory.Exists(_dirName))
                    {
                        _tempDi = new DirectoryInfo(_dirName);
                        MyExtensions.CreateDirectory(_tempDi);
                    }


                    // The second per-row folder takes its parent name from
                    // _UcKisaAdi[i].InnerText, not from the grid cell, so _UcKisaAdi needs an
                    // entry for every grid row.
                    _dirName = tb_HamVeri.Text + "\\" + dtyear + "\\" + dtmonth + "_" +
                               aylar[Convert.ToInt16(dtmonth) - 1] + "\\" + dtday + "\\" +
                               _UcKisaAdi[i].InnerText + "\\uc_" + labelPath;
                    if (!Directory.Exists(_dirName))
                    {
                        _tempDi = new DirectoryInfo(_dirName);
                        MyExtensions.CreateDirectory(_tempDi);
                    }
                }

                #endregion

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the selected dgv_Uc row only after two separate Yes answers. Answering No to
        /// either prompt leaves the grid unchanged.
        /// </summary>
        private void bt_sil_Click(object sender, EventArgs e)
        {
            DialogResult answer;
            answer = MessageBox.Show("Seçili Satırdaki Santral Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Bilgiler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...", "MAESTRO fcmaster", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            DialogResult confirmAnswer;
            if (answer == DialogResult.Yes)
            {
                confirmAnswer = MessageBox.Show("Lütfen Silme İşlemini Yeniden Onaylayınız...", "MAESTRO fcmaster", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (confirmAnswer == DialogResult.Yes)
                {
                    // With no selected row nothing is removed. With several selected, only
                    // SelectedRows[0] is removed.
                    if (dgv_Uc.SelectedRows.Count > 0)
                    {
                        // The grid's last row is never removed by this handler.
                        if (dgv_Uc.SelectedRows[0].Index != dgv_Uc.Rows.Count - 1)
                        {
                            dgv_Uc.Rows.RemoveAt(dgv_Uc.SelectedRows[0].Index);
                        }
                    }
                }
            }

            tb_Message.Text = "Aktif Satır Silindi...";
        }

        /// <summary>
        /// Thread body: the argument must be a MainForm, or the cast throws InvalidCastException.
        /// The loop ends only when LOCKCHECKSTART is cleared or the 90-second limit passes.
        /// </summary>
        public void GoLockCheck(object ReadString)
        {
            MainForm _MainForm = (MainForm) ReadString;

            // The start time is taken once, so the limit counts from thread start, not from the
            // latest change to the flag.
            DateTime lockStart = DateTime.Now;
            while (true)
            {
                try
                {
                    // Sleeping before each check means the flag is read about once a second, and a
                    // cleared flag can take up to a second to be seen.
                    Thread.Sleep(1000);

                    TimeSpan diffLock = DateTime.Now - lockStart;

                    if (_MainForm.LOCKCHECKSTART == false)
                    {
                        // Lock Check Ended ...
                        break;
                    }
                    else
                    {
                        // Elapsed seconds are rebuilt from the Minutes and Seconds parts: 1 minute
                        // 31 seconds gives 60 + 31 = 91, which is over 90, so RestartApp is called
                        // and the loop ends.
                        if ((diffLock.Minutes * 60 + diffLock.Seconds) > 90)
                            //Check Lock for maximum of 90 seconds
                        {
                            RestartApp();
                            break;
                        }
                    }

                }
                catch (ThreadAbortException)
                {
                    // ResetAbort cancels a pending Thread.Abort, so the loop keeps running.
                    // Aborting this thread does not stop it; only the flag or the limit does.
                    Thread.ResetAbort();
                }
            }
        }

        /// <summary>
        /// Returns false at the first active row whose STATUSINFO is short of the needed code, and
        /// true otherwise. Rows whose UcAktif is not "true" in any letter case are skipped, so an
        /// empty grid returns true.
        /// </summary>
        private bool AllSuccessCheck()
        {
            if (cb_EMail.Checked)
            {
                for (int i = 0; i < dgv_Uc.RowCount; i++)
                {
                // With e-mail enabled, an active row passes only with status "6".
                if (dgv_Uc.Rows[i].Cells["UcAktif"].Value.ToString().ToLower() == "true" && STATUSINFO[i] != "6")
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < dgv_Uc.RowCount; i++)
                {
                    // Without e-mail, an active row passes with either "5" or "6".
                    if (dgv_Uc.Rows[i].Cells["UcAktif"].Value.ToString().ToLower() == "true" && STATUSINFO[i] != "5" && STATUSINFO[i] != "6")
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void bt_Info_Click(object sender, EventArgs e)
        {
            // Only the message box text changes; no other state is touched.
            tb_Message.Text = "MAESTRO fcmaster  -  Geliştiren: Dr. Deniz YILMAZ  -  27 Şubat 2011 : Sürüm 6.1a";
        }

        /// <summary>
        /// Math.Round with the default midpoint rule rounds to the nearest value and sends ties to
        /// the even digit: (2.5, 0) gives 2 and (3.5, 0) gives 4. A digit count outside 0 to 15
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public double RoundDownDigits(double valueToRound, int tb_NumDigits)
        {
            double tempRound;

            tempRound = Math.Round(valueToRound, tb_NumDigits);

            return tempRound;
        }

        public string RoundDownDigitsSpecial(double valueToRound, int tb_NumDigits)
        {
            double tempRound;

            tempRound = Math.Round(valueToRound, tb_NumDigits);

            // When the check box is set, the "N" format pads to exactly tb_NumDigits decimals and
            // adds group separators for the current culture: 1234.5 with 2 gives "1,234.50" under
            // en-US. Otherwise the shortest text is used, here "1234.5".
            if (cb_OndalikSifirlariDoldur.Checked)
            {
                return tempRound.ToString("N" + tb_NumDigits);
            }
            else
            {
                return tempRound.ToString();
            }
        }

        public string RoundDownDigitsBottom(double valueToRound, int tb_NumDigits)
        {
            // tb_NumDigits is not used. Every "." is turned into ",", and element 0 of what
            // strisl1.SplitByString returns for "," is taken, so 12.78 is passed as "12,78" and
            // -3.9 as "-3,9".
            return strisl1.SplitByString(valueToRound.ToString().Replace(".", ","), ",")[0];
        }

        /// <summary>
        /// Builds an empty table with five typed columns: Time as DateTime, then four doubles. No
        /// column has AutoIncrement set, so every added row has to supply its own values, and rows
        /// must match these types.
        /// </summary>
        private DataTable MakeTableWithAutoIncrement1(string TableName)
        {
            // Create a DataTable.
            DataTable table = new DataTable(TableName);

            // Declare DataColumn variable.
            DataColumn column;

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("Time", Type.GetType("System.DateTime"));
            // Add the Column to the DataColumnCollection.
            table.Columns.Add(column);

            // Create second column.
            column = new DataColumn("Frequency", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create third column.
            column = new DataColumn("MWreal", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create fourth column.
            column = new DataColumn("MWset", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create fifth column.
            column = new DataColumn("FKon", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // The table is returned with columns only and no rows.
            return table;
        }
        /// <summary>
        /// Builds an empty table with five string columns followed by AnalizNo and SayfaNo as
        /// Int16. Those two only hold values from -32768 to 32767, and larger values fail when the
        /// row is set.
        /// </summary>
        private DataTable MakeTableWithAutoIncrement2(string TableName)
        {
            // Create a DataTable.
            DataTable table = new DataTable(TableName);

            // Declare DataColumn variable.
            DataColumn column;

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("UcAdi", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("UniteNo", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("KuruluGuc", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("Tarih", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("BantDisiAdeti", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("AnalizNo", Type.GetType("System.Int16"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("SayfaNo", Type.GetType("System.Int16"));
            table.Columns.Add(column);

            return table;
        }

        /// <summary>
        /// Builds an empty table whose first six columns, the start, end and duration fields, are
        /// strings and whose last four, YMin, YMax, YInterval and OluBant, are doubles. No keys or
        /// defaults are set.
        /// </summary>
        private DataTable MakeTableWithAutoIncrement3(string TableName)
        {
            // Create a DataTable.
            DataTable table = new DataTable(TableName);

            // Declare DataColumn variable.
            DataColumn column;

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("AnalizStart", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("AnalizEnd", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("AnalizDuration", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("TransientStart", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("TransientEnd", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("TransientDuration", Type.GetType("System.String"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("YMin", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("YMax", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("YInterval", Type.GetType("System.Double"));
            table.Columns.Add(column);

            // Create new DataColumn, set DataType, ColumnName and add to DataTable.
            column = new DataColumn("OluBant", Type.GetType("System.Double"));
            table.Columns.Add(column);

            return table;
        }
    }
}
