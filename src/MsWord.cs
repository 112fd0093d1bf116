using System;
using Microsoft.Office.Interop.Word;


namespace DalviVik
{
    /// <summary>
    /// Merges Word files through COM automation; a Word installation is needed.
    /// </summary>
    public class MsWord
    {
        private const string defaultWordDocumentTemplate = "Normal.dot";

        public void Merge(string[] filesToMerge, string outputFilename, bool insertPageBreaks)
        {
            Merge(filesToMerge, outputFilename, insertPageBreaks, defaultWordDocumentTemplate);
        }

        /// <summary>
        /// Inserts the files in the given order into one new document and saves it. A page break
        /// goes between files but never after the last one. documentTemplate is not used. An empty
        /// array saves an empty document.
        /// </summary>
        public static void Merge(string[] filesToMerge, string outputFilename, bool insertPageBreaks, string documentTemplate)
        {
            object missing = System.Type.Missing;
            object pageBreak = Microsoft.Office.Interop.Word.WdBreakType.wdPageBreak;
            object doNotSave = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            object outputFileName = outputFilename;

            Microsoft.Office.Interop.Word._Application oWord;
            oWord = new Microsoft.Office.Interop.Word.Application();
            Microsoft.Office.Interop.Word._Document oDoc;

            try
            {
                oDoc = oWord.Documents.Add(ref missing, ref missing, ref missing, ref missing);

                oDoc.Paragraphs.Format.LineSpacing = 1.0f;
                oDoc.Paragraphs.Format.SpaceAfter = 0.0f;
                oDoc.Paragraphs.Format.SpaceBefore = 0.0f;
                oDoc.Paragraphs.Format.LeftIndent = 0.0f;
                oDoc.Paragraphs.Format.RightIndent = 0.0f;

                // 28.34 points is about 1 cm on every side.
                oDoc.PageSetup.BottomMargin = 28.34f;
                oDoc.PageSetup.TopMargin = 28.34f;
                oDoc.PageSetup.LeftMargin = 28.34f;
                oDoc.PageSetup.RightMargin = 28.34f;

                oDoc.PageSetup.PageHeight = 1050.0f;
                oDoc.PageSetup.PageWidth = 615.0f;

                Microsoft.Office.Interop.Word.Selection oSelection = oWord.Selection;
                int fileCount = filesToMerge.Length;
                int fileIndex = 0;
                foreach (string file in filesToMerge)
                {
                    fileIndex++;
                    oSelection.InsertFile(file, ref missing, ref missing, ref missing, ref missing);
                    if (fileIndex < fileCount)
                    {
                        if (insertPageBreaks)
                        {
                            oSelection.InsertBreak(ref pageBreak);
                        }
                    }
                }

                oDoc.SaveAs(ref outputFileName, ref missing, ref missing, ref missing, ref missing,
                            ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                            ref missing, ref missing, ref missing, ref missing, ref missing);
                oDoc = null;
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                // Word is quit even when a step throws, without a save prompt for a document left
                // unsaved, so no hidden Word process is left running.
                oWord.Quit(ref doNotSave, ref missing, ref missing);
            }
        }

    }
}
