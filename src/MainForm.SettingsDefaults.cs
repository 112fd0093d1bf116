/*
 * Builds default settings and fills the main form's grids and lists. MakeAutoInput reads unit
 * names and data counts from the logger XML and writes a full default configuration file: one
 * block per unit, then fixed data types, tags, integration and general settings.
 * ButunlestirmeDoldur and DOLDURCBBASLIKUC rebuild the integration grid and title combo box from
 * the unit, FK and file-list grids, and convert2letters turns grid counters into letter codes.
 * FREKANSISLEMLERICHECK checks that frequency handling is configured before it is used. ar1Connect
 * lazily creates and opens one of five secondary database managers, keeps it in a form field for
 * later calls and CloseAR1, and shows its state in the colour of pn_ar1. Smaller helpers build
 * per-day archive paths, read network adapter settings through WMI and run the rich text box menu
 * actions.
 */
namespace DalviVik
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Description of MainForm.
    /// </summary>
    public partial class MainForm : Form
    {
        // Auto Input Generation - Begin
        /// <summary>
        /// Writes the default configuration file from the logger configuration.
        /// </summary>
        public void MakeAutoInput()
        {
            // .xml load
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The relative path resolves against the process's current working directory, and Load
            // throws if the file is missing or is not well-formed XML, before any output file is
            // opened.
            doc.Load(@"MAESTROlogger.xml");

            // Read from .xml "VeriSayisi" node
            System.Xml.XmlNodeList _VeriSayisi = doc.GetElementsByTagName("VeriSayisi");

            // Read from .xml "UcName" node
            System.Xml.XmlNodeList _UcName = doc.GetElementsByTagName("UcName");

            // Read from .xml "Veri" node
            System.Xml.XmlNodeList _Veri = doc.GetElementsByTagName("Veri");

            // GetElementsByTagName returns matches in document order across the whole tree, so the
            // i-th UcName is paired with the i-th VeriSayisi by position alone. With no UcName
            // elements the loop is skipped and UcData is written empty.
            int _UcNamecount = _UcName.Count;
            // _row is reused as a scratch buffer for every line written below.
            string _row = null;

            // Passing false overwrites any existing DalviVik.xml. Every line after this is
            // written as raw text (names and address XML-escaped), so the element names and
            // nesting below are the file format itself.
            System.IO.StreamWriter file = new System.IO.StreamWriter("DalviVik.xml", false, IOEnc);
            // The encoding named by IOEnc controls the bytes on disk. The declaration written here
            // carries no encoding attribute.
            _row = "<?xml version=\"1.0\"?>";
            file.WriteLine(_row);
            _row = "<DalviVik>";
            file.WriteLine(_row);
            _row = "  <UcData>";
            file.WriteLine(_row);

            // Running total of data slots over all units, increased once per unit after its Veri
            // lines are written.
            int toplamVeriSayisi = 0;
            for (int i = 0; i < _UcNamecount; i++)
            {
                // Unit IDs are 1-based, so the first unit from the logger file becomes Uc ID="1".
                _row = "    <Uc ID=\"" + (i + 1).ToString() + "\">";
                file.WriteLine(_row);

                // Turkish letters are folded to ASCII one by one before the name is used for both
                // the full and short names. For example "Göl Ünitesi" becomes "Gol Unitesi".
                string _name = _UcName[i].InnerText.ToString();
                _name = _name.Replace("ı", "i");
                _name = _name.Replace("ğ", "g");
                _name = _name.Replace("Ğ", "G");
                _name = _name.Replace("ç", "c");
                _name = _name.Replace("Ç", "C");
                _name = _name.Replace("ş", "s");
                _name = _name.Replace("Ş", "S");
                _name = _name.Replace("ü", "u");
                _name = _name.Replace("Ü", "U");
                _name = _name.Replace("ö", "o");
                _name = _name.Replace("Ö", "O");
                _name = _name.Replace("İ", "I");
                // The short-name source is the folded name with every space removed, so "Gol
                // Unitesi" becomes "GolUnitesi".
                string _ucshortname = _name;
                _ucshortname = _ucshortname.Replace(" ", ""); // Make UcAdi without blank

                // SecurityElement.Escape replaces &, <, >, quotes and apostrophes, so a unit name
                // holding these characters cannot break the hand-written markup.
                _row = "      <UcAdi>" + System.Security.SecurityElement.Escape(_name) + "</UcAdi>";
                file.WriteLine(_row);
                _row = "      <UcAktif>true</UcAktif>";
                file.WriteLine(_row);
                // The short name takes at most the first five characters and then lowercases them,
                // with Math.Min guarding names shorter than five. "GolUnitesi" gives "golun", and
                // "Ab" stays "ab".
                _row = "      <UcKisaAdi>" + System.Security.SecurityElement.Escape(_ucshortname.Substring(0, Math.Min(5, _ucshortname.Length)).ToLower()) + "</UcKisaAdi>";
                file.WriteLine(_row);
                // The count is copied as raw text without escaping. The same text is parsed as the
                // loop bound for this unit's Veri lines further down.
                _row = "      <VeriSayisi>" + _VeriSayisi[i].InnerText + "</VeriSayisi>";
                file.WriteLine(_row);
                // The label is the 1-based unit number padded to two digits: unit 3 gives "03",
                // and unit 100 gives "100".
                _row = "      <Uc1Label>" + String.Format("{0:00}", i + 1) + "</Uc1Label>";
                file.WriteLine(_row);
                // Every unit gets the same address, taken from tb_IP at the moment this method
                // runs.
                _row = "      <IPAdresi1>" + System.Security.SecurityElement.Escape(tb_IP.Text) + "</IPAdresi1>";
                file.WriteLine(_row);
                _row = "      <DataMode>db</DataMode>";
                file.WriteLine(_row);
                _row = "      <Rapor24Ekle>false</Rapor24Ekle>";
                file.WriteLine(_row);
                _row = "      <DataDilute>20</DataDilute>";
                file.WriteLine(_row);
                _row = "      <DetayliAnaliz>2gen</DetayliAnaliz>";
                file.WriteLine(_row);
                _row = "      <SDEmul>True</SDEmul>";
                file.WriteLine(_row);
                _row = "      <SDEmulValue>4</SDEmulValue>";
                file.WriteLine(_row);
                _row = "      <RMEmul>Regresyon</RMEmul>";
                file.WriteLine(_row);
                _row = "      <RMEmulValue>2</RMEmulValue>";
                file.WriteLine(_row);
                _row = "      <CorrAktif>True</CorrAktif>";
                file.WriteLine(_row);
                _row = "      <CorrAuto>True</CorrAuto>";
                file.WriteLine(_row);
                _row = "      <CorrValue>-18</CorrValue>";
                file.WriteLine(_row);
                _row = "      <DataNormalization>True</DataNormalization>";
                file.WriteLine(_row);
                _row = "      <FTPUser></FTPUser>";
                file.WriteLine(_row);
                _row = "      <FTPPass></FTPPass>";
                file.WriteLine(_row);
                _row = "      <FTPPort1>21</FTPPort1>";
                // All unit elements above are fixed defaults and do not depend on the logger file.
                file.WriteLine(_row);

                // InitPack only for the first unit
                if (i == 0)
                {
                    // With only one unit, that unit is both first and last, so it gets InitPack
                    // True and EMailActive True.
                    _row = "      <InitPack>True</InitPack>";
                    file.WriteLine(_row);
                }
                else
                {
                    _row = "      <InitPack>false</InitPack>";
                    file.WriteLine(_row);
                }

                // EMailActive only for the last unit
                if (i == _UcNamecount - 1)
                {
                    _row = "      <EMailActive>True</EMailActive>";
                    file.WriteLine(_row);
                }
                else
                {
                    _row = "      <EMailActive>false</EMailActive>";
                    file.WriteLine(_row);
                }

                // Past this point each unit's block ends with its Veri slot lines.
                _row = "      <KG1>10</KG1>";
                file.WriteLine(_row);

                // The count is parsed again on every pass of the condition. Text that is not an
                // integer throws FormatException, which ends the method with the output file only
                // partly written.
                for (int t = 0; t < Convert.ToInt32(_VeriSayisi[i].InnerText); t++)
                {
                    // Slot IDs run V1..Vn and restart at V1 for each unit. Every slot gets the
                    // same pipe-separated default value.
                    _row = "      <Veri ID=\"V" + (t + 1).ToString() + "\">|false|false|none|4|true|0,3</Veri>";
                    file.WriteLine(_row);
                }
                // With counts 4 and 6 for two units, the total after the loop is 10.
                toplamVeriSayisi = toplamVeriSayisi + Convert.ToInt32(_VeriSayisi[i].InnerText);

                _row = "    </Uc>";
                file.WriteLine(_row);
            }

            _row = "  </UcData>";
            file.WriteLine(_row);

            // Each data type is a pipe-separated row. Its second field ("pri", "sek", "rea") is
            // the short code that the FK and integration rows below refer to in their second
            // field. Its third field ("saniye" or "dakika") is the kind of value
            // FREKANSISLEMLERICHECK compares against the Period column.
            _row = "  <VeriTuruData>";
            file.WriteLine(_row);
            _row = "      <VeriTuru>Primer|pri|saniye|false|primer</VeriTuru>";
            file.WriteLine(_row);
            _row = "      <VeriTuru>Sekonder|sek|saniye|false|</VeriTuru>";
            file.WriteLine(_row);
            _row = "      <VeriTuru>Reaktif|rea|dakika|false|</VeriTuru>";
            file.WriteLine(_row);
            _row = "  </VeriTuruData>";
            file.WriteLine(_row);

            // Each FK row is name|data-type code|tag, and the tag may be empty. FRE_HZ carries
            // FREKANS, the exact value FREKANSISLEMLERICHECK looks for in the VTuru column.
            _row = "  <FKData>";
            file.WriteLine(_row);
            _row = "      <FK>FRE_HZ|pri|FREKANS</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_GUC_REF_DEG_MW|pri|PSET_MW</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_AKT_CIK_GUCU_BRUTMW|pri|AKTIF_MW</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_AKT_CIK_GUCU_NETMW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_SEK_MAK_MW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_SEK_MIN_MW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_DONEN_MAK_ULAS_GUC_MW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_DONEN_MIN_ULAS_GUC_MW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_GNCL_MAK_YUK_ALMA_MW/DK|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_GNCL_MAK_YUK_ATMA_MW/DK|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_GNCL_KPR_MW/HZ|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_SFK_REZ_MIK_MW|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_PFK_REZ_MIK_MW|pri|PFK_RZRV</FK>";
            file.WriteLine(_row);
            _row = "      <FK>AGC_AKT|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>REF_GEC|pri|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>PFCO_DURUM|pri|PFCO_DURUM</FK>";
            file.WriteLine(_row);
            _row = "      <FK>KESICI_DURUM|pri|KESICI_DURUM</FK>";
            file.WriteLine(_row);
            _row = "      <FK>ISL_MOD|pri|ISL_MOD</FK>";
            file.WriteLine(_row);
            _row = "      <FK>HIZ_EGIMI|pri|HIZ_EGIMI</FK>";
            file.WriteLine(_row);
            _row = "      <FK>OLU_BANT|pri|OLU_BANT</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BARA_GER_KV|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BARA_GER_SET_DEG_KV|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_DONEN_ASIRIIKAZ_ZOR_MVAR|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_DONEN_DUSUKIKAZ_ZOR_MVAR|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>BRM_GEN_TER_TOPLAM_MVAR|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>GEN_TER_AKT_CIK_GUCU_MW|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>GEN_TER_REA_GUCU_MVAR|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>GEN_TER_GER_KV|rea|</FK>";
            file.WriteLine(_row);
            _row = "      <FK>GEN_MOD|rea|</FK>";
            file.WriteLine(_row);

            _row = "  </FKData>";
            file.WriteLine(_row);

            // A single recipient entry, ending in a pipe separator.
            _row = "  <EPostaData>";
            file.WriteLine(_row);
            _row = "      <EPosta>support@vendor.example|</EPosta>";
            file.WriteLine(_row);
            _row = "  </EPostaData>";
            file.WriteLine(_row);

            _row = "  <ButunlestirmeData>";
            file.WriteLine(_row);
            // The sample entry lists four-letter codes in the form convert2letters produces. AAAA
            // through AAAD are the codes for counters 0 to 3, joined here by ';' and '+'.
            _row = "      <Butunlestirme>ORNEK|rea|AAAA;AAAB;AAAC+AAAD|false</Butunlestirme>";
            file.WriteLine(_row);
            _row = "  </ButunlestirmeData>";
            file.WriteLine(_row);

            // Everything in General is a fixed default, written the same way whatever the logger
            // file contains.
            _row = "  <General>";
            file.WriteLine(_row);
            _row = "      <AutoStart>false</AutoStart>";
            file.WriteLine(_row);
            _row = "      <DogrudanIslem>false</DogrudanIslem>";
            file.WriteLine(_row);
            _row = "      <KurtarmaAktif>false</KurtarmaAktif>";
            file.WriteLine(_row);
            _row = "      <MinAktif>false</MinAktif>";
            file.WriteLine(_row);
            _row = "      <SunucuDelayTime>500</SunucuDelayTime>";
            file.WriteLine(_row);
            _row = "      <NTPChecked>false</NTPChecked>";
            file.WriteLine(_row);
            _row = "      <NTPSureklilikModu>true</NTPSureklilikModu>";
            file.WriteLine(_row);
            _row = "      <NTPYenilemeZamani>300</NTPYenilemeZamani>";
            file.WriteLine(_row);
            _row = "      <NTPAddress>tick.usno.navy.mil</NTPAddress>";
            file.WriteLine(_row);
            _row = "      <ProxyChecked>false</ProxyChecked>";
            file.WriteLine(_row);
            _row = "      <ProxyAddress>http://</ProxyAddress>";
            file.WriteLine(_row);
            _row = "      <ProxyUName></ProxyUName>";
            file.WriteLine(_row);
            _row = "      <ProxyPassword></ProxyPassword>";
            file.WriteLine(_row);
            _row = "      <FrekansAdresi>http://www.teias.gov.tr/GunlukFrekansBilgileri/</FrekansAdresi>";
            file.WriteLine(_row);
            _row = "      <FrekansOkumaZamanAsimi>120</FrekansOkumaZamanAsimi>";
            file.WriteLine(_row);
            _row = "      <SMTPChecked>false</SMTPChecked>";
            file.WriteLine(_row);
            _row = "      <SMTPDefaultCredentials>false</SMTPDefaultCredentials>";
            file.WriteLine(_row);
            _row = "      <SMTPServer>smtp.gmail.com</SMTPServer>";
            file.WriteLine(_row);
            _row = "      <SMTPAddress>alerts@mail.example</SMTPAddress>";
            file.WriteLine(_row);
            _row = "      <SMTPUName></SMTPUName>";
            file.WriteLine(_row);
            _row = "      <SMTPPassword></SMTPPassword>";
            file.WriteLine(_row);
            _row = "      <SMTPTimeOut>240</SMTPTimeOut>";
            file.WriteLine(_row);
            _row = "      <SMTPYontem>NETsmtp</SMTPYontem>";
            file.WriteLine(_row);
            _row = "      <SMTPPort>587</SMTPPort>";
            file.WriteLine(_row);
            _row = "      <SMTPSSLKullan>true</SMTPSSLKullan>";
            file.WriteLine(_row);
            _row = "      <EksikVeri>true</EksikVeri>";
            file.WriteLine(_row);
            _row = "      <RaporsuzGonder>true</RaporsuzGonder>";
            file.WriteLine(_row);
            _row = "      <MWsetAyari>true</MWsetAyari>";
            file.WriteLine(_row);
            _row = "      <IKTatilModu>false</IKTatilModu>";
            file.WriteLine(_row);
            _row = "      <IKUyariModu>true</IKUyariModu>";
            file.WriteLine(_row);
            _row = "      <IKGunlukStatuRaporu>false</IKGunlukStatuRaporu>";
            file.WriteLine(_row);
            _row = "      <IKYogunIslemModu>true</IKYogunIslemModu>";
            file.WriteLine(_row);
            _row = "      <IKYoneticiAdresi1>support@vendor.example</IKYoneticiAdresi1>";
            file.WriteLine(_row);
            _row = "      <IKYoneticiAdresi2>-</IKYoneticiAdresi2>";
            file.WriteLine(_row);
            _row = "      <IKNormalIslemAraligi>30</IKNormalIslemAraligi>";
            file.WriteLine(_row);
            _row = "      <IKNormalIslemBaslangic>01:00</IKNormalIslemBaslangic>";
            file.WriteLine(_row);
            _row = "      <IKNormalIslemBitis>22:00</IKNormalIslemBitis>";
            file.WriteLine(_row);
            _row = "      <IKYogunIslemAraligi>10</IKYogunIslemAraligi>";
            file.WriteLine(_row);
            _row = "      <IKYogunIslemBaslangic>08:30</IKYogunIslemBaslangic>";
            file.WriteLine(_row);
            _row = "      <IKYogunIslemBitis>09:30</IKYogunIslemBitis>";
            file.WriteLine(_row);
            _row = "      <LOG2On>true</LOG2On>";
            file.WriteLine(_row);
            // FIREBIRD is one of the database names that ar1Connect compares against the selection
            // in cb_db2.
            _row = "      <LOG2Type>FIREBIRD</LOG2Type>";
            file.WriteLine(_row);
            _row = "      <LOG2Host>localhost</LOG2Host>";
            file.WriteLine(_row);
            _row = "      <LOG2Port>3050</LOG2Port>";
            file.WriteLine(_row);
            _row = "      <LOG2DBName>logdb</LOG2DBName>";
            file.WriteLine(_row);
            _row = "      <LOG2SID>DataLogger</LOG2SID>";
            file.WriteLine(_row);
            _row = "      <LOG2ServerTimeOut>150</LOG2ServerTimeOut>";
            file.WriteLine(_row);
            _row = "      <LOG2UName>ENCRYPTED_USERNAME_PLACEHOLDER</LOG2UName>";
            file.WriteLine(_row);
            _row = "      <LOG2Password>ENCRYPTED_PASSWORD_PLACEHOLDER</LOG2Password>";
            file.WriteLine(_row);
            _row = "      <DoldurChecked>true</DoldurChecked>";
            file.WriteLine(_row);
            _row = "      <DoldurmaYontemi>3</DoldurmaYontemi>";
            file.WriteLine(_row);
            _row = "      <UYARIChecked>true</UYARIChecked>";
            file.WriteLine(_row);
            _row = "      <ButunlestirmeAktif>false</ButunlestirmeAktif>";
            file.WriteLine(_row);
            // The doubled backslashes are C# escapes, so the file gets single backslashes in these
            // paths.
            _row = "      <HamVeri>C:\\MAESTROdata</HamVeri>";
            file.WriteLine(_row);
            _row = "      <KurulumKokDizini>C:\\Program Files</KurulumKokDizini>";
            file.WriteLine(_row);
            _row = "      <IOEncoding>Default</IOEncoding>";
            file.WriteLine(_row);
            _row = "      <RaporFormati>Word</RaporFormati>";
            file.WriteLine(_row);
            _row = "  </General>";
            file.WriteLine(_row);

            _row = "</DalviVik>";
            file.WriteLine(_row);

            // Close flushes the StreamWriter's buffer and releases the file. Text still buffered
            // would otherwise not reach the disk.
            file.Close();
        }

        // Auto Input Generation - End

        // Butunlestirme Doldur - Begin
        /// <summary>
        /// Fills the integration grid with one row per unit and FK variable.
        /// </summary>
        public void ButunlestirmeDoldur()
        {
            // Counter shared across all units and FK rows, so every generated code is unique
            // within the grid.
            int virtualTBkodu = 0;
            // The column setup is refreshed before the old rows are cleared and rebuilt.
            UpdateButunlestirmeColumn();
            dgv_Butunlestirme.Rows.Clear();

            // The outer loop runs over units and the inner loop over FK rows. With 2 units and 3
            // FK rows the grid gets 6 rows, coded AAAA to AAAF in that order.
            for (int i = 0; i < dgv_Uc.RowCount; i++)                                       // For all facilities
            {
                for (int j = 0; j < dgv_FK.RowCount; j++)                                   // For all FK variables
                {
                    // The counter is padded to four digits, then each digit is mapped to a letter:
                    // counter 12 gives "0012", which becomes "AABC". From 10000 on the padding no
                    // longer limits the width, so the code grows to five letters.
                    string TBkodu = convert2letters(String.Format("{0:0000}", virtualTBkodu));
                    string bag = dgv_FK.Rows[j].Cells["Bag"].Value.ToString();
                    if (dgv_FK.Rows[j].Cells["Tur"].Value == null)
                    {
                        // The row name is the FK variable plus "_UC" and the 1-based unit number,
                        // such as FRE_HZ_UC2. A null Tur cell becomes an empty third column.
                        string[] InitialRow = { dgv_FK.Rows[j].Cells["FKVeri"].Value.ToString() + "_UC" + (i + 1).ToString(), TBkodu, "", bag };
                        dgv_Butunlestirme.Rows.Add(InitialRow);
                    }
                    else
                    {
                        string[] InitialRow = { dgv_FK.Rows[j].Cells["FKVeri"].Value.ToString() + "_UC" + (i + 1).ToString(), TBkodu, dgv_FK.Rows[j].Cells["Tur"].Value.ToString(), bag };
                        dgv_Butunlestirme.Rows.Add(InitialRow);
                    }
                    // The counter advances for every row added, including rows whose Tur cell is
                    // null.
                    virtualTBkodu++;
                }
            }
        }

        // Butunlestirme Doldur - End

        // Baslik Uc Doldur - Begin
        /// <summary>
        /// Fills the title combo box with the units and the file list entries.
        /// </summary>
        public void DOLDURCBBASLIKUC()
        {
            // The combo box is rebuilt from scratch on each call, so repeated calls do not
            // duplicate entries.
            cb_BaslikUc.Items.Clear();
            for (int i = 0; i < dgv_Uc.RowCount; i++)
            {
                // Unit names are added first, taken from the first cell of each unit row.
                cb_BaslikUc.Items.Add(dgv_Uc.Rows[i].Cells[0].Value.ToString());
            }

            // BaslikCount is the index of the last unit entry, so indices above it belong to
            // file-list entries. With no units it is -1.
            BaslikCount = cb_BaslikUc.Items.Count - 1;

            // File-list names are appended after the units and keep the grid's row order.
            for (int i = 0; i < dgv_DosyaListesi.RowCount; i++)
            {
                cb_BaslikUc.Items.Add(dgv_DosyaListesi.Rows[i].Cells[0].Value.ToString());
            }
        }

        // Generic Methods - Begin
        public string convert2letters(string veriid_in)
        {
            // Each decimal digit is replaced by the letter at the same position, so 0 becomes A
            // and 9 becomes J, and any other character is left as it is. "0925" becomes "AJCF".
            // Each replacement only puts letters in place of digits, so the order of the calls
            // does not change the result.
            string veriid_out = veriid_in;
            veriid_out = veriid_out.Replace("0", "A");
            veriid_out = veriid_out.Replace("1", "B");
            veriid_out = veriid_out.Replace("2", "C");
            veriid_out = veriid_out.Replace("3", "D");
            veriid_out = veriid_out.Replace("4", "E");
            veriid_out = veriid_out.Replace("5", "F");
            veriid_out = veriid_out.Replace("6", "G");
            veriid_out = veriid_out.Replace("7", "H");
            veriid_out = veriid_out.Replace("8", "I");
            veriid_out = veriid_out.Replace("9", "J");

            return veriid_out;
        }

        // Check if all configurations are OK for FREKANSISLEMLERI
        /// <summary>
        /// Returns true when frequency integration is enabled and fully configured.
        /// </summary>
        public bool FREKANSISLEMLERICHECK()
        {
            // The checkbox is tested first. When it is unchecked, no grid or text box is read.
            if (cb_FrekansEntegrasyon.Checked == false)
            {
                return false;
            }

            // check io factor
            bool IO_OK = false;
            // At least one data type must have a Period of "saniye". The check ignores case
            // because the cell text is lowercased first.
            for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
            {
                if (dgv_VeriTuru.Rows[i].Cells["Period"].Value.ToString().ToLower() == "saniye")
                {
                    IO_OK = true;
                    break;
                }
            }

            if (IO_OK == false)
            {
                return false;
            }

            // check output tags
            bool OT_OK = false;
            for (int i = 0; i < dgv_FK.RowCount; i++)
            {
                // This comparison is case-sensitive, so only the exact text FREKANS in the VTuru
                // column satisfies it.
                if (dgv_FK.Rows[i].Cells["VTuru"].Value.ToString() == "FREKANS")
                {
                    OT_OK = true;
                    break;
                }
            }

            if (OT_OK == false)
            {
                return false;
            }

            // check frequency address
            if (tb_FrekansAdresi.Text == "" || tb_FrekansAdresi.Text == "-" || tb_FrekansAdresi.Text == "http://")
            {
                return false;
            }

            // Reached only when all four checks pass, in the order switch, period, output tag,
            // address.
            return true;
        }

        // AR1 open close - Begin
        public void ar1Connect(DateTime dtcur)
        {
            // When cb_Logger2 is unchecked, no manager is touched and the panel only turns gray.
            if (cb_Logger2.Checked)
            {
                try
                {
                    // A null selection throws on ToString, and that exception ends in the catch
                    // below, turning the panel red.
                    if (cb_db2.SelectedItem.ToString() == "ORACLE")
                    {
                        // Each manager is created on first use and kept in a form field, so later
                        // calls and CloseAR1 work on the same instance.
                        if (ORACLEManagerARC == null)
                        {
                            ORACLEManagerARC = new ORACLEManager();
                        }

                        // The open call runs only when the state text is not "Open", so calling
                        // this method repeatedly on an open connection does not reopen it.
                        if (ORACLEManagerARC.DbManagarState() != "Open")
                        {
                            ORACLEManagerARC.OpenDatabase(tb_host2.Text, tb_port2.Text, tb_sid2.Text, tb_user2.Text, tb_password2.Text);
                        }

                        // Green is set only after the state is read back as open. If opening
                        // failed without throwing, the panel keeps its previous colour.
                        if (ORACLEManagerARC.DbManagarState() == "Open")
                        {
                            pn_ar1.BackColor = Color.LawnGreen;
                        }

                        // The date-time format is queried after every attempt, including one that
                        // did not open the database.
                        datetimeformatARC = ORACLEManagerARC.FindDateTimeFormat();
                    }
                    else if (cb_db2.SelectedItem.ToString() == "SQLSERVER")
                    {
                        if (SQLSERVERManagerARC == null)
                        {
                            SQLSERVERManagerARC = new SQLSERVERManager();
                        }

                        if (SQLSERVERManagerARC.DbManagarState() != "Open")
                        {
                            // SQL Server is addressed by host and database name. Unlike the other
                            // branches, no port is passed.
                            SQLSERVERManagerARC.OpenDatabase(tb_host2.Text, tb_dbName2.Text, tb_user2.Text, tb_password2.Text, tb_timeout2.Text);
                        }

                        if (SQLSERVERManagerARC.DbManagarState() == "Open")
                        {
                            pn_ar1.BackColor = Color.LawnGreen;
                        }

                        datetimeformatARC = SQLSERVERManagerARC.FindDateTimeFormat();
                    }
                    else if (cb_db2.SelectedItem.ToString() == "FIREBIRD")
                    {
                        if (FIREBIRDManagerARC == null)
                        {
                            FIREBIRDManagerARC = new FIREBIRDManager();
                        }

                        if (FIREBIRDManagerARC.DbManagarState() != "Open")
                        {
                            // The database file is chosen from dtcur. Because an already open
                            // manager is not reopened, a later call with a different date keeps
                            // using the file that is already open.
                            FIREBIRDManagerARC.OpenDatabase(tb_host2.Text, tb_port2.Text, ReturnFBFileName(dtcur), tb_user2.Text, tb_password2.Text, tb_timeout2.Text);
                        }

                        if (FIREBIRDManagerARC.DbManagarState() == "Open")
                        {
                            pn_ar1.BackColor = Color.LawnGreen;
                        }

                        datetimeformatARC = FIREBIRDManagerARC.FindDateTimeFormat();
                    }
                    else if (cb_db2.SelectedItem.ToString() == "MYSQL")
                    {
                        if (MYSQLManagerARC == null)
                        {
                            // The database name goes to the constructor only when the manager is
                            // first created. The open call itself does not receive it.
                            MYSQLManagerARC = new MYSQLManager(tb_dbName2.Text);
                        }

                        if (MYSQLManagerARC.DbManagarState() != "Open")
                        {
                            MYSQLManagerARC.OpenDatabase(tb_host2.Text, tb_port2.Text, tb_user2.Text, tb_password2.Text, tb_timeout2.Text);
                        }

                        if (MYSQLManagerARC.DbManagarState() == "Open")
                        {
                            pn_ar1.BackColor = Color.LawnGreen;
                        }

                        datetimeformatARC = MYSQLManagerARC.FindDateTimeFormat();
                    }

                    else if (cb_db2.SelectedItem.ToString() == "OLEDB CSV")
                    {
                        if (OLEDBManagerARC == null)
                        {
                            OLEDBManagerARC = new OLEDBManager();
                        }

                        if (OLEDBManagerARC.DbManagarState() != "Open")
                        {
                            OLEDBManagerARC.OpenDatabase(tb_host2.Text, tb_port2.Text, ReturnOLEFileName(dtcur), tb_user2.Text, tb_password2.Text, tb_timeout2.Text);
                        }

                        if (OLEDBManagerARC.DbManagarState() == "Open")
                        {
                            pn_ar1.BackColor = Color.LawnGreen;
                        }

                        // For CSV the format value is set to 1 directly instead of being queried
                        // from the manager.
                        datetimeformatARC = 1;
                    }
                }
                catch
                {
                    // Every exception from creating, opening or querying a manager is swallowed
                    // here, and the panel turning red is the only sign of it.
                    pn_ar1.BackColor = Color.Red;
                }
            }
            else
            {
                // Gray marks the secondary logger as disabled.
                pn_ar1.BackColor = Color.LightGray;
            }

            // Refresh repaints the panel at once instead of waiting for the message loop.
            pn_ar1.Refresh();
        }

        //AR1 Close
        private void CloseAR1()
        {
            // The else-if chain closes at most one manager, the first found open in the order
            // Oracle, SQL Server, Firebird, MySQL, OLE DB. The manager objects stay assigned, so
            // ar1Connect reuses them.
            if (ORACLEManagerARC != null && ORACLEManagerARC.DbManagarState() == "Open")
            {
                ORACLEManagerARC.DbManagarClose();
            }
            else if (SQLSERVERManagerARC != null && SQLSERVERManagerARC.DbManagarState() == "Open")
            {
                SQLSERVERManagerARC.DbManagarClose();
            }
            else if (FIREBIRDManagerARC != null && FIREBIRDManagerARC.DbManagarState() == "Open")
            {
                FIREBIRDManagerARC.DbManagarClose();
            }
            else if (MYSQLManagerARC != null && MYSQLManagerARC.DbManagarState() == "Open")
            {
                MYSQLManagerARC.DbManagarClose();
            }
            else if (OLEDBManagerARC != null && OLEDBManagerARC.DbManagarState() == "Open")
            {
                OLEDBManagerARC.DbManagarClose();
            }

            // The panel turns gray even when no manager was open.
            pn_ar1.BackColor = Color.LightGray;
            pn_ar1.Refresh();
        }

        //AR1 File Name decider for Firebird
        public string ReturnFBFileName(DateTime dt)
        {
            string YILFB;
            string AYFB;
            string GUNFB;
            string COSTYRNGFB;
            YILFB = dt.Year.ToString();
            AYFB = String.Format("{0:00}", dt.Month);
            GUNFB = String.Format("{0:00}", dt.Day);
            // For day 7 of month 3, the folders are <year>\03\07 and the file suffix is "0703"
            // followed by the four-digit year.
            COSTYRNGFB = GUNFB + AYFB + YILFB;

            // The path is the log base, then FDB\year\month\day, then the database name, an
            // underscore, the date suffix and the .FDB extension.
            return tb_LOGBASE.Text + "\\FDB" + "\\" + YILFB + "\\" + AYFB + "\\" + GUNFB + "\\" + tb_dbName2.Text + "_" + COSTYRNGFB + ".FDB";
        }

        //AR1 File Name decider for OLEDB CSV
        public string ReturnOLEFileName(DateTime dt)
        {
            string YILFB;
            string AYFB;
            string GUNFB;
            string COSTYRNGFB;
            YILFB = dt.Year.ToString();
            AYFB = String.Format("{0:00}", dt.Month);
            GUNFB = String.Format("{0:00}", dt.Day);
            // The suffix is computed exactly as in ReturnFBFileName, but the returned path does
            // not use it.
            COSTYRNGFB = GUNFB + AYFB + YILFB;

            // Returns a folder-style path under OLEDB\year\month\day that ends in the database
            // name, with no date suffix and no extension.
            return tb_LOGBASE.Text + "\\OLEDB" + "\\" + YILFB + "\\" + AYFB + "\\" + GUNFB + "\\" + tb_dbName2.Text;
        }

        // Return IP settings of up to 5 adapters, 5 values each
        public string[,] RETURNIPSETTINGS()
        {
            // Queries the WMI Win32_NetworkAdapterConfiguration class and enumerates every adapter
            // configuration it returns.
            System.Management.ManagementClass mcMgmtClass = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection mcCol = mcMgmtClass.GetInstances();

            // Rows are adapters and columns are address, subnet, gateway, first DNS and second
            // DNS. Rows not filled stay null.
            string[,] ret = new string[5, 5];

            int i = 0;
            foreach (System.Management.ManagementObject mo in mcCol)
            {
                // Only adapters with IP enabled take a row, so i counts enabled adapters, not all
                // of them.
                if ((bool)mo["ipEnabled"])
                {
                    string[] ipAddresses = (string[])mo["IPAddress"];
                    string[] ipSubnets = (string[])mo["IPSubnet"];
                    string[] ipGateway = (string[])mo["DefaultIPGateway"];
                    string[] ipDNS = (string[])mo["DNSServerSearchOrder"];

                    if (ipAddresses != null)
                    {
                        // Only the first entry of each multi-valued property is kept.
                        ret[i, 0] = ipAddresses[0];
                    }
                    else
                    {
                        ret[i, 0] = "";
                    }

                    if (ipSubnets != null)
                    {
                        ret[i, 1] = ipSubnets[0];
                    }
                    else
                    {
                        ret[i, 1] = "";
                    }

                    if (ipGateway != null)
                    {
                        ret[i, 2] = ipGateway[0];
                    }
                    else
                    {
                        ret[i, 2] = "";
                    }

                    if (ipDNS != null)
                    {
                        if (ipDNS[0] != null)
                        {
                            ret[i, 3] = ipDNS[0];
                        }
                        else
                        {
                            ret[i, 3] = "";
                        }

                        // With a single DNS server, column 4 is not assigned and stays null, not
                        // an empty string.
                        if (ipDNS.Length > 1)
                        {
                            if (ipDNS[1] != null)
                            {
                                ret[i, 4] = ipDNS[1];
                            }
                            else
                            {
                                ret[i, 4] = "";
                            }
                        }
                    }
                    else
                    {
                        ret[i, 3] = "";
                        ret[i, 4] = "";
                    }

                    i++;

                    // Enumeration stops after five enabled adapters, matching the array size.
                    if (i >= 5)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        // Methods for Rich Text Box
        private void mi_Cut(object sender, EventArgs e)
        {
            rtb_Baslik.Cut();
        }

        private void mi_Copy(object sender, EventArgs e)
        {
            rtb_Baslik.Copy();
        }

        /// <summary>
        /// Only RTF clipboard content is pasted here. Plain text on the clipboard leaves the box
        /// unchanged.
        /// </summary>
        private void mi_Paste(object sender, EventArgs e)
        {
            // If the Clipboard contains Rtf data, paste it.
            if (Clipboard.ContainsText(TextDataFormat.Rtf))
            {
                // Since Rtf is a text format, the RichTextBox Paste method is not
                // necessary  because the clipboard value can be assigned to the SelectedRtf property.
                rtb_Baslik.SelectedRtf = Clipboard.GetData(DataFormats.Rtf).ToString();
            }
        }
    }
}
