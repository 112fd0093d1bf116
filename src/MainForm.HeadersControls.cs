/*
 * Drives the header-file editor, the file-list grid and a set of other settings-page events on the
 * main form. A header file's path is built from the tb_HamVeri folder, a HEADERS subfolder and the
 * combo selections, matched against rows of dgv_Uc and dgv_VeriTuru. BaslikYukle loads that file
 * into rtb_Baslik and bt_BaslikSakla writes it back. The dgv_DosyaListesi row last entered is kept
 * in SELECTEDDATAIND4. Its VeriListesi cell holds a data line and a decimal-place pattern joined
 * by '|', which two rich text boxes edit and write back on every change, and
 * CHECKBUTUNLESTIRMELINE cleans that line against dgv_Butunlestirme. Other handlers lock controls,
 * pick the I/O encoding, check e-mail fields, clear a day's folders and handle holiday rows.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;

namespace DalviVik
{

	public partial class MainForm
	{
		/// <summary>
		/// Reloads only when the index really changed. rtb_Baslik is cleared first because
		/// BaslikYukle returns without touching the box when no path can be built, which would
		/// otherwise leave the previous node's text on screen.
		/// </summary>
		void cb_BaslikUc_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SELECTEDBASLIKUCID != cb_BaslikUc.SelectedIndex)
			{
				SELECTEDBASLIKUCID = cb_BaslikUc.SelectedIndex;
				rtb_Baslik.Clear();
				BaslikYukle();
			}
			// Clear and LoadFile raise rtb_Baslik_TextChanged, which shows lb_BaslikSakla, so it
			// is hidden again after any programmatic load.
			lb_BaslikSakla.Visible = false;
		}
		
		/// <summary>
		/// Unlike the node handler, this does not clear rtb_Baslik, so if no path can be built the
		/// old text stays.
		/// </summary>
		void cb_BaslikVeriTuru_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SELECTEDBASLIKVERITURUID != cb_BaslikVeriTuru.SelectedIndex)
			{
				SELECTEDBASLIKVERITURUID = cb_BaslikVeriTuru.SelectedIndex;
				BaslikYukle();
			}
			lb_BaslikSakla.Visible = false;
		}
		
		
		/// <summary>
		/// Returns the header file path for the current selections, or the sentinel "-999" when it
		/// cannot be built; every caller checks for that sentinel. Indices up to and including
		/// BaslikCount need both a node and a data type. For example, tb_HamVeri "C:\data", Kis
		/// "AB" and UNIQUEID "7" give "C:\data\HEADERS\head_AB_7.txt".
		/// </summary>
		public string BASLIKADI ()
		{
			string UNIQUEIDADI = "";
			string KISKODUADI = "";
			int i,j;
			string dosyaadi;
			
			// An index of -1 also passes this test and is then turned away by the stored-index
			// checks below.
			if (cb_BaslikUc.SelectedIndex <= BaslikCount)
			{
				if (SELECTEDBASLIKUCID < 0)
				{
					return "-999";
				}
				if (SELECTEDBASLIKVERITURUID < 0)
				{
					return "-999";
				}
				// Matching is on the displayed UcAdi text, and the first matching row wins if
				// names repeat.
				for(i = 0; i < dgv_Uc.RowCount; i++)
				{
					if (dgv_Uc.Rows[i].Cells["UcAdi"].Value.ToString() == cb_BaslikUc.SelectedItem.ToString())
					{
						UNIQUEIDADI = dgv_Uc.Rows[i].Cells["UNIQUEID"].Value.ToString();
						break;
					}
				}
				// break leaves i below RowCount, so reaching RowCount means no row matched.
				if (i >= dgv_Uc.RowCount)
				{
					return "-999";
				}
				for(j = 0; j < dgv_VeriTuru.RowCount; j++)
				{
					if (dgv_VeriTuru.Rows[j].Cells["Ad"].Value.ToString() == cb_BaslikVeriTuru.SelectedItem.ToString())
					{
						KISKODUADI = dgv_VeriTuru.Rows[j].Cells["Kis"].Value.ToString();
						break;
					}
				}
				
				if (j >= dgv_VeriTuru.RowCount)
				{
					return "-999";
				}
				
				dosyaadi = tb_HamVeri.Text + "\\HEADERS\\head_" + KISKODUADI + "_" + UNIQUEIDADI + ".txt";
				
				return dosyaadi;
			}
			else
			{
				// Entries above BaslikCount use their own text as the name, e.g. item "X" gives
				// "...\HEADERS\head_X.txt". This is the same head_ + name form that
				// dgv_DosyaListesi_CellEndEdit renames.
				return tb_HamVeri.Text + "\\HEADERS\\head_" + cb_BaslikUc.SelectedItem.ToString() + ".txt";
			}
		}
		
		/// <summary>
		/// Sets which header controls are usable for the current selection, then loads the matching
		/// file. The data type combo and the template button only apply to entries up to
		/// BaslikCount; entries above it can be saved but have no data type.
		/// </summary>
		void BaslikYukle()
		{
			if (cb_BaslikUc.SelectedIndex >= 0)
			{
				if (cb_BaslikUc.SelectedIndex <= BaslikCount)
				{
					cb_BaslikVeriTuru.Enabled = true;
					if (cb_BaslikVeriTuru.SelectedIndex >= 0)
					{
						bt_BaslikSakla.Enabled = true;
						bt_BaslikSablonYukle.Enabled = true;
					}
					else
					{
						bt_BaslikSakla.Enabled = false;
						bt_BaslikSablonYukle.Enabled = false;
					}
				}
				else
				{
					bt_BaslikSakla.Enabled = true;
					cb_BaslikVeriTuru.Enabled = false;
					bt_BaslikSablonYukle.Enabled = false;
				}
			}
			else
			{
				cb_BaslikVeriTuru.Enabled = false;
				bt_BaslikSakla.Enabled = false;
				bt_BaslikSablonYukle.Enabled = false;
			}
			
			string dosyaadi = BASLIKADI ();
			if (dosyaadi == "-999")
			{
				return;
			}
			
			// The button colour signals whether the header exists: green after loading it as plain
			// text, red with an empty editor when it is missing.
			if (File.Exists(dosyaadi))
			{
				rtb_Baslik.LoadFile(dosyaadi, RichTextBoxStreamType.PlainText);
				bt_BaslikExists.BackColor = Color.LimeGreen;
			}
			else
			{
				bt_BaslikExists.BackColor = Color.Red;
				rtb_Baslik.Clear();
			}
		}
		/// <summary>
		/// Saves rtb_Baslik as plain text to the path from BASLIKADI, after calling CreateDirectory
		/// on the HEADERS folder.
		/// </summary>
		void bt_BaslikSakla_Click(object sender, EventArgs e)
		{
			string dosyaadi = BASLIKADI ();
			if (dosyaadi == "-999")
			{
				return;
			}
			
			DirectoryInfo di = new DirectoryInfo (tb_HamVeri.Text + "\\HEADERS");
			di.CreateDirectory ();
			rtb_Baslik.SaveFile(dosyaadi, RichTextBoxStreamType.PlainText);
			// Reloading afterwards turns bt_BaslikExists green and, through TextChanged, would
			// show lb_BaslikSakla again, hence the hide on the next line.
			BaslikYukle();
			lb_BaslikSakla.Visible = false;
		}
		/// <summary>
		/// Fills rtb_Baslik from a template for the selected data type but does not save it; the
		/// user still has to press bt_BaslikSakla.
		/// </summary>
		void bt_BaslikSablonYukle_Click(object sender, EventArgs e)
		{
			string KISKODUADI = "";
			if (cb_BaslikVeriTuru.SelectedIndex < 0)
			{
				return;
			}
			// If no row matches, KISKODUADI stays empty and the names below become "sablon_.txt".
			for (int i = 0; i < dgv_VeriTuru.RowCount; i++)
			{
				if (dgv_VeriTuru.Rows[i].Cells["Ad"].Value.ToString() == cb_BaslikVeriTuru.SelectedItem.ToString())
				{
					KISKODUADI = dgv_VeriTuru.Rows[i].Cells["Kis"].Value.ToString();
					break;
				}
			}
			
			// The copy under tb_HamVeri's HEADERS folder takes priority. The second name is
			// relative, so it resolves against the process working directory. If neither file
			// exists the editor text is left unchanged.
			string dosyaadi = tb_HamVeri.Text + "\\HEADERS\\sablon_" + KISKODUADI + ".txt";
			string defaultdosyaadi = "sablon_" + KISKODUADI + ".txt";
			
			if (File.Exists(dosyaadi))
			{
				rtb_Baslik.LoadFile(dosyaadi, RichTextBoxStreamType.PlainText);
			}
			else
			{
				if (File.Exists(defaultdosyaadi))
				{
					rtb_Baslik.LoadFile(defaultdosyaadi, RichTextBoxStreamType.PlainText);
				}
			}
			lb_BaslikSakla.Visible = false;
		}
		
		
		/// <summary>
		/// Passing true unlocks editing and false locks it. Grids and text boxes flip ReadOnly
		/// instead of Enabled, and bt_durdur gets the opposite state so it is usable only while
		/// everything else is locked.
		/// </summary>
		void CHANGESTATUSOFCONTROLS(bool controlstatus)
		{
			dgv_Uc.ReadOnly = !controlstatus;
			lb_Veri.Enabled = controlstatus;
			dgv_Veri.ReadOnly = !controlstatus;
			gb_VeriTabani.Enabled = controlstatus;
			gb_Arsiv.Enabled = controlstatus;
			gb_ProgramAyarlari.Enabled = controlstatus;
			gb_TatilModu.Enabled = controlstatus;
			gb_NormalIslemModu.Enabled = controlstatus;
			gb_YogunIslemModu.Enabled = controlstatus;
			gb_Frekans.Enabled = controlstatus;
			gb_Proxy.Enabled = controlstatus;
			gb_AtomSaati.Enabled = controlstatus;
			gb_FTPAyarlari.Enabled = controlstatus;
			gb_Rapor.Enabled = controlstatus;
			gb_SMTPAyarlari.Enabled = controlstatus;
			gb_Yontem.Enabled = controlstatus;
			dgv_EPosta.ReadOnly = !controlstatus;
			bt_VeriYukari.Enabled = controlstatus;
			bt_VeriAsagi.Enabled = controlstatus;
			bt_EPostaEkle.Enabled = controlstatus;
			bt_EPostaSil.Enabled = controlstatus;
			dgv_FK.ReadOnly = !controlstatus;
			dgv_VeriTuru.ReadOnly = !controlstatus;
			dgv_Butunlestirme.ReadOnly = !controlstatus;
			dgv_DosyaListesi.ReadOnly = !controlstatus;
			rtb_VeriSatiri.ReadOnly = !controlstatus;
			rtb_ButunlestirmeMesaj.ReadOnly = !controlstatus;
			rtb_Baslik.ReadOnly = !controlstatus;
			
			cb_BaslikUc.Enabled = controlstatus;
			cb_BaslikVeriTuru.Enabled = controlstatus;
			
			bt_FKYukari.Enabled = controlstatus;
			bt_FKAsagi.Enabled = controlstatus;
			bt_FKEkle.Enabled = controlstatus;
			bt_FKSil.Enabled = controlstatus;
			bt_VeriTuruEkle.Enabled = controlstatus;
			bt_DLEkle.Enabled = controlstatus;
			bt_DLSil.Enabled = controlstatus;
			bt_VeriTuruSil.Enabled = controlstatus;
			gb_Raporlama.Enabled = controlstatus;
			gb_VeriDoldurma.Enabled = controlstatus;
			
			bt_sakla.Enabled = controlstatus;
			bt_otomatik.Enabled = controlstatus;
			bt_durdur.Enabled = !controlstatus;
			bt_Manual.Enabled = controlstatus;
			bt_Temizle.Enabled = controlstatus;
			bt_kapat.Enabled = controlstatus;
			
			dateTimePicker1.Enabled = controlstatus;
			tb_SunucuDelayTime.Enabled = controlstatus;
			cb_ButunlestirmeAktif.Enabled = controlstatus;
			bt_Kontrol.Enabled = controlstatus;
			cb_BaslikUc.Enabled = controlstatus;
			cb_BaslikVeriTuru.Enabled = controlstatus;
			// These two buttons are set here regardless of the current combo selections; only
			// BaslikYukle narrows them by selection.
			bt_BaslikSakla.Enabled = controlstatus;
			bt_BaslikSablonYukle.Enabled = controlstatus;
		}
		
		
		
		/// <summary>
		/// Maps the combo text to a System.Text.Encoding and stores it in IOEnc. Any text not
		/// listed falls back to Encoding.Default, the same as choosing "Default".
		/// </summary>
		void cb_IOEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			string EncodingSelection = cb_IOEncoding.SelectedItem.ToString ();
			if (EncodingSelection == "ASCII")
			{
				IOEnc = Encoding.ASCII;
			}
			else if (EncodingSelection == "BigEndianUnicode")
			{
				IOEnc = Encoding.BigEndianUnicode;
			}
			else if (EncodingSelection == "Default")
			{
				IOEnc = Encoding.Default;
			}
			else if (EncodingSelection == "Unicode")
			{
				IOEnc = Encoding.Unicode;
			}
			else if (EncodingSelection == "UTF32")
			{
				IOEnc = Encoding.UTF32;
			}
			else if (EncodingSelection == "UTF7")
			{
				IOEnc = Encoding.UTF7;
			}
			else if (EncodingSelection == "UTF8")
			{
				IOEnc = Encoding.UTF8;
			}
			else
			{
				IOEnc = Encoding.Default;
			}
		}
		
		
		/// <summary>
		/// Keeps the FKVeri value from before an edit of column 0 starts, so the old value is still
		/// available after the cell changes.
		/// </summary>
		void dgv_FK_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (e.ColumnIndex == 0)
			{
				VeriTipiChangingValue =  dgv_FK.Rows[e.RowIndex].Cells["FKVeri"].Value.ToString();
			}
		}
		
		
		/// <summary>
		/// A new row gets five cell values, the last being the text "false". Its first cell is then
		/// selected so the user lands on the added row.
		/// </summary>
		void bt_DLEkle_Click(object sender, EventArgs e)
		{
			string[] addrow =  { "Yeni_Dosya_Adı", "", "", "AAAA;AAAB", "false" };
			dgv_DosyaListesi.Rows.Add(addrow);
			dgv_DosyaListesi.Refresh();
			dgv_DosyaListesi.Rows[dgv_DosyaListesi.RowCount - 1].Cells[0].Selected = true;
		}
		/// <summary>
		/// Refuses to remove the last remaining row and asks twice before deleting. The previous
		/// row is selected before RemoveAt so the selection stays in the grid. DOLDURCBBASLIKUC
		/// runs even when nothing was deleted.
		/// </summary>
		void bt_DLSil_Click(object sender, EventArgs e)
		{
			int index = SELECTEDDATAIND4;
			if ((index == 0) && (dgv_DosyaListesi.Rows.Count == 1))
			{
				MessageBox.Show ("En Az 1 Dosya Satırı Bulunmalı. Silme İşlemi Gerçekleştirilemez!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				DialogResult confirmdelete = MessageBox.Show ("Seçili Satırdaki Dosya Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Veriler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...","DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
				if(confirmdelete== DialogResult.Yes)
				{
					DialogResult reconfirmdelete = MessageBox.Show ("Lütfen Silme İşlemini Yeniden Onaylayınız...","DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
					if(reconfirmdelete== DialogResult.Yes)
					{
						dgv_DosyaListesi.Rows[index].Cells[0].Selected = false;
						if (index > 0)
						{
							dgv_DosyaListesi.Rows[index-1].Cells[0].Selected = true;
						}
						dgv_DosyaListesi.Rows.RemoveAt(index);
					}
				}
			}
			DOLDURCBBASLIKUC();
		}
		void dgv_DosyaListesi_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Must be stored first: setting the two rich text boxes below fires their TextChanged
			// handlers, which write into the row at SELECTEDDATAIND4.
			SELECTEDDATAIND4 = e.RowIndex;
			// Kept so that dgv_DosyaListesi_CellEndEdit can still find the old header name after
			// the user renames the file.
			CurrentHeaderFileName = dgv_DosyaListesi.Rows[e.RowIndex].Cells["DosyaAdi"].Value.ToString();
			string intverisatiri = dgv_DosyaListesi.Rows[e.RowIndex].Cells["VeriListesi"].Value.ToString();
			string[] strverisplit = intverisatiri.Split ('|');
			if (strverisplit.Length == 0)
			{
				rtb_VeriSatiri.Text = "";
				rtb_OndalikHaneDuzeni.Text = "";
			}
			else if (strverisplit.Length == 1)
			{
				// With no '|' part there is no pattern, so every field gets the default of 3.
				rtb_VeriSatiri.Text  = strverisplit [0];
				rtb_OndalikHaneDuzeni.Text = OndalikHaneDuzenle(strverisplit[0], "");
			}
			else
			{
				rtb_VeriSatiri.Text = strverisplit [0];
				// For example "A;B|2" shows "A;B" and the pattern "2;3": the second field has no
				// entry and gets the default.
				rtb_OndalikHaneDuzeni.Text = OndalikHaneDuzenle(strverisplit[0],strverisplit [1]);
			}
		}
		
		/// <summary>
		/// Builds one decimal-place count per ';'-separated field of the data line. Negative
		/// entries become positive through Math.Abs, while missing or non-numeric entries become 3,
		/// and extra entries beyond the field count are dropped. For example, "A;B;C" with "1;-2;x"
		/// gives "1;2;3".
		/// </summary>
		string OndalikHaneDuzenle(string intverisatiri,string intveriduzeni)
		{
			char[] charsToTrim = { ';' };
			string tmpOndalikHaneDuzeni = "";
			// Replace makes a single pass, so ";;;" only shrinks to ";;".
			intveriduzeni = intveriduzeni.Replace(";;",";");
			string[] strverisatirisplit = intverisatiri.Split (';');
			string[] strveriduzenisplit = intveriduzeni.Split (';');
			// An empty pattern gives 3 for every field, e.g. three fields give "3;3;3". An empty
			// data line still splits into one field and gives "3".
			if (intveriduzeni == "")
			{
				for (int j = 0; j < strverisatirisplit.Length; j++)
				{
					tmpOndalikHaneDuzeni += "3;";
				}
			}
			else if (strverisatirisplit.Length != strveriduzenisplit.Length)
			{
				for (int j = 0; j < strverisatirisplit.Length; j++)
				{
					try
					{
						// An index past the end of the pattern throws and is caught below, which
						// is how shorter patterns get padded with 3.
						tmpOndalikHaneDuzeni += Math.Abs(Convert.ToInt32(strveriduzenisplit[j])).ToString() + ";";
					}
					catch
					{
						tmpOndalikHaneDuzeni += "3;";
					}
				}
			}
			else if (strverisatirisplit.Length == strveriduzenisplit.Length)
			{
				for (int j = 0; j < strverisatirisplit.Length; j++)
				{
					try
					{
						tmpOndalikHaneDuzeni += Math.Abs(Convert.ToInt32(strveriduzenisplit[j])).ToString() + ";";
					}
					catch
					{
						tmpOndalikHaneDuzeni += "3;";
					}
				}
			}
			// Drops line breaks and every trailing ';' left by the loop.
			tmpOndalikHaneDuzeni = tmpOndalikHaneDuzeni.Replace("\r\n", "");
			tmpOndalikHaneDuzeni = tmpOndalikHaneDuzeni.Trim ();
			tmpOndalikHaneDuzeni = tmpOndalikHaneDuzeni.TrimEnd(charsToTrim);
			return tmpOndalikHaneDuzeni;
		}
		
		/// <summary>
		/// Compares only the number of ';'-separated pieces, not their contents: "A;B" with "1;2"
		/// is balanced, "A;B" with "1" is not.
		/// </summary>
		bool OndalikHaneDengede(string intverisatiri,string intveriduzeni)
		{
			string[] strverisatirisplit = intverisatiri.Split (';');
			string[] strveriduzenisplit = intveriduzeni.Split (';');
			if (strverisatirisplit.Length == strveriduzenisplit.Length)
			{
				return true;
			}
			return false;
		}
		
		void rtb_VeriSatiri_TextChanged(object sender, EventArgs e)
		{
			// Stores the edited line back into the selected row in the same "data|pattern" form
			// that RowEnter splits, with CRLF pairs removed from both parts.
			dgv_DosyaListesi.Rows[SELECTEDDATAIND4].Cells["VeriListesi"].Value = rtb_VeriSatiri.Text.Replace ("\r\n", "") + "|" + rtb_OndalikHaneDuzeni.Text.Replace ("\r\n", "");
		}
		
		void dgv_VeriTuru_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (e.ColumnIndex == 1)
			{
				// Keeps the kis value from before an edit of column 1 starts.
				FKTipiChangingValue =  dgv_VeriTuru.Rows[e.RowIndex].Cells["kis"].Value.ToString();
			}
		}
		/// <summary>
		/// When a file name in column 0 changes, the matching head_&lt;name&gt;.txt header is moved
		/// to the new name. Any exception is swallowed, so the cell edit stands even if the move
		/// fails. CurrentHeaderFileName is not changed here; it is only set on RowEnter.
		/// </summary>
		void dgv_DosyaListesi_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 0)
			{
				string oldfilename = CurrentHeaderFileName;
				string newfilename = dgv_DosyaListesi.Rows[e.RowIndex].Cells["DosyaAdi"].Value.ToString ();
				if (newfilename != oldfilename)
				{
					oldfilename = tb_HamVeri.Text + "\\HEADERS\\head_" + oldfilename +  ".txt";
					newfilename = tb_HamVeri.Text + "\\HEADERS\\head_" + newfilename +  ".txt";
					DirectoryInfo di = new DirectoryInfo (tb_HamVeri.Text + "\\HEADERS");
					di.CreateDirectory ();
					try
					{
						if (File.Exists(oldfilename))
						{
							MoveWithReplace(oldfilename, newfilename);
						}
					}
					catch
					{
					}
				}
				DOLDURCBBASLIKUC();
			}
		}
		/// <summary>
		/// Cleans the data line of the selected file row and reports every change in
		/// rtb_ButunlestirmeMesaj, then writes the line and a recomputed pattern back. Whitespace
		/// and trailing operator or separator characters are trimmed before and after the per-rule
		/// removals.
		/// </summary>
		void CHECKBUTUNLESTIRMELINE()
		{
			char[] charsToTrim = { ';', '+', '-', '/', '*' };
			string intverisatiri = rtb_VeriSatiri.Text;
			intverisatiri = intverisatiri.Trim ();
			intverisatiri = intverisatiri.TrimEnd(charsToTrim);
			int i = 0;
			rtb_ButunlestirmeMesaj.Text = "HATA MEJASI:   ";
			for(i = 0; i < dgv_Butunlestirme.RowCount; i++)
			{
				string VeriTuru = dgv_Butunlestirme.Rows[i].Cells["BTTur"].Value.ToString();
				string secilenveriturusekli = dgv_DosyaListesi.Rows[SELECTEDDATAIND4].Cells["DLVeriTuru"].Value.ToString();
				string VeriID = dgv_Butunlestirme.Rows[i].Cells["BTVeriID"].Value.ToString();
				
				// Contains is a substring test, so a selected type "AB" also counts as included in
				// a BTTur of "XABY".
				bool Veri1Xi2YeDahilmi = VeriTuru.Contains(secilenveriturusekli);
				
				// The node row comes from the text after the last "_UC" minus one, e.g. "X_UC3"
				// selects dgv_Uc row 2; a non-numeric tail makes Convert.ToInt16 throw.
				string[] KisimVeriAdi = strisl1.SplitByString(dgv_Butunlestirme.Rows[i].Cells["BTVeriAdi"].Value.ToString(), "_UC");
				int Veri1AdiUcID = Convert.ToInt16(KisimVeriAdi[KisimVeriAdi.Length - 1]) - 1;
				
				string bloktipi = dgv_DosyaListesi.Rows[SELECTEDDATAIND4].Cells["DLBlokTuru"].Value.ToString();
				string ucadi = dgv_Uc.Rows[Veri1AdiUcID].Cells["UcKisaAdi"].Value.ToString();
				
				// An ID whose data type does not fit the row, or whose node short name differs
				// from the row's block type, has every occurrence removed. A note is added only
				// when something was actually removed.
				if (!Veri1Xi2YeDahilmi)
				{
					string newstring = intverisatiri.Replace(VeriID,"");
					if (intverisatiri != newstring)
					{
						rtb_ButunlestirmeMesaj.Text += VeriID + " " + VeriTuru + " veri türü olduğundan kaldırıldı;" + "   ";
					}
					intverisatiri = newstring;
				}
				if (bloktipi != ucadi)
				{
					string newstring = intverisatiri.Replace(VeriID,"");
					if (intverisatiri != newstring)
					{
						rtb_ButunlestirmeMesaj.Text += VeriID + " " + bloktipi + " blok türü olduğundan kaldırıldı;" + "   ";
					}
					intverisatiri = newstring;
				}
			}
			intverisatiri = intverisatiri.TrimEnd(charsToTrim);
			// Several passes are needed because one rule can create a pair that an earlier rule
			// handles. For example, "A+*-B" becomes "A+-B" in the first pass and "A-B" in the
			// second, and "A+-;B" becomes "A-;B" and then "A;B" within one pass.
			for (i = 0; i < 5; i++)
			{
				while (intverisatiri.Contains("**"))
				{
					intverisatiri = intverisatiri.Replace("**", "*");
				}
				while (intverisatiri.Contains("++"))
				{
					intverisatiri = intverisatiri.Replace("++", "+");
				}
				while (intverisatiri.Contains("--"))
				{
					intverisatiri = intverisatiri.Replace("--", "+");
				}
				while (intverisatiri.Contains("+-"))
				{
					intverisatiri = intverisatiri.Replace("+-", "-");
				}
				while (intverisatiri.Contains("//"))
				{
					intverisatiri = intverisatiri.Replace("//", "/");
				}
				while (intverisatiri.Contains(";;"))
				{
					intverisatiri = intverisatiri.Replace(";;", ";");
				}
				while (intverisatiri.Contains("+;"))
				{
					intverisatiri = intverisatiri.Replace("+;", ";");
				}
				while (intverisatiri.Contains("-;"))
				{
					intverisatiri = intverisatiri.Replace("-;", ";");
				}
				while (intverisatiri.Contains("*;"))
				{
					intverisatiri = intverisatiri.Replace("*;", ";");
				}
				while (intverisatiri.Contains("/;"))
				{
					intverisatiri = intverisatiri.Replace("/;", ";");
				}
				while (intverisatiri.Contains(";+"))
				{
					intverisatiri = intverisatiri.Replace(";+", ";");
				}
				while (intverisatiri.Contains(";*"))
				{
					intverisatiri = intverisatiri.Replace(";*", ";");
				}
				while (intverisatiri.Contains(";/"))
				{
					intverisatiri = intverisatiri.Replace(";/", ";");
				}
				while (intverisatiri.Contains("+*"))
				{
					intverisatiri = intverisatiri.Replace("+*", "+");
				}
				while (intverisatiri.Contains("-*"))
				{
					intverisatiri = intverisatiri.Replace("-*", "-");
				}
				while (intverisatiri.Contains("/*"))
				{
					intverisatiri = intverisatiri.Replace("/*", "/");
				}
				while (intverisatiri.Contains("*+"))
				{
					intverisatiri = intverisatiri.Replace("*+", "*");
				}
				while (intverisatiri.Contains("*/"))
				{
					intverisatiri = intverisatiri.Replace("*/", "*");
				}
				while (intverisatiri.Contains("\r\n"))
				{
					intverisatiri = intverisatiri.Replace("\r\n", "");
				}
			}
			
			// The character position reported by AreParenthesesBalanced goes into the message.
			int cursorPosition = -999;
			bool parentcontrol = AreParenthesesBalanced(intverisatiri, out cursorPosition);
			if (parentcontrol == false)
			{
				rtb_ButunlestirmeMesaj.Text += cursorPosition.ToString() + " Nolu Karakterde Bulunan Parantez Örtüşmüyor... Lütfen Kontrol Ediniz...;" + "   ";
			}
			// The message is still just its prefix only when no step above appended a note.
			if (rtb_ButunlestirmeMesaj.Text == "HATA MEJASI:   ")
			{
				rtb_ButunlestirmeMesaj.Text += "Hata Bulunamadı... Veri Listesi Düzgün...";
			}
			rtb_VeriSatiri.Text = intverisatiri;
			// The pattern is recomputed after the line changes so its entry count follows the
			// cleaned field count.
			rtb_OndalikHaneDuzeni.Text = OndalikHaneDuzenle(rtb_VeriSatiri.Text, rtb_OndalikHaneDuzeni.Text);
			dgv_DosyaListesi.Rows[SELECTEDDATAIND4].Cells["VeriListesi"].Value = rtb_VeriSatiri.Text + "|" + rtb_OndalikHaneDuzeni.Text;
		}
		void button1_Click_1(object sender, EventArgs e)
		{
			CHECKBUTUNLESTIRMELINE();
		}
		
		void dgv_Uc_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Column index 22: after UpdateEPostaColumn, any HedefUc entry that CheckEPostaColumn
			// rejects is blanked in every e-mail row.
			if (e.ColumnIndex == 22)
			{
				UpdateEPostaColumn();
				for (int i = 0; i < dgv_EPosta.RowCount; i++)
				{
					bool retvalue = CheckEPostaColumn(dgv_EPosta.Rows[i].Cells["HedefUc"].Value.ToString());
					if (retvalue == false)
					{
						dgv_EPosta.Rows[i].Cells["HedefUc"].Value = "";
					}
				}
			}
			else if (e.ColumnIndex == 2)
			{
				UPDATEBLOKNAMES();
				CHECKBLOKCLEARSTATUS();
				UpdateBlokColumn();
			}
		}
		
		/// <summary>
		/// Expects tb_FileName to have at least three '_'-separated parts, which are passed to
		/// FULLCLEAROPERATION in reverse order.
		/// </summary>
		void bt_Temizle_Click(object sender, EventArgs e)
		{
			DialogResult result = MessageBox.Show (tb_FileName.Text + " Tarihine Ait Bütün Dosyalar Silinecek Ve Durum Bilgileri Sıfırlanacak. Devam Edilmesini İstermisiniz?..","MAESTRO fcmaster", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
			if(result== DialogResult.Yes)
			{
				string[] splitFileName = strisl1.SplitByString(tb_FileName.Text,"_");
				string splitdata0 = splitFileName[0];
				string splitdata1 = splitFileName[1];
				string splitdata2 = splitFileName[2];
				
				FULLCLEAROPERATION(splitdata2, splitdata1, splitdata0);
			}
		}
		
		/// <summary>
		/// Resets the status of every dgv_Uc row to "0" and grey, and deletes the day's work
		/// folder. On success it rebuilds the status file; on failure it stops at the failing row,
		/// leaving later rows' status untouched.
		/// </summary>
		void FULLCLEAROPERATION(string splitdata2, string splitdata1, string splitdata0)
		{
			
			bool completely = false;
			string errcode = "";
			for (int i = 0; i < dgv_Uc.RowCount; i++)
			{
				STATUSINFO[i] = "0";
				dgv_Uc.Rows[i].Cells["DownloadStatus1"].Style.BackColor = Color.LightGray;
				REFRESHPAGE();
				
				// The folder does not depend on i, so it is deleted on the first pass and later
				// passes only reset statuses. splitdata1 selects a month-name entry, e.g. "3"
				// picks aylar[2].
				string workfolder = tb_HamVeri.Text  + "\\" + splitdata2 + "\\" + splitdata1 + "_" + aylar[Convert.ToInt16(splitdata1) - 1] + "\\" + splitdata0 + "\\";
				
				try
				{
					if (Directory.Exists(workfolder))
					{
						Directory.Delete(workfolder, true);
					}
					pl_Frekans.BackColor = Color.LightGray;
					pl_Frekans2.BackColor = Color.LightGray;
					completely = true;
				}
				catch (Exception e1)
				{
					completely = false;
					errcode = e1.Message.ToString();
				}
				if (completely == false)
				{
					break;
				}
			}
			if (completely)
			{
				CreateStatusFile(splitdata2, splitdata1, splitdata0);
				WriteStatusInfo(splitdata2, splitdata1, splitdata0);
				MessageBox.Show ("Sıfırlanma İşlemi Başarıyla Tamamlandı. " + tb_FileName.Text + " Tarihi İçin Ayarları Yenileyerek Yeniden İşlem Yapınız!...", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				tb_Message.Text = errcode;
				tb_Message.BackColor = Color.Red;
				tb_Message.ForeColor = Color.White;
				tb_Message.Refresh ();
				// Sleep blocks the UI thread, so the red error stays visible for five seconds
				// before the colours reset and the message box appears.
				System.Threading.Thread.Sleep(5000);
				tb_Message.BackColor = Color.White;
				tb_Message.ForeColor = Color.Black;
				tb_Message.Refresh ();
				MessageBox.Show ("Sıfırlanma İşlemi Bazarısız!... HATA MESAJI: " + errcode + "... Lütfen Biraz Bekleyip Tekrar Deneyiniz...)", "DalviVik", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		/// <summary>
		/// An empty grid gives a row of beeps and returns. Otherwise, after two confirmations, the
		/// value in column 0 of the selected row is passed to TATILGUNLERISIL and the selection
		/// moves to the previous row.
		/// </summary>
		void bt_gunsil_Click(object sender, EventArgs e)
		{
			int index = SELECTEDTATILGUNUIND;
			if (dgv_TatilGunleri.Rows.Count == 0)
			{
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				return;
			}
			DialogResult confirmdelete = MessageBox.Show ("Seçili Satırdaki Gün Bilgileri Silinecektir. Bu İşlemde Geri Dönüş Yoktur. Silinen Veriler Kaybolacaktır!... Silme İşlemine Devam Etmek İstiyormusunuz?...","DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
			if(confirmdelete== DialogResult.Yes)
			{
				DialogResult reconfirmdelete = MessageBox.Show ("Lütfen Silme İşlemini Yeniden Onaylayınız...","DalviVik", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
				if(reconfirmdelete== DialogResult.Yes)
				{
					dgv_TatilGunleri.Rows[index].Cells[0].Selected = false;
					TATILGUNLERISIL (dgv_TatilGunleri.Rows[index].Cells[0].Value.ToString());
					if (index > 0)
					{
						dgv_TatilGunleri.Rows[index - 1].Cells[0].Selected = true;
					}
				}
			}
		}
		
		void dgv_TatilGunleri_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			SELECTEDTATILGUNUIND = e.RowIndex;
		}
		/// <summary>
		/// Stops timer4 and clears every mode and timer-init flag before TATILGUNLERIPROCEED runs.
		/// Refresh forces each tab switch to paint before and after that call.
		/// </summary>
		void bt_Islem_Click(object sender, EventArgs e)
		{
			if (dgv_TatilGunleri.Rows.Count == 0)
			{
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				System.Media.SystemSounds.Beep.Play();
				return;
			}
			tab_FC.SelectedIndex = 0;
			tab_FC.Refresh ();
			timer4.Stop();
			SYSTEMACTIVE = false;
			NORMALISLEMACTIVE = false;
			YOGUNISLEMACTIVE = false;
			TIMERINIT = false;
			YOGUNTIMERINIT = false;
			TATILGUNLERIPROCEED();
			tab_FC.SelectedIndex = 3;
			tab_FC.Refresh ();
		}
		
		
		/// <summary>
		/// Re-checks every address row, not only the edited cell, and marks invalid ones red.
		/// </summary>
		void dgv_EPosta_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			for (int i = 0; i < dgv_EPosta.RowCount; i++)
			{
				if (IsValidEmail(dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Value.ToString()))
				{
					dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Style.BackColor = Color.White;
				}
				else
				{
					dgv_EPosta.Rows[i].Cells["EPostaAdresi"].Style.BackColor = Color.Red;
				}
			}
		}
		
		/// <summary>
		/// Null is rejected before the regex runs. The pattern must match the whole string: a
		/// quoted or alphanumeric-bounded local part without consecutive dots, then either a
		/// bracketed dotted-number literal or dot-separated labels ending in two to six letters.
		/// </summary>
		public static bool IsValidEmail(string strIn)
		{
			if (strIn == null)
			{
				return false;
			}
			
			// Return true if strIn is in valid e-mail format.
			return Regex.IsMatch(strIn, @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
			
		}
		/// <summary>
		/// This handler and the two below share one rule: a valid address turns the box AliceBlue
		/// and an invalid one turns it red, on every keystroke.
		/// </summary>
		void tb_IKYoneticiAdresi1_TextChanged(object sender, EventArgs e)
		{
			if (IsValidEmail(tb_IKYoneticiAdresi1.Text))
			{
				tb_IKYoneticiAdresi1.BackColor = Color.AliceBlue;
			}
			else
			{
				tb_IKYoneticiAdresi1.BackColor = Color.Red;
			}
		}
		void tb_IKYoneticiAdresi2_TextChanged(object sender, EventArgs e)
		{
			if (IsValidEmail(tb_IKYoneticiAdresi2.Text))
			{
				tb_IKYoneticiAdresi2.BackColor = Color.AliceBlue;
			}
			else
			{
				tb_IKYoneticiAdresi2.BackColor = Color.Red;
			}
		}
		void tb_SMTPEPostaAdresi_TextChanged(object sender, EventArgs e)
		{
			if (IsValidEmail(tb_SMTPEPostaAdresi.Text))
			{
				tb_SMTPEPostaAdresi.BackColor = Color.AliceBlue;
			}
			else
			{
				tb_SMTPEPostaAdresi.BackColor = Color.Red;
			}
		}
		/// <summary>
		/// This handler and the two below all toggle the same tb_Gelistiren box on double-click.
		/// </summary>
		void panel10_DoubleClick(object sender, EventArgs e)
		{
			if (tb_Gelistiren.Visible)
			{
				tb_Gelistiren.Visible = false;
			}
			else
			{
				tb_Gelistiren.Visible = true;
			}
		}
		void lb_HHS_DoubleClick(object sender, EventArgs e)
		{
			if (tb_Gelistiren.Visible)
			{
				tb_Gelistiren.Visible = false;
			}
			else
			{
				tb_Gelistiren.Visible = true;
			}
		}
		void lb_Surum_DoubleClick(object sender, EventArgs e)
		{
			if (tb_Gelistiren.Visible)
			{
				tb_Gelistiren.Visible = false;
			}
			else
			{
				tb_Gelistiren.Visible = true;
			}
		}
		void bt_GotoHTTP_Click(object sender, EventArgs e)
		{
			// Process.Start hands the text to the shell, which opens it with the default handler
			// for that link or path.
			System.Diagnostics.Process.Start(tb_VendorHTTP.Text);
		}
		void rtb_OndalikHaneDuzeni_TextChanged(object sender, EventArgs e)
		{
			// Only the count warning itself is cleared once the counts match, so messages left by
			// CHECKBUTUNLESTIRMELINE survive.
			if (!OndalikHaneDengede(rtb_VeriSatiri.Text, rtb_OndalikHaneDuzeni.Text))
			{
				rtb_ButunlestirmeMesaj.Text = "DİKKAT: Ondalık Hane Düzeni Veri Sayısı İle Uluşmuyor!..";
			}
			else if (rtb_ButunlestirmeMesaj.Text == "DİKKAT: Ondalık Hane Düzeni Veri Sayısı İle Uluşmuyor!..")
			{
				rtb_ButunlestirmeMesaj.Text = "";
			}
			dgv_DosyaListesi.Rows[SELECTEDDATAIND4].Cells["VeriListesi"].Value = rtb_VeriSatiri.Text.Replace ("\r\n", "") + "|" + rtb_OndalikHaneDuzeni.Text.Replace ("\r\n", "");
		}
		
		void rtb_Baslik_TextChanged(object sender, EventArgs e)
		{
			// Any change, including Clear and LoadFile, shows the label, which is why the load
			// paths hide it again afterwards.
			lb_BaslikSakla.Visible = true;
		}
		
		void dgv_FK_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Handling DataError replaces a value the grid cannot accept with an empty string
			// instead of showing the grid's default error dialog.
			dgv_FK.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
		}
		
	}
}
