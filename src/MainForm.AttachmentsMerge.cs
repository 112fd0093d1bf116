/*
 * Turns a downloaded archive into a list of zip paths, removes the ZIPDATA working folder, fills
 * "&" placeholders in header lines and rewrites buffered semicolon-separated lines by evaluating
 * and rounding their fields. AttachmentMachine deletes and recreates ZIPDATA under the process's
 * current directory, extracts the archive there and regroups the files using the dgv_VeriTuru,
 * dgv_DosyaListesi and dgv_Uc grids. CLEARTEMPZIP later deletes that folder through
 * RecursiveDIRDelete, and GetFileSize's "Bytes" suffix is what AttachmentMachine uses to reject
 * tiny archives. GoSONBUTUNLESTIRME rewrites BTNBUFFER entries in place, and GoForEval with
 * AreParenthesesBalanced decides which fields go to a math parser.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;

using Oracle.DataAccess.Client;
using MySql.Data.MySqlClient;
using FirebirdSql.Data.FirebirdClient;
using MathParserDataStructures;

namespace DalviVik
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// For each dgv_FK row whose first cell text appears in InLine after "&amp;", it scans the
        /// first datacount slots of VeriDeposu[UcNo, j, 16] and puts IntReplaceVal[j] in place of
        /// the token. Example: InLine "X=&amp;T1", a row "T1" and VeriDeposu[UcNo, 2, 16] == "T1"
        /// with IntReplaceVal[2] = "5" give "X=5". After the first matching j replaces the token,
        /// later matches find nothing left to replace. Any exception, such as a null cell or a
        /// short IntReplaceVal, returns the untouched input line.
        /// </summary>
        public string CHECKSTATICHEADERDATA(int UcNo, int datacount, string InLine, string[] IntReplaceVal)
        {
            string ERRORSTR = InLine;
            try
            {
                for (int i = 0; i < dgv_FK.RowCount; i++)
                {
                    string constr = dgv_FK.Rows[i].Cells[0].Value.ToString();
                    if (InLine.Contains("&" + constr))
                    {
                        for (int j = 0; j < datacount; j++)
                        {
                            if (VeriDeposu[UcNo, j, 16] == constr)
                            {
                                InLine = InLine.Replace("&" + constr, IntReplaceVal[j]);
                            }
                        }
                    }
                }
                return InLine;
            }
            catch
            {
                return ERRORSTR;
            }
        }

        public void CLEARTEMPZIP(int SelectionType)
        {
            // SelectionType 0 never creates ZIPDATA in AttachmentMachine, so there is nothing to
            // remove for it.
            if (SelectionType != 0)
            {
                Thread.Sleep(1000);

                #region ZIP DOSYALARI ER-TUL

                // The path is built from the current directory exactly as AttachmentMachine builds
                // it, so both calls must run with the same current directory to reach the same
                // folder.
                string location = System.Environment.CurrentDirectory;
                string attachmentpath = location + "\\ZIPDATA";
                
                if (System.IO.Directory.Exists(attachmentpath))
                {
                    // The bool result is ignored, so a folder that cannot be removed stays in
                    // place without notice.
                    RecursiveDIRDelete(attachmentpath);
                }

                #endregion ZIP DOSYALARI ER-TUL
            }
        }

        /// <summary>
        /// Type 0 sends the downloaded archive as it is. Type 1 makes one zip per extracted file.
        /// Types 2 and 3 make one zip per active data type, plus one "_dgr_" zip holding every file
        /// that matched no type. It returns null when the archive is missing or under 1 KB, and
        /// otherwise returns a possibly empty array of paths.
        /// </summary>
        public string[] AttachmentMachine(int SelectionType, int idx, string savepath, string BigZipFName, string Datestr, string AKTIFBLOK)
        {
            // Up to 1000 paths are gathered here, and the filled part is copied into an exact-size
            // array before returning.
            string[] DNDATTACH = new string[1000];
            int dattachidx = 0;

            if(SelectionType == 0)
            {
                // savepath and BigZipFName are joined with no separator, so savepath must already
                // end with one; this path is neither checked for existence nor size-checked.
                DNDATTACH[dattachidx] = savepath + BigZipFName;
                dattachidx++;
            }
            else
            {
                // Any SelectionType other than 0 to 3 matches no branch and returns an empty
                // array.
                if (SelectionType == 1) // VERI TURLERINE GORE DOSYALA EKLE
                {
                    #region ZIP DOSYALARI ER-TUL

                    string location = System.Environment.CurrentDirectory;
                    string attachmentpath = location + "\\ZIPDATA";

                    if (System.IO.Directory.Exists(attachmentpath))
                    {
                        // The folder is emptied first so files left from an earlier run are not
                        // picked up by GetFiles below.
                        RecursiveDIRDelete(attachmentpath);
                    }

                    System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(attachmentpath);
                    MyExtensions.CreateDirectory(directoryInfo);

                    #endregion ZIP DOSYALARI ER-TUL

                    #region Buyuk dosya boyutu bakiliyor
                    // A missing archive is measured as 0 bytes, which GetFileSize turns into "0
                    // Bytes", so the method returns null.
                    System.IO.FileInfo dsize = new System.IO.FileInfo(savepath + BigZipFName);
                    string filesize = GetFileSize(dsize.Exists ? dsize.Length : 0);
                    // GetFileSize reports anything under 1024 bytes, including 0, as "Bytes". Such
                    // an archive, or a missing one, is treated as holding no data, and nothing is
                    // attached.
                    if (filesize.Contains("Bytes"))
                    {
                        return null;
                    }
                    #endregion

                    #region PERIODIC

                    if (System.IO.File.Exists(savepath + BigZipFName))
                    {
                        #region Ana Dosyayi ici Acilir
                        using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(savepath + BigZipFName))
                        {
                            zip.Encryption = Ionic.Zip.EncryptionAlgorithm.None;
                            // Extraction goes into the freshly emptied ZIPDATA folder, and
                            // identical names within the archive overwrite each other silently.
                            zip.ExtractAll(attachmentpath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                            Thread.Sleep(500);
                            zip.Dispose();
                        }
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(attachmentpath);
                        // GetFiles lists only the top level of ZIPDATA, so files the archive put
                        // into subfolders are not attached. The list is taken before any new zip
                        // is written, so the zips made below are not zipped again.
                        System.IO.FileInfo[] rgFiles = di.GetFiles("*.*");
                        #endregion Ana Dosyayi ici Acilir

                        foreach (System.IO.FileInfo fn in rgFiles)
                        {
                            // The extension is cut at the last '.', so "a.b.csv" becomes
                            // "a.b.zip". Where that zip already exists (another extension of the
                            // same name), the whole name is kept: "a.b.txt.zip".
                            string newfzipname = System.IO.Path.GetFileNameWithoutExtension(fn.Name) + ".zip";
                            if (System.IO.File.Exists(attachmentpath + "\\" + newfzipname)) { newfzipname = fn.Name + ".zip"; }
                            bool adZ = false;
                            Ionic.Zip.ZipFile zipper;
                            using (zipper = new Ionic.Zip.ZipFile())
                            {
                                try
                                {
                                    zipper.Encryption = Ionic.Zip.EncryptionAlgorithm.None;
                                    // The empty directory argument puts the file at the root of
                                    // the new zip with no folder path.
                                    zipper.AddFile(attachmentpath + "\\" + fn.Name, "");
                                    zipper.Save(attachmentpath + "\\" + newfzipname);
                                    adZ = true;
                                }
                                catch
                                {
                                    // A file whose zip cannot be built or saved is left out of the
                                    // returned list, and the loop goes on with the next file.
                                    adZ = false;
                                }
                            }
                            zipper.Dispose();
                            if (adZ)
                            {
                                DNDATTACH[dattachidx] = attachmentpath + "\\" + newfzipname;
                                dattachidx++;
                            }
                        }
                    }

                    #endregion
                }
                else if (SelectionType == 2 || SelectionType == 3) // VERI TURLERINE GORE ZIPLE - MANA Lİ
                {
                    #region ZIP DOSYALARI ER-TUL

                    string location = System.Environment.CurrentDirectory;
                    string attachmentpath = location + "\\ZIPDATA";

                    if (System.IO.Directory.Exists(attachmentpath))
                    {
                        RecursiveDIRDelete(attachmentpath);
                    }

                    System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(attachmentpath);
                    MyExtensions.CreateDirectory(directoryInfo);

                    #endregion ZIP DOSYALARI ER-TUL

                    #region Buyuk dosya boyutu bakiliyor
                    System.IO.FileInfo dsize = new System.IO.FileInfo(savepath + BigZipFName);
                    string filesize = GetFileSize(dsize.Exists ? dsize.Length : 0);
                    if (filesize.Contains("Bytes"))
                    {
                        return null;
                    }
                    #endregion

                    #region PERIODIC

                    if (System.IO.File.Exists(savepath + BigZipFName))
                    {
                        #region Ana Dosyayi ici Acilir
                        using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(savepath + BigZipFName))
                        {
                            zip.Encryption = Ionic.Zip.EncryptionAlgorithm.None;
                            zip.ExtractAll(attachmentpath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                            Thread.Sleep(500);
                            zip.Dispose();
                        }
                        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(attachmentpath);
                        System.IO.FileInfo[] rgFiles = di.GetFiles("*.*");
                        #endregion Ana Dosyayi ici Acilir

                        #region içindeki her dosyanın bir sıfat eklenmiş olması gerekli
                        // isChecked runs parallel to rgFiles and marks each file already placed in
                        // a zip, so a file goes into at most one zip. Data types are tried in grid
                        // row order, so the first type whose rules match claims the file.
                        bool[] isChecked = new bool[rgFiles.Length];
                        for (int i = 0; i < rgFiles.Length; i++)
                        {
                            isChecked[i] = false;
                        }
                        #endregion içindeki her dosyanın bir sıfat eklenmiş olması gerekli

                        // One zip is attempted for each data-type row that passes the activity
                        // check below.
                        for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
                        {
                            string datatypename = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString();

                            // The type is used if any dgv_DosyaListesi row of that type has DAktif
                            // true, or if any dgv_VeriTuru row of that name is Aktif, which
                            // includes the row itself. Convert.ToBoolean accepts only "True" or
                            // "False" text, and these loops are outside any try, so other text
                            // throws out of AttachmentMachine.
                            bool ANYFILEEXISTS = false;
                            for (int j = 0; j < dgv_DosyaListesi.RowCount; j++)
                            {
                                if (dgv_DosyaListesi.Rows[j].Cells["DLVeriTuru"].Value.ToString() == datatypename) { if (Convert.ToBoolean(dgv_DosyaListesi.Rows[j].Cells["DAktif"].Value.ToString())) { ANYFILEEXISTS = true; break; } }
                            }
                            for (int j = 0; j < dgv_VeriTuru.RowCount; j++)
                            {
                                if (dgv_VeriTuru.Rows[j].Cells["Kis"].Value.ToString() == datatypename) { if (Convert.ToBoolean(dgv_VeriTuru.Rows[j].Cells["Aktif"].Value.ToString())) { ANYFILEEXISTS = true; break; } }
                            }
                            if (!ANYFILEEXISTS) { continue; }

                            // Example: UcKisaAdi "ABC", type "SAY" and Datestr "D1" give
                            // "ABC_SAY_D1.zip".
                            string attachfilename = dgv_Uc.Rows[idx].Cells["UcKisaAdi"].Value.ToString() + "_" + datatypename + "_" + Datestr + ".zip";

                            bool adZ = false;
                            Ionic.Zip.ZipFile zipRar;
                            using (zipRar = new Ionic.Zip.ZipFile())
                            {
                                #region dsiptaki dosyaları aynı bloktaki ise ekle 20181103
                                // If any AddFile or the Save throws, this type's zip is dropped.
                                // Files already marked in isChecked stay marked, so they do not
                                // reach the "_dgr_" zip either.
                                try
                                {
                                    for (int k = 0; k < rgFiles.Length; k++)
                                    {
                                        #region normal
                                        if (!isChecked[k])
                                        {
                                            // First rule: the file name starts with the data
                                            // type's Kis value followed by "_".
                                            if (rgFiles[k].Name.StartsWith(dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString() + "_"))
                                            {
                                                zipRar.AddFile(attachmentpath + "\\" + rgFiles[k].Name, "");
                                                isChecked[k] = true;
                                            }

                                            for (int h = 0; h < dgv_DosyaListesi.RowCount; h++)
                                            {
                                                string BlokTuru = dgv_DosyaListesi.Rows[h].Cells["DLBlokTuru"].Value.ToString();
                                                // File-list rows count only when they belong to the
                                                // block now active. The file prefix and the type
                                                // must both match the row. A file already added
                                                // is not added again.
                                                if (BlokTuru != AKTIFBLOK) continue;

                                                if (!isChecked[k] && rgFiles[k].Name.StartsWith(dgv_DosyaListesi.Rows[h].Cells["DosyaAdi"].Value.ToString() + "_") && datatypename == dgv_DosyaListesi.Rows[h].Cells["DLVeriTuru"].Value.ToString())
                                                {
                                                    zipRar.AddFile(attachmentpath + "\\" + rgFiles[k].Name, "");
                                                    isChecked[k] = true;
                                                }
                                            }

                                            // Third rule, only for SelectionType 2: the type's
                                            // TEIASTuru is "primer" and the name starts with
                                            // UcKisaAdi followed by "-". This rule is the only
                                            // difference between types 2 and 3.
                                            if (!isChecked[k] && SelectionType == 2 && dgv_VeriTuru.Rows[i].Cells["TEIASTuru"].Value.ToString() == "primer" && rgFiles[k].Name.StartsWith(dgv_Uc.Rows[idx].Cells["UcKisaAdi"].Value.ToString() + "-"))
                                            {
                                                zipRar.AddFile(attachmentpath + "\\" + rgFiles[k].Name, "");
                                                isChecked[k] = true;
                                            }
                                        }
                                        #endregion
                                    }
                                    // The zip is saved and listed even when no file matched this
                                    // type, unless Save throws.
                                    zipRar.Save(attachmentpath + "\\" + attachfilename);
                                    adZ = true;
                                }
                                catch
                                {
                                    adZ = false;
                                }
                                #endregion

                            }
                            zipRar.Dispose();

                            if (adZ)
                            {
                                DNDATTACH[dattachidx] = attachmentpath + "\\" + attachfilename;
                                dattachidx++;
                            }
                        }

                        #region eşleşmeyen dosyaları da paketle
                        // The first unmarked file starts the one "_dgr_" zip. The inner loop packs
                        // every remaining unmarked file into it, and the break stops after that.
                        // When every file is marked, no such zip is made.
                        for (int k = 0; k < rgFiles.Length; k++)
                        {
                            if (!isChecked[k])
                            {
                                string attachfilename = dgv_Uc.Rows[idx].Cells["UcKisaAdi"].Value.ToString() + "_dgr_" + Datestr + ".zip";

                                bool adZ = false;
                                Ionic.Zip.ZipFile zipRar;
                                using (zipRar = new Ionic.Zip.ZipFile())
                                {
                                    #region dsiptaki dosyaları aynı bloktaki ise ekle 20181103
                                    try
                                    {
                                        for (int l = 0; l < rgFiles.Length; l++)
                                        {
                                            #region normal
                                            if (!isChecked[l])
                                            {
                                                zipRar.AddFile(attachmentpath + "\\" + rgFiles[l].Name, "");
                                                isChecked[l] = true;
                                            }
                                            #endregion
                                        }
                                        zipRar.Save(attachmentpath + "\\" + attachfilename);
                                        adZ = true;
                                    }
                                    catch
                                    {
                                        adZ = false;
                                    }
                                    #endregion
                                }
                                zipRar.Dispose();

                                if (adZ)
                                {
                                    DNDATTACH[dattachidx] = attachmentpath + "\\" + attachfilename;
                                    dattachidx++;
                                }

                                break;
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
            }
            // Only the filled slots are copied, so the caller gets exactly dattachidx paths.
            string[] DNDATTACH2 = new string[dattachidx];
            for (int i = 0; i < dattachidx; i++)
            {
                DNDATTACH2[i] = DNDATTACH[i];
            }
            return DNDATTACH2;
        }

        /// <summary>
        /// It first tries a recursive delete. On failure it deletes each top-level file together
        /// with a same-named ".zip", then retries the recursive delete. It returns false as soon as
        /// one file delete fails or the retry fails. Callers check Exists first: on a missing
        /// folder, the GetFiles in the catch throws out of this method.
        /// </summary>
        public bool RecursiveDIRDelete(string DirToDelete)
        {
            try
            {
                System.IO.Directory.Delete(DirToDelete, true);
                return true;
            }
            catch
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(DirToDelete);
                System.IO.FileInfo[] rgFiles = di.GetFiles("*.*");
                foreach (System.IO.FileInfo fn in rgFiles)
                {
                    // File.Delete does not throw when the file does not exist, so a missing
                    // companion zip does not end the loop.
                    string newfzipname = System.IO.Path.GetFileNameWithoutExtension(fn.Name) + ".zip";
                    try
                    {
                        System.IO.File.Delete(DirToDelete + "\\" + fn.Name);
                        System.IO.File.Delete(DirToDelete + "\\" + newfzipname);
                    }
                    catch
                    {
                        return false;
                    }
                }
                try
                {
                    System.IO.Directory.Delete(DirToDelete, true);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sizes use 1024-based steps, and the "##.##" format drops a leading zero and trailing
        /// zeros: 1536 gives "1.5 KB", 1024 gives "1 KB" and 500 gives "500 Bytes". The decimal
        /// separator follows the current culture. Zero and negative values give "0 Bytes", so every
        /// input below 1024 ends in "Bytes", which is the test AttachmentMachine relies on.
        /// </summary>
        public string GetFileSize(long Bytes)
        {
            //1 MB = 1048576	// (1024 X 1024)
            //1 GB = 1073741824	// (1024 X 1024 X 1024)
            if (Bytes >= 1073741824)
            {
                decimal size = decimal.Divide(Bytes, 1073741824);
                return String.Format("{0:##.##} GB", size);
            }
            if (Bytes >= 1048576)
            {
                decimal size = decimal.Divide(Bytes, 1048576);
                return String.Format("{0:##.##} MB", size);
            }
            if (Bytes >= 1024)
            {
                decimal size = decimal.Divide(Bytes, 1024);
                return String.Format("{0:##.##} KB", size);
            }
            if (Bytes > 0 & Bytes < 1024)
            {
                decimal size = Bytes;
                return String.Format("{0:##.##} Bytes", size);
            }
            else
            {
                return "0 Bytes";
            }
        }

        #region HeaderFile
        /// <summary>
        /// Counts lines as StreamReader.ReadLine returns them, decoding with IOEnc. An empty file
        /// gives 0, a last line without a newline is still counted, and a final newline adds no
        /// extra line.
        /// </summary>
        private int FILELINECOUNT(string headerfilename)
        {
            string ssContentLines; int siContentLinesCount = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(headerfilename, IOEnc);
            ssContentLines = sr.ReadLine();

            while (ssContentLines != null)
            {
                siContentLinesCount++;
                ssContentLines = sr.ReadLine();
            }
            sr.Close();
            return siContentLinesCount;
        }
        #endregion HeaderFile

        #region BTN ILGILI
        /// <summary>
        /// Null and DateTime give false. The listed numeric types and Boolean give true without
        /// parsing. Anything else is true only if double.Parse of its text succeeds under the
        /// current culture, so "12" is true and "abc" is false.
        /// </summary>
        private bool IsNumber(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;

            try
            {
                if (Expression is string)
                    double.Parse(Expression as string);
                else
                    double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Its object parameter and the ThreadAbortException handler fit it to run as a thread
        /// body. The packet is "start|count|formats": "5|2|2;3" rewrites BTNBUFFER[5] and
        /// BTNBUFFER[6], rounding field 3 with 2 digits and field 4 with 3. Any other exception
        /// ends the loop silently, so earlier lines stay rewritten and later ones stay as they
        /// were.
        /// </summary>
        public void GoSONBUTUNLESTIRME(Object ReadString)
        {
            SimpleParser SP = new SimpleParser();
            MathParserDataStructures.MathObj MP = new MathParserDataStructures.MathObj();

            #region DATALAI AL
            string Paket = (string)ReadString;
            string[] PaketDet = Paket.Split('|');
            int AnaIndex = Convert.ToInt32(PaketDet[0]);
            int OkunmasiGereken = Convert.ToInt32(PaketDet[1]);
            // The "0;0;0;" prefix shifts the format list so that DetayInfo[j] lines up with field
            // j. Fields 0 to 2 are never rounded.
            string Formatinfo = ("0;0;0;" + PaketDet[2]);
            string[] DetayInfo = Formatinfo.Split(';');
            #endregion DATALAI AL

            try
            {
                for (int i = AnaIndex; i < AnaIndex + OkunmasiGereken; i++)
                {
                    #region SON SAYININ === NOKTALAMA BURADA VEYA ;;;== BURADA SONA DEGER EKLEMEK GEREKIR BUNA DIKKATTT !!!===
                    bool SonSayac = false;
                    // Whitespace is removed only for this check, so a line ending in "; " still
                    // counts as ending with ';'. An empty entry makes the index -1 and throws,
                    // which ends the whole run.
                    string Bufferr = BTNBUFFER[i].Replace(" ", "").Replace("\n", "").Replace("\r", "");
                    char checkSon = Bufferr[Bufferr.Length - 1];
                    if (checkSon == ';') { SonSayac = true; }
                    #endregion son ; kontrol sonu

                    #region ANA DONGU
                    // The fields are split from the raw entry, so any spaces inside fields are
                    // kept.
                    string[] SerializeBTNString = BTNBUFFER[i].Split(';');
                    string FinalBTNString = "";
                    string tmpholder = "";

                    for (int j = 0; j < SerializeBTNString.Length; j++)
                    {
                        if (j <= 2) //0-1-2 numaralar degismez
                        {
                            tmpholder = SerializeBTNString[j];
                        }
                        else
                        {
                            #region BACAK KONTROL

                            // GoForEval may hand back a changed field, with collapsed signs or
                            // with parentheses removed, and that changed text is what gets
                            // evaluated or converted.
                            bool GoForMath = GoForEval(SerializeBTNString[j], out tmpholder);
                            if (GoForMath)
                            {
                                try
                                {
                                    #region DNM Parserda Yuvarlama Hataları Giderildi
                                    // SimpleParser is tried first. If it throws, MathObj gets the
                                    // text with commas turned into dots, and if that also fails
                                    // the field becomes "-999". A field index past the end of the
                                    // format list throws on both tries, so such expression fields
                                    // also become "-999".
                                    tmpholder = RoundDownDigitsSpecial(SP.Evaluate(tmpholder), Convert.ToInt32(DetayInfo[j]));
                                    #endregion DNM Parserda Yuvarlama Hataları Giderildi
                                }
                                catch
                                {
                                    #region DNM Parserda Yuvarlama Hataları Giderildi
                                    try
                                    {
                                        tmpholder = RoundDownDigitsSpecial(MP.Evaluate(tmpholder.Replace(",", ".")), Convert.ToInt32(DetayInfo[j]));
                                    }
                                    catch
                                    {
                                        tmpholder = "-999";
                                    }
                                    #endregion DNM Parserda Yuvarlama Hataları Giderildi
                                }
                            }
                            else
                            {
                                string holder = tmpholder;
                                try
                                {
                                    // A plain field is converted and rounded. If conversion fails,
                                    // or the format list has no entry for it, the field keeps the
                                    // text GoForEval returned.
                                    tmpholder = RoundDownDigitsSpecial(Convert.ToDouble(tmpholder), Convert.ToInt32(DetayInfo[j]));
                                }
                                catch
                                {
                                    tmpholder = holder;
                                }
                            }
                            #endregion BACAK KONTROL

                        }

                        FinalBTNString += tmpholder + ";";
                    }
                    #region ; NOKTALAMA
                    FinalBTNString = FinalBTNString.TrimEnd(MyChar);
                    // SonSayac holds whether the original line ended with ';', so after the trim
                    // one ';' is appended back.
                    if (SonSayac)
                    {
                        FinalBTNString += ";";
                    }
                    #endregion son ; kontrol sonu
                    
                    BTNBUFFER[i] = FinalBTNString;
                    #endregion ANA DONGU
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ResetAbort cancels the pending abort, so the thread leaves this method normally
                // instead of having the abort re-raised.
                System.Threading.Thread.ResetAbort();
            }
            catch (System.Exception)
            {
            }
        }

        #region For C#
        /// <summary>
        /// errorAt is 1-based. It points at the first ')' with no opener, or else at the last
        /// unclosed '(', and is -1 when the string is balanced. Examples: ")a" gives 1, and "(a(b"
        /// gives 3.
        /// </summary>
        private bool AreParenthesesBalanced(string str, out int errorAt)
        {
            Stack<int> stack = new Stack<int>(str.Length); errorAt = -1;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                if (ch == '(')
                    stack.Push(i);
                else if (ch == ')')
                {
                    if (stack.Count == 0) { errorAt = i + 1; return false; }
                    stack.Pop();
                }
            }
            if (stack.Count > 0) { errorAt = stack.Peek() + 1; return false; }
            return true;
        }

        /// <summary>
        /// It returns true when the field should go to a math parser. It returns false for a plain
        /// value, which may come back with its parentheses stripped.
        /// </summary>
        private bool GoForEval(string StrExp, out string NewExpression)
        {
            bool FindMath = false;
            int errorindic = 0;

            #region DNM HATA DUZELTME
            // Signs are collapsed in this order: "2+-1" becomes "2-1", and "5--3" becomes "5+3".
            do StrExp = StrExp.Replace("+-", "-"); while (StrExp.Contains("+-"));
            do StrExp = StrExp.Replace("-+", "-"); while (StrExp.Contains("-+"));
            do StrExp = StrExp.Replace("--", "+"); while (StrExp.Contains("--"));
            #endregion DNM HATA DUZELTME

            bool BalancedParentheses = AreParenthesesBalanced(StrExp, out errorindic);
            // '+', '*' or '/' count as math only with balanced parentheses. An unbalanced "(1+2"
            // falls through to the parentheses branch, comes back unchanged and returns false, and
            // the caller's conversion then leaves it as text.
            if (StrExp.Contains(@"+") && BalancedParentheses != false)
            {
                FindMath = true;
            }
            else if (StrExp.Contains(@"*") && BalancedParentheses != false)
            {
                FindMath = true;
            }
            else if (StrExp.Contains(@"/") && BalancedParentheses != false)
            {
                FindMath = true;
            }
            else if (StrExp.Contains(@"-"))
            {
                string Strwithoutparan = StrExp.Replace(@"(", "").Replace(@")", "");
                string[] minusparts = strisl1.SplitByString(Strwithoutparan, @"-");
                // A single leading minus followed by a number is a plain negative value: "(-4.5)"
                // comes back as "-4.5" with false.
                if ((minusparts.Length == 2) && ( minusparts[0] == ""  && IsNumber(minusparts[1])))
                {
                    StrExp = Strwithoutparan;
                    FindMath = false;
                }
                else
                {
                    if (BalancedParentheses)
                    {
                        FindMath = true;
                    }
                    else
                    {
                        // An unbalanced expression with '-' is still sent to evaluation, but with
                        // every parenthesis removed.
                        StrExp = Strwithoutparan;
                        FindMath = true;
                    }
                }
            }
            else if (StrExp.Contains(@"(") || StrExp.Contains(@")"))
            {
                string worspecial = StrExp.Replace(@"(", "").Replace(@")", "");
                // A number wrapped only in parentheses is unwrapped: "(7)" comes back as "7" with
                // false. Unbalanced text that is not numeric stays unchanged and returns false.
                if (IsNumber(worspecial))
                {
                    StrExp = worspecial;
                    FindMath = false;
                }
                else
                {
                    if (BalancedParentheses)
                    {
                        FindMath = true;
                    }
                }
            }
            NewExpression = StrExp;
            return FindMath;
        }
        #endregion


        #endregion BTN ILGILI
    }
}
