namespace DalviVik
{
	partial class MainForm
	{
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					notifyIcon1.Dispose();
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
