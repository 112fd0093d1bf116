/*
 * Keeps the form's block-name list, the file list's block types, the vendor branding and the
 * data-type combo box in step with their grids, and rewrites the DalviVik.xml settings file.
 * UPDATEBLOKNAMES fills the shared BlokDeposu and NumOfBloks from dgv_Uc. BLOKNAMEEXISTS reads
 * only that shared state, so CHECKBLOKCLEARSTATUS gives current answers only after UPDATEBLOKNAMES
 * has run. RepairInput swaps a fixed set of letters in DalviVik.xml through a temporary copy.
 * CorrectAutoInput rebuilds DalviVik.xml from a template file and an older copy, pairing lines by
 * tag and by the ordinal position of each Uc block instead of parsing XML.
 */
#define RAPORDOSYASI

using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Net.Mime;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;
using System.Security.Cryptography;
using System.ServiceModel;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;




using Net = System.Net;
using Microsoft.Reporting.WinForms;

using System.Data.Odbc;



namespace DalviVik
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region VARIABLE

        /// <summary>
        /// Returns INBLOKTURU unchanged when some row of dgv_Uc has exactly that short name. The
        /// check runs against the grid itself, not BlokDeposu, so it does not depend on
        /// UPDATEBLOKNAMES having run. Otherwise it falls back to DEFAULTKISAISIM, and to an empty
        /// string when that is empty. Convert.ToString turns a null cell into an empty string, so
        /// an empty INBLOKTURU matches a row whose short name is blank. Example: with rows A and B,
        /// input C and default A give A, while input C and an empty default give an empty string.
        /// </summary>
        private string CHECKBLOKTURU(string INBLOKTURU, string DEFAULTKISAISIM)
        {


            for (int iup = 0; iup < dgv_Uc.RowCount; iup++)
            {

                // String equality here is ordinal and case-sensitive, so a grid value abc does not
                // match ABC.
                if (Convert.ToString(dgv_Uc.Rows[iup].Cells["UcKisaAdi"].Value) == INBLOKTURU)
                {
                    return INBLOKTURU;
                }


            }

            // Only an empty default counts as missing. A null default passes this test and comes
            // back as null.
            if (DEFAULTKISAISIM != "")
            {
                return DEFAULTKISAISIM;
            }


            return "";

        }

        /// <summary>
        /// Rebuilds the distinct list of block short names from dgv_Uc in row order. Setting
        /// NumOfBloks to zero is what empties the list, because BLOKNAMEEXISTS never looks past
        /// that count; whatever the slots beyond it hold is ignored. Each row's UcKisaAdi must be
        /// non-null because ToString is called on it. Example: rows A, B, A give BlokDeposu[0]=A,
        /// BlokDeposu[1]=B and NumOfBloks=2.
        /// </summary>
        private void UPDATEBLOKNAMES()
        {


            BlokDeposu.Initialize();
            NumOfBloks = 0;

            for (int iup = 0; iup < dgv_Uc.RowCount; iup++)
            {

                // The check only covers names added earlier in this same pass, so a name that
                // appears in several rows takes one slot. BlokDeposu must have room for every
                // distinct name.
                if (BLOKNAMEEXISTS(dgv_Uc.Rows[iup].Cells["UcKisaAdi"].Value.ToString()) == false)
                {
                    BlokDeposu[NumOfBloks] = dgv_Uc.Rows[iup].Cells["UcKisaAdi"].Value.ToString();
                    NumOfBloks++;
                }

            }



        }



        /// <summary>
        /// Blanks the block type of every dgv_DosyaListesi row whose DLBlokTuru is not among the
        /// names UPDATEBLOKNAMES last stored. Call UPDATEBLOKNAMES first; otherwise names added to
        /// or removed from dgv_Uc since the last rebuild are judged against the old list. Example:
        /// with known names A and B, a row holding C becomes empty and a row holding A is left
        /// alone. An empty cell stays empty either way. Every DLBlokTuru cell must be non-null
        /// because ToString is called on it.
        /// </summary>
        private void CHECKBLOKCLEARSTATUS()
        {

            for (int iup = 0; iup < dgv_DosyaListesi.RowCount; iup++)
            {

                if (BLOKNAMEEXISTS(dgv_DosyaListesi.Rows[iup].Cells["DLBlokTuru"].Value.ToString()) == false)
                {
                    // The cell is blanked rather than the row removed, so the row count and the
                    // row's other cells stay as they were.
                    dgv_DosyaListesi.Rows[iup].Cells["DLBlokTuru"].Value = "";
                }
            }
        }

        /// <summary>
        /// Linear, case-sensitive search over the first NumOfBloks entries of BlokDeposu. It sees
        /// only what UPDATEBLOKNAMES last stored, and it returns false for every name while the
        /// count is zero.
        /// </summary>
        private bool BLOKNAMEEXISTS(string IncomingName)
        {

            for (int iup = 0; iup < NumOfBloks; iup++)
            {

                if (IncomingName == BlokDeposu[iup])
                {
                    return true;
                }


            }


            return false;
        }






        /// <summary>
        /// Sets the support e-mail and web address boxes, the logo image and the logo's bounds from
        /// a vendor key. One specific key selects a partner branding with a wide, short logo, 203
        /// by 35 at 603,169. The default key and every other value, null included, get a 150 by 84
        /// logo at 630,166. The picture box is hidden while its image and bounds change and is
        /// shown again at the end. The web button is enabled in every branch.
        /// </summary>
        private void CHECKVENDOR(string VendorInfo)
        {


            if (VendorInfo == "belsalix")
            {
                pb_VendorIcon.Visible = false;

                tb_VendorEMAIL.Text = "support@partner.example";
                tb_VendorHTTP.Text = "www.partner.example";

                pb_VendorIcon.BackgroundImage = DalviVik.Properties.Resources.elektra;

                // The bounds are set here for each image, so a replacement logo with different
                // proportions needs matching position and size values in its branch.
                pb_VendorIcon.Location = new Point(603, 169);
                pb_VendorIcon.Height = 35;
                pb_VendorIcon.Width = 203;

                pb_VendorIcon.Visible = true;

                bt_GotoHTTP.Enabled = true;

            }
            else if (VendorInfo == "default")
            {
                // This branch and the final else set identical values, so a change to the default
                // branding must be made in both places.
                pb_VendorIcon.Visible = false;

                tb_VendorEMAIL.Text = "support@vendor.example";
                tb_VendorHTTP.Text = "www.vendor.example";

                pb_VendorIcon.BackgroundImage = DalviVik.Properties.Resources.panoramalogo;

                pb_VendorIcon.Location = new Point(630, 166);
                pb_VendorIcon.Height = 84;
                pb_VendorIcon.Width = 150;

                pb_VendorIcon.Visible = true;

                bt_GotoHTTP.Enabled = true;


            }
            else
            {

                pb_VendorIcon.Visible = false;

                tb_VendorEMAIL.Text = "support@vendor.example";
                tb_VendorHTTP.Text = "www.vendor.example";

                pb_VendorIcon.BackgroundImage = DalviVik.Properties.Resources.panoramalogo;

                pb_VendorIcon.Location = new Point(630, 166);
                pb_VendorIcon.Height = 84;
                pb_VendorIcon.Width = 150;

                pb_VendorIcon.Visible = true;


                bt_GotoHTTP.Enabled = true;



            }



        }



        /// <summary>
        /// Rebuilds the combo box items from the Ad column of dgv_VeriTuru in row order. Clearing
        /// first keeps repeated calls from stacking copies, but duplicate names in the grid still
        /// appear twice. Clearing also resets the current selection. Each Ad cell must be non-null
        /// because ToString is called on it.
        /// </summary>
        public void UpdateBaslikTuruCB()
        {
            cb_BaslikVeriTuru.Items.Clear();

            for (int iUP = 0; iUP < dgv_VeriTuru.RowCount; iUP++)
            {
                cb_BaslikVeriTuru.Items.Add(dgv_VeriTuru.Rows[iUP].Cells["Ad"].Value.ToString());

            }
        }


        /// <summary>
        /// Rewrites DalviVik.xml line by line with the Turkish letters listed below replaced by ASCII
        /// letters. The output goes to DalviVikTEMP.xml first, and the original file is replaced only
        /// after both streams are closed.
        /// </summary>
        public void RepairInput()
        {

            String satir;

            // The reader and the writer both use IOEnc, so the text is decoded and encoded the
            // same way and only the replaced letters change.
            StreamReader streamReader = new StreamReader("DalviVik.xml", IOEnc);







            // Passing false truncates any existing DalviVikTEMP.xml. That is the same file name
            // CorrectAutoInput reads as its template.
            StreamWriter sW = new StreamWriter("DalviVikTEMP.xml", false, IOEnc);


            // ReadLine strips each line ending and WriteLine adds the writer's own, so the
            // rewritten file uses one line ending throughout and always ends with one.
            while ((satir = streamReader.ReadLine()) != null)
            {

                satir = satir.Replace("ı", "i");
                satir = satir.Replace("ğ", "g");
                satir = satir.Replace("Ğ", "G");
                satir = satir.Replace("ç", "c");
                satir = satir.Replace("Ç", "C");
                satir = satir.Replace("ş", "s");
                satir = satir.Replace("Ş", "S");
                satir = satir.Replace("ü", "u");
                satir = satir.Replace("Ü", "U");
                satir = satir.Replace("ö", "o");
                satir = satir.Replace("Ö", "O");
                satir = satir.Replace("İ", "I");

                sW.WriteLine(satir);

            }



            streamReader.Close();
            streamReader.Dispose();
            sW.Close();
            sW.Dispose();
            // File.Move throws when the destination already exists, so the original has to be
            // deleted first.
            File.Delete("DalviVik.xml");
            File.Move("DalviVikTEMP.xml", "DalviVik.xml");



        }














        /// <summary>
        /// Merges two copies of the settings file into DalviVik.xml. DalviVikTEMP.xml (read into
        /// eskiSatir) supplies the layout and the order of lines. DalviVikESKI.xml (read into
        /// yeniSatir) supplies the values that are carried over. Tags are found with Contains on
        /// whole lines, so each tag is assumed to sit on a line of its own. Any exception is
        /// swallowed, so a failed merge leaves no message behind.
        /// </summary>
        public void CorrectAutoInput(bool CSVDataFlag)
        {

            try
            {

                // Each array has a fixed capacity of 5000 slots, and the read loops also store the
                // terminating null in a slot. A file of 5000 or more lines therefore throws
                // IndexOutOfRangeException before the writer is opened. The outer catch swallows
                // it and DalviVik.xml is left as it was.
                string[] eskiSatir = new string[5000];
                string[] yeniSatir = new string[5000];


                // Eski Dosyayi oku
                long teski = 0;


                using (System.IO.StreamReader sr = new StreamReader("DalviVikTEMP.xml"))
                {

                    // The assignment happens inside the condition, so teski ends as the count of
                    // lines read and eskiSatir[teski] holds null. Later code uses only indexes
                    // below teski, so every line it touches is non-null.
                    while ((eskiSatir[teski] = sr.ReadLine()) != null)
                    {

                        teski = teski + 1;
                    }

                }



                // Yeni Dosyayi oku
                long tyeni = 0;


                // Same reading scheme for the file whose values are carried over; tyeni ends as
                // its line count.
                using (System.IO.StreamReader sr = new StreamReader("DalviVikESKI.xml"))
                {

                    while ((yeniSatir[tyeni] = sr.ReadLine()) != null)
                    {

                        tyeni = tyeni + 1;
                    }

                }


                // These four flags mark block tags whose source lines are written as a group once,
                // at the first template line that carries the tag. Later template lines with the
                // same tag still enter their branch but write nothing, so they drop out. Example:
                // a template with three VeriTuru lines and a source with two yields the two source
                // lines at the first template position and nothing for the other two.
                bool VeriTuruWritten = false;
                bool FKWritten = false;
                bool EpostaWritten = false;
                bool ButunlestirmeWritten = false;

                // VeriRowNumber is the 1-based position of the next Veri line inside the current
                // Uc block. UcRowNumber is the ordinal of the template's current Uc block, and it
                // is zero before the first block. numOfUcScanned is shared by every per-block
                // branch as a counter over the source file and is reset before each scan.
                int VeriRowNumber = 1;
                int UcRowNumber = 0;
                int numOfUcScanned = 0;



                StreamWriter sW;


                // The existing DalviVik.xml is overwritten, not appended to. It is written with
                // IOEnc, unlike the two readers above.
                sW = new StreamWriter("DalviVik.xml", false, IOEnc);





                // Walks the template once. Each line is written as it is, replaced by source
                // lines, or dropped. The chain below is else-if, so only the first tag found on a
                // line decides its fate. Tags are searched with both angle brackets, which keeps
                // Butunlestirme from matching ButunlestirmeAktif and keeps a closing tag from
                // matching its opening tag.
                for (int testi = 0; testi < teski; testi++)
                {


                    // The Uc counter is updated before the tag chain, so a tag line inside the
                    // n-th template block is paired with the n-th block of the source, and
                    // VeriRowNumber restarts at 1 for each block. Unless the Uc line also carries
                    // one of the tags below, the final else copies it.
                    if (eskiSatir[testi].Contains("<Uc ID="))
                    {
                        UcRowNumber = UcRowNumber + 1;

                        VeriRowNumber = 1;
                    }



                    // VeriTuru lines are not tied to a Uc block: every matching source line is
                    // gathered, in source order, wherever it sits. If the source has none, the
                    // template's VeriTuru lines vanish from the output.
                    if (eskiSatir[testi].Contains("<VeriTuru>"))
                    {


                        if (VeriTuruWritten == false)
                        {



                            for (int tyenir = 0; tyenir < tyeni; tyenir++)
                            {

                                if (yeniSatir[tyenir].Contains("<VeriTuru>"))
                                {

                                    sW.WriteLine(yeniSatir[tyenir]);

                                }

                            }


                            // The flag is set even when the source had no VeriTuru line, so later
                            // template VeriTuru lines are still dropped.
                            VeriTuruWritten = true;
                        }

                    }
                    else if (eskiSatir[testi].Contains("<FK>"))
                    {

                        if (FKWritten == false)
                        {

                            // Without CSV data, the FK lines come from the source file, like the
                            // other gathered tags.
                            if (CSVDataFlag == false)
                            {


                                for (int tyenir = 0; tyenir < tyeni; tyenir++)
                                {

                                    if (yeniSatir[tyenir].Contains("<FK>"))
                                    {
                                        sW.WriteLine(yeniSatir[tyenir]);

                                    }
                                }

                            }
                            else
                            {

                                // Yeni Yazilan Data icin config auto düzenle....
                                for (int tyenir = 0; tyenir < teski; tyenir++)
                                {

                                    // With CSV data, the FK lines come from the template itself;
                                    // this loop reuses the source loops' variable name but indexes
                                    // eskiSatir up to teski. All template FK lines are written
                                    // together, in template order, at the first one's position.
                                    // Example: FK lines at the fifth and ninth template lines both
                                    // come out at the fifth line's place.
                                    if (eskiSatir[tyenir].Contains("<FK>"))
                                    {



                                        sW.WriteLine(eskiSatir[tyenir]);

                                    }
                                }

                            }


                            FKWritten = true;
                        }


                    }

                    else if (eskiSatir[testi].Contains("<EPosta>"))
                    {

                        // Same once-only gathering as VeriTuru, taking every EPosta line from the
                        // source.
                        if (EpostaWritten == false)
                        {




                            for (int tyenir = 0; tyenir < tyeni; tyenir++)
                            {

                                if (yeniSatir[tyenir].Contains("<EPosta>"))
                                {



                                    sW.WriteLine(yeniSatir[tyenir]);

                                }

                            }


                            EpostaWritten = true;
                        }



                    }


                    else if (eskiSatir[testi].Contains("<Butunlestirme>"))
                    {

                        // Gathered once, like VeriTuru. ButunlestirmeAktif is a separate tag
                        // handled further down without a flag; the closing bracket in this search
                        // keeps the two apart.
                        if (ButunlestirmeWritten == false)
                        {




                            for (int tyenir = 0; tyenir < tyeni; tyenir++)
                            {

                                if (yeniSatir[tyenir].Contains("<Butunlestirme>"))
                                {



                                    sW.WriteLine(yeniSatir[tyenir]);

                                }

                            }


                            ButunlestirmeWritten = true;
                        }



                    }





                    else if (eskiSatir[testi].Contains("<SMTPChecked>"))
                    {






                        // From here through ButunlestirmeAktif, tags have no once-flag and no Uc
                        // pairing. Each template occurrence is replaced by every source line with
                        // the same tag. A tag missing from the source disappears from the output,
                        // and a tag the template holds twice gets the source value twice. Example:
                        // one SMTPChecked in the template and two in the source give two lines.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPChecked>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPDefaultCredentials>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPDefaultCredentials>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPServer>"))
                    {






                        // The whole source line is copied, including its indentation and any
                        // attributes, so the older file's formatting replaces the template's on
                        // these lines.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPServer>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPAddress>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPAddress>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPUName>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPUName>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPPassword>"))
                    {






                        // Copied verbatim like the rest; the value keeps whatever form it has in
                        // the source file.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPPassword>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPTimeOut>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPTimeOut>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPYontem>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPYontem>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPPort>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPPort>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<SMTPSSLKullan>"))
                    {






                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<SMTPSSLKullan>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }


                    else if (eskiSatir[testi].Contains("<LOG2On>"))
                    {


                        // The LOG2 settings follow the same rule, each matched by its own tag. A
                        // new setting needs a branch like these placed before the final else;
                        // without one, its template line is copied and the source value is
                        // ignored.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2On>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2Type>"))
                    {



                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2Type>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2Host>"))
                    {




                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2Host>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2Port>"))
                    {




                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2Port>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2DBName>"))
                    {



                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2DBName>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<LOG2SID>"))
                    {



                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2SID>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }


                    else if (eskiSatir[testi].Contains("<LOG2ServerTimeOut>"))
                    {




                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2ServerTimeOut>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2UName>"))
                    {


                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2UName>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }
                    else if (eskiSatir[testi].Contains("<LOG2Password>"))
                    {



                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<LOG2Password>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }





                    else if (eskiSatir[testi].Contains("<HamVeri>"))
                    {



                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<HamVeri>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }



                    else if (eskiSatir[testi].Contains("<KurulumKokDizini>"))
                    {



                        // As with every tag in this group, the source's value wins even when the
                        // template holds a different one. The two are never compared.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<KurulumKokDizini>"))
                            {


                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<RaporFormati>"))
                    {


                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<RaporFormati>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }



                    else if (eskiSatir[testi].Contains("<FrekansAdresi>"))
                    {


                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<FrekansAdresi>"))
                            {

                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }
                    }

                    else if (eskiSatir[testi].Contains("<FrekansOkumaZamanAsimi>"))
                    {


                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<FrekansOkumaZamanAsimi>"))
                            {

                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }



                    }



                    else if (eskiSatir[testi].Contains("<ProxyChecked>"))
                    {



                        // These branches scan the whole source without regard to Uc blocks, so a
                        // matching line anywhere in the source, even inside a block, is copied.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {


                            if (yeniSatir[tyenir].Contains("<ProxyChecked>"))
                            {



                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }



                    else if (eskiSatir[testi].Contains("<ProxyAddress>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<ProxyAddress>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<ProxyUName>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<ProxyUName>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<ProxyPassword>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<ProxyPassword>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<EksikVeri>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<EksikVeri>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<RaporsuzGonder>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<RaporsuzGonder>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<MWsetAyari>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<MWsetAyari>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKTatilModu>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKTatilModu>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKUyariModu>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKUyariModu>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKGunlukStatuRaporu>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKGunlukStatuRaporu>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKYogunIslemModu>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKYogunIslemModu>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKYoneticiAdresi1>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKYoneticiAdresi1>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<IKYoneticiAdresi2>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<IKYoneticiAdresi2>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<DoldurChecked>"))
                    {
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<DoldurChecked>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<DoldurmaYontemi>"))
                    {
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<DoldurmaYontemi>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<UYARIChecked>"))
                    {

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<UYARIChecked>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<ButunlestirmeAktif>"))
                    {


                        // Unlike Butunlestirme above, this tag has no once-flag, so each template
                        // occurrence gets every source match.
                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {
                            if (yeniSatir[tyenir].Contains("<ButunlestirmeAktif>"))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                            }
                        }


                    }

                    else if (eskiSatir[testi].Contains("<UcAktif>"))
                    {


                        // Per-block tags start here. The source is scanned from the top, counting
                        // Uc openings, and only lines with the tag inside the source block whose
                        // ordinal equals UcRowNumber are written. Blocks are paired by position,
                        // not by their ID attribute. If nothing matches, the template line is
                        // kept, so a template block past the source's last block keeps its own
                        // values. Example: in the template's second block, a source with three
                        // blocks supplies the UcAktif of its second block.
                        numOfUcScanned = 0;

                        bool writtenFlag = false;


                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }




                            // There is no break, so if the source block holds the tag twice, both
                            // lines are written.
                            if ((yeniSatir[tyenir].Contains("<UcAktif>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }
                        }

                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }

                    }
                    else if (eskiSatir[testi].Contains("<DataMode>"))
                    {
                        // Same pairing as UcAktif. A tag line that sits before the first Uc in the
                        // template has UcRowNumber 0 and is paired with source lines before the
                        // first Uc.
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<DataMode>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<Rapor24Ekle>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<Rapor24Ekle>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }

                    else if (eskiSatir[testi].Contains("<DataDilute>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<DataDilute>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<DetayliAnaliz>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<DetayliAnaliz>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }

                    else if (eskiSatir[testi].Contains("<SDEmul>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<SDEmul>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<RMEmul>"))
                    {
                        // RMEmul and RMEmulValue stay apart because the closing bracket is part of
                        // each search, so each template line receives only its own source
                        // counterpart.
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<RMEmul>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }

                    else if (eskiSatir[testi].Contains("<RMEmulValue>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<RMEmulValue>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<CorrAktif>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<CorrAktif>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<CorrAuto>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<CorrAuto>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }

                    else if (eskiSatir[testi].Contains("<CorrValue>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<CorrValue>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }

                    else if (eskiSatir[testi].Contains("<DataNormalization>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<DataNormalization>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<InitPack>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<InitPack>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<EMailActive>"))
                    {
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<EMailActive>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }
                    else if (eskiSatir[testi].Contains("<KG1>"))
                    {
                        // KG1 is the last per-block tag. A new per-block setting needs a branch of
                        // this shape; otherwise the final else copies the template line and the
                        // source block's value is lost.
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            if ((yeniSatir[tyenir].Contains("<KG1>"))
                                && (numOfUcScanned == UcRowNumber))
                            {
                                sW.WriteLine(yeniSatir[tyenir]);
                                writtenFlag = true;
                            }


                        }


                        if (writtenFlag == false)
                        {

                            sW.WriteLine(eskiSatir[testi]);
                        }
                    }




                    else if (eskiSatir[testi].Contains("<Veri ID="))
                    {

                        // Veri lines are paired by their running position inside the Uc block, not
                        // by the template's own ID. The k-th Veri line of the n-th template block
                        // is replaced by the first line containing Veri ID="Vk" in the n-th source
                        // block. With CSV data, the template line is always kept. Example: the
                        // third Veri line of template block 2 looks for V3 in source block 2.
                        numOfUcScanned = 0;
                        bool writtenFlag = false;

                        for (int tyenir = 0; tyenir < tyeni; tyenir++)
                        {

                            if ((yeniSatir[tyenir].Contains("<Uc ID=")))
                            {
                                numOfUcScanned = numOfUcScanned + 1;
                            }



                            // The closing quote and bracket make the match exact, so V3 does not
                            // pick up V30. Only this single line is substituted; if a Veri element
                            // spans several lines, the lines after it go through the chain on
                            // their own.
                            if ((yeniSatir[tyenir].Contains("<Veri ID=\"V" + VeriRowNumber.ToString() + "\">"))
                                && (numOfUcScanned == UcRowNumber)
                                && (CSVDataFlag == false))
                            {

                                sW.WriteLine(yeniSatir[tyenir]);

                                VeriRowNumber = VeriRowNumber + 1;

                                writtenFlag = true;
                                // The loop stops at the first match, so a source block holding the
                                // same ID twice contributes only its first line.
                                break;

                            }


                        }


                        if (writtenFlag == false)
                        {
                            // The template line is kept, and the counter still advances so the
                            // next Veri line looks for the next ID.
                            sW.WriteLine(eskiSatir[testi]);
                            VeriRowNumber = VeriRowNumber + 1;
                        }



                    }

                    else
                    {

                        // Any line without a handled tag, such as Uc openings and closing tags, is
                        // copied from the template unchanged.
                        sW.WriteLine(eskiSatir[testi]);

                    }

                }


                // The writer must be closed before the template is deleted. The delete is
                // attempted only after the whole merge has succeeded. If it fails, the failure is
                // ignored and DalviVik.xml is already complete.
                sW.Close();
                sW.Dispose();


                try
                {
                    File.Delete("DalviVikTEMP.xml");
                }
                catch (Exception theException)
                {
                    ;
                }

            }
            catch (Exception theException)
            {
                // Any failure, including while reading either file, ends the method here without a
                // message. DalviVikTEMP.xml is then not deleted and stays on disk.
                ;
            }

        }

        #endregion

    }
}
