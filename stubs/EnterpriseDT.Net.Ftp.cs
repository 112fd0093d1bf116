// Stand-in for EnterpriseDT.Net.Ftp (the edtFTPnet library), which cannot be had here. Only the
// event arguments type src/MainForm.ReportFillTimersFrequency.cs reads.
namespace EnterpriseDT.Net.Ftp
{
    public class BytesTransferredEventArgs : System.EventArgs
    {
        public long ByteCount { get; set; }
    }
}
