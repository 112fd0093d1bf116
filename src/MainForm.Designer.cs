using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;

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

		private System.ComponentModel.IContainer components = null;

		private TabControl tab_FC;
		private GroupBox gb_ProgramAyarlari, gb_VeriTabani, gb_Arsiv, gb_FTPAyarlari, gb_AtomSaati, gb_Proxy, gb_Frekans,
			gb_NormalIslemModu, gb_YogunIslemModu, gb_TatilModu, gb_VeriDoldurma, gb_Rapor, gb_SMTPAyarlari, gb_Yontem, gb_Raporlama;
		private DataGridView dgv_Uc, dgv_Veri, dgv_FK, dgv_VeriTuru, dgv_TatilGunleri, dgv_Butunlestirme, dgv_DosyaListesi, dgv_EPosta;
		private Button bt_otomatik, bt_durdur, bt_Manual, bt_Temizle, bt_sakla, bt_kapat, button4, bt_Info, bt_sil,
			bt_FKEkle, bt_FKSil, bt_FKYukari, bt_FKAsagi, bt_VeriTuruEkle, bt_VeriTuruSil, bt_gunsil, bt_Islem,
			bt_DLEkle, bt_DLSil, bt_Kontrol, bt_BaslikSakla, bt_BaslikSablonYukle, bt_BaslikExists,
			button2, bt_EPostaEkle, bt_EPostaSil, bt_VeriYukari, bt_VeriAsagi, bt_GotoHTTP;
		private TextBox tb_FileName, tb_IslemModu, tb_Message, tb_SunucuDelayTime, tb_HamVeri, tb_KokDizini, tb_LOGBASE,
			tb_host2, tb_port2, tb_sid2, tb_dbName2, tb_timeout2, tb_user2, tb_password2, tb_IP, tb_AgMaskesi, tb_VarsayilanAgGecidi,
			tb_NTPYenilemeZamani, tb_proxy, tb_uname, tb_sifre, tb_FrekansAdresi, tb_FrekansOkumaZamanAsimi,
			tb_IKNormalIslemAraligi, tb_IKYogunIslemAraligi, tb_SMTPSunucu, tb_SMTPPort, tb_SMTPEPostaAdresi, tb_SMTPKullanici,
			tb_SMTPSifre, tb_SMTPTimeOut, tb_IKYoneticiAdresi1, tb_IKYoneticiAdresi2,
			tb_UcSayisi, tb_VeriSayisi, tb_YetkiliKurulus, tb_VendorEMAIL, tb_VendorHTTP, tb_Gelistiren;
		private MaskedTextBox mtb_IKNormalIslemBaslangic, mtb_IKNormalIslemBitis, mtb_IKYogunIslemBaslangic, mtb_IKYogunIslemBitis;
		private RichTextBox rtb_VeriSatiri, rtb_OndalikHaneDuzeni, rtb_ButunlestirmeMesaj, rtb_Baslik;
		private CheckBox cb_ButunlestirmeAktif, cb_AutoStart, cb_DogrudanIslem, cb_KurtarmaAktif, cb_MinAktif, cb_Logger1, cb_DBTekTablo,
			cb_Logger2, cb_AtomSaati, cb_NTPSureklilikModu, cb_Proxy, cb_FrekansEntegrasyon, cb_EksikVeri, cb_IKYogunIslemModu,
			cb_IKTatilModu, cb_Doldur, cb_UYARI, cb_TamZamanFormati, cb_OndalikSifirlariDoldur, cb_RaporsuzGonder, cb_MWsetAyari,
			cb_EMail, cb_SMTPDefaultCredentials, cb_SMTPSSLKullan, cb_IKUyariModu, cb_IKGunlukStatuRaporu;
		private ComboBox cb_BaslikUc, cb_BaslikVeriTuru, cb_IOEncoding, cb_db2, cb_NPTServer, cb_DoldurmaYontemi, cb_RaporFormati,
			cb_SMTPYontem, cb_TekZip;
		private RadioButton rb_yahoo, rb_hotmail, rb_gmail;
		private Label lb_TimeNow, label_bds, lb_BaslikSakla, lb_NTP, lb_NTP2, lb_HHS, lb_Surum;
		private ListBox lb_Veri;
		private Panel pl_Frekans, pl_Frekans2, pn_ar1, panel10;
		private PictureBox pb_VendorIcon;
		private ProgressBar progressBar1;
		private DateTimePicker dateTimePicker1;
		private System.Windows.Forms.Timer timer1, timer2, timer3, timer4;
		private NotifyIcon notifyIcon1;
		private ReportViewer reportViewer1, reportViewer2, reportViewer3, reportViewer4, reportViewer5, reportViewer6,
			reportViewer7, reportViewer8, reportViewer9;

		// Layout helpers: Put places controls left to right in a container and wraps at its width
		// (one per row inside a group box); text boxes and combos get a caption with their name.
		private Dictionary<Control, int[]> lyt = new Dictionary<Control, int[]>();
		private List<Control> cap = new List<Control>();

		private T Put<T>(Control p, T c, int w = 0, int h = 0) where T : Control
		{
			int[] s, t;
			if (!lyt.TryGetValue(p, out s)) lyt[p] = s = new[] { 6, p is GroupBox ? 18 : 6, 0 };
			int lw = c is TextBoxBase || c is ComboBox ? 120 : 0, W = p.Width - 6;
			if (lw > 0) cap.Add(c);
			if (w == 0) w = p is GroupBox ? W - 6 - lw : c is Button ? 100 : c.Width;
			if (lyt.TryGetValue(c, out t)) h = t[1] + t[2] + 8;
			if (h == 0) h = c.Height;
			if (s[0] > 6 && s[0] + lw + w > W) { s[0] = 6; s[1] += s[2] + 6; s[2] = 0; }
			c.SetBounds(s[0] + lw, s[1], w, h);
			s[0] += lw + w + 6;
			s[2] = Math.Max(s[2], h);
			p.Controls.Add(c);
			return c;
		}

		private GroupBox Grp(out GroupBox g, params Control[] cs)
		{
			g = new GroupBox { Width = 316 };
			foreach (Control c in cs) Put(g, c);
			return g;
		}

		private TabPage Page(string text)
		{
			TabPage p = new TabPage(text) { Size = new Size(980, 594), AutoScroll = true };
			tab_FC.TabPages.Add(p);
			return p;
		}

		// Columns by position; "*" marks a combo column, "-" a read-only one.
		private DataGridView Grid(params string[] cols)
		{
			DataGridView g = new DataGridView { AllowUserToAddRows = false, AllowUserToDeleteRows = false };
			foreach (string n in cols)
			{
				DataGridViewColumn c = n[0] == '*' ? new DataGridViewComboBoxColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
				c.Name = c.HeaderText = n.TrimStart('*', '-');
				c.ReadOnly = n[0] == '-';
				c.SortMode = DataGridViewColumnSortMode.NotSortable;
				g.Columns.Add(c);
			}
			return g;
		}

		private ComboBox Cmb(params string[] items)
		{
			ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
			c.Items.AddRange(items);
			return c;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			timer1 = new System.Windows.Forms.Timer(components);
			timer2 = new System.Windows.Forms.Timer(components);
			timer3 = new System.Windows.Forms.Timer(components);
			timer4 = new System.Windows.Forms.Timer(components);
			notifyIcon1 = new NotifyIcon(components) { Icon = SystemIcons.Application, Text = "DalviVik" };
			SuspendLayout();
			ClientSize = new Size(1000, 720);
			Text = "DalviVik";

			// command and status strip
			Put(this, dateTimePicker1 = new DateTimePicker(), 190);
			Put(this, tb_FileName = new TextBox { ReadOnly = true }, 90);
			Put(this, tb_IslemModu = new TextBox { ReadOnly = true }, 100);
			Put(this, lb_TimeNow = new Label(), 120);
			Put(this, label_bds = new Label { Text = "????" }, 40);
			Put(this, pl_Frekans = new Panel { BackColor = Color.LightGray }, 23, 23);
			Put(this, pl_Frekans2 = new Panel { BackColor = Color.LightGray }, 23, 23);
			Put(this, progressBar1 = new ProgressBar { Minimum = 0, Maximum = 100 }, 110);
			Put(this, bt_otomatik = new Button());
			Put(this, bt_durdur = new Button { Enabled = false });
			Put(this, bt_Manual = new Button());
			Put(this, bt_Temizle = new Button());
			Put(this, bt_sakla = new Button());
			Put(this, bt_kapat = new Button());
			Put(this, button4 = new Button { Text = "Tepsiye" });
			Put(this, bt_Info = new Button());
			Put(this, tb_Message = new TextBox { BackColor = Color.White, ForeColor = Color.Black }, 600);
			Put(this, tab_FC = new TabControl(), 988, 620);

			TabPage p = Page("Üniteler");
			Put(p, dgv_Uc = Grid("UcAdi", "UcAktif", "UcKisaAdi", "-VeriSayisi", "DownloadStatus1", "IPAdresi1", "DataMode",
				"Rapor24Ekle", "DataDilute", "DetayliAnaliz", "SDEmul", "SDEmulValue", "RMEmul", "RMEmulValue", "CorrAktif",
				"CorrAuto", "CorrValue", "DataNormalization", "FtpUser", "FTPPass", "FTPPort1", "InitPack", "EMailActive", "KG1",
				"-UNIQUEID"), 960, 540);
			dgv_Uc.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgv_Uc.MultiSelect = false;
			Put(p, bt_sil = new Button());

			p = Page("Veriler");
			Put(p, lb_Veri = new ListBox(), 200, 560);
			Put(p, dgv_Veri = Grid("-F0", "-F5", "-F8", "-F9", "-F11", "-F12", "-F13", "-F14", "*FKID", "GenisSivri", "DarSivri",
				"Interpolasyon", "Pencere", "MW", "Esik"), 754, 560);

			p = Page("FK / Veri Türü");
			Put(p, dgv_FK = Grid("FKVeri", "-Sira", "-Bag", "*Tur", "VTuru"), 476, 520);
			Put(p, dgv_VeriTuru = Grid("Ad", "Kis", "Period", "Aktif", "TEIASTuru"), 476, 520);
			Put(p, bt_FKEkle = new Button());
			Put(p, bt_FKSil = new Button());
			Put(p, bt_FKYukari = new Button());
			Put(p, bt_FKAsagi = new Button());
			Put(p, bt_VeriTuruEkle = new Button());
			Put(p, bt_VeriTuruSil = new Button());

			p = Page("Günler");
			Put(p, dgv_TatilGunleri = Grid("-Tarih"), 300, 540);
			Put(p, bt_gunsil = new Button());
			Put(p, bt_Islem = new Button());

			p = Page("Bütünleştirme");
			Put(p, cb_ButunlestirmeAktif = new CheckBox { Text = "Bütünleştirme Aktif" }, 960);
			Put(p, dgv_Butunlestirme = Grid("-BTVeriAdi", "-BTVeriID", "-BTTur", "-BTBag"), 476, 300);
			Put(p, dgv_DosyaListesi = Grid("DosyaAdi", "*DLVeriTuru", "*DLBlokTuru", "VeriListesi", "DAktif"), 476, 300);
			Put(p, bt_DLEkle = new Button());
			Put(p, bt_DLSil = new Button());
			Put(p, bt_Kontrol = new Button());
			Put(p, rtb_VeriSatiri = new RichTextBox(), 820, 50);
			Put(p, rtb_OndalikHaneDuzeni = new RichTextBox(), 820, 50);
			Put(p, rtb_ButunlestirmeMesaj = new RichTextBox(), 820, 80);

			p = Page("Başlık");
			Put(p, cb_BaslikUc = Cmb(), 180);
			Put(p, cb_BaslikVeriTuru = Cmb(), 180);
			Put(p, bt_BaslikSakla = new Button { Enabled = false });
			Put(p, bt_BaslikSablonYukle = new Button { Enabled = false });
			Put(p, bt_BaslikExists = new Button { Text = "Var" });
			Put(p, lb_BaslikSakla = new Label { Text = "*", Visible = false }, 20);
			Put(p, rtb_Baslik = new RichTextBox(), 830, 520);

			p = Page("Ayarlar");
			Put(p, Grp(out gb_ProgramAyarlari, cb_AutoStart = new CheckBox(), cb_DogrudanIslem = new CheckBox(),
				cb_KurtarmaAktif = new CheckBox(), cb_MinAktif = new CheckBox(), tb_SunucuDelayTime = new TextBox(),
				tb_HamVeri = new TextBox { Text = @"C:\MAESTROdata" }, tb_KokDizini = new TextBox(),
				cb_IOEncoding = Cmb("ASCII", "BigEndianUnicode", "Default", "Unicode", "UTF32", "UTF7", "UTF8")));
			Put(p, Grp(out gb_VeriTabani, cb_Logger1 = new CheckBox(), tb_LOGBASE = new TextBox { ReadOnly = true },
				cb_DBTekTablo = new CheckBox { AutoCheck = false }));
			Put(p, Grp(out gb_Arsiv, cb_Logger2 = new CheckBox(), cb_db2 = Cmb("ORACLE", "SQLSERVER", "FIREBIRD", "MYSQL", "OLEDB CSV"),
				tb_host2 = new TextBox(), tb_port2 = new TextBox(), tb_sid2 = new TextBox(), tb_dbName2 = new TextBox(),
				tb_timeout2 = new TextBox(), tb_user2 = new TextBox(), tb_password2 = new TextBox { UseSystemPasswordChar = true },
				pn_ar1 = new Panel { BackColor = Color.LightGray, Height = 12 }));
			Put(p, Grp(out gb_FTPAyarlari, tb_IP = new TextBox { ReadOnly = true }, tb_AgMaskesi = new TextBox { ReadOnly = true },
				tb_VarsayilanAgGecidi = new TextBox { ReadOnly = true }));
			Put(p, Grp(out gb_AtomSaati, cb_AtomSaati = new CheckBox(), cb_NTPSureklilikModu = new CheckBox(),
				cb_NPTServer = Cmb("tick.usno.navy.mil", "localhost"), tb_NTPYenilemeZamani = new TextBox(),
				lb_NTP = new Label { Text = "NTP", ForeColor = Color.DimGray }, lb_NTP2 = new Label { BackColor = Color.Wheat }));
			Put(p, Grp(out gb_Proxy, cb_Proxy = new CheckBox(), tb_proxy = new TextBox(), tb_uname = new TextBox(),
				tb_sifre = new TextBox { UseSystemPasswordChar = true }));
			Put(p, Grp(out gb_Frekans, cb_FrekansEntegrasyon = new CheckBox(), cb_EksikVeri = new CheckBox(),
				tb_FrekansAdresi = new TextBox(), tb_FrekansOkumaZamanAsimi = new TextBox()));

			p = Page("İşlem");
			Put(p, Grp(out gb_NormalIslemModu, tb_IKNormalIslemAraligi = new TextBox(),
				mtb_IKNormalIslemBaslangic = new MaskedTextBox("00:00"), mtb_IKNormalIslemBitis = new MaskedTextBox("00:00")));
			Put(p, Grp(out gb_YogunIslemModu, cb_IKYogunIslemModu = new CheckBox(), tb_IKYogunIslemAraligi = new TextBox(),
				mtb_IKYogunIslemBaslangic = new MaskedTextBox("00:00"), mtb_IKYogunIslemBitis = new MaskedTextBox("00:00")));
			Put(p, Grp(out gb_TatilModu, cb_IKTatilModu = new CheckBox()));
			Put(p, Grp(out gb_VeriDoldurma, cb_Doldur = new CheckBox(), cb_UYARI = new CheckBox(), cb_TamZamanFormati = new CheckBox(),
				cb_OndalikSifirlariDoldur = new CheckBox(), cb_DoldurmaYontemi = Cmb("ileri doldur", "geri doldur",
				"enyakınile doldur", "Önceki Vektöre Benzet", "enyakını ile 1 aralığı ile doldur")));
			Put(p, Grp(out gb_Rapor, cb_RaporFormati = Cmb("PDF", "Excel", "Word", "Image"), cb_RaporsuzGonder = new CheckBox(),
				cb_MWsetAyari = new CheckBox()));

			p = Page("E-Posta");
			Put(p, Grp(out gb_SMTPAyarlari, cb_EMail = new CheckBox(), cb_SMTPDefaultCredentials = new CheckBox(),
				cb_SMTPSSLKullan = new CheckBox(), tb_SMTPSunucu = new TextBox(), tb_SMTPPort = new TextBox(),
				tb_SMTPEPostaAdresi = new TextBox(), tb_SMTPKullanici = new TextBox(),
				tb_SMTPSifre = new TextBox { UseSystemPasswordChar = true }, tb_SMTPTimeOut = new TextBox(),
				rb_yahoo = new RadioButton(), rb_hotmail = new RadioButton(), rb_gmail = new RadioButton(),
				button2 = new Button { Text = "Sunucu Ayarla" }));
			Put(p, Grp(out gb_Yontem, cb_SMTPYontem = Cmb("SystemNet", "MSOutlook", "NETsmtp"),
				cb_TekZip = Cmb("tek bir zip", "ayri ayri zip", "toplu grup zip", "grup zip ve rapor")));
			Put(p, Grp(out gb_Raporlama, cb_IKUyariModu = new CheckBox(), cb_IKGunlukStatuRaporu = new CheckBox(),
				tb_IKYoneticiAdresi1 = new TextBox(), tb_IKYoneticiAdresi2 = new TextBox()));
			Put(p, dgv_EPosta = Grid("EPostaAdresi", "*HedefUc"), 640, 200);
			Put(p, bt_EPostaEkle = new Button());
			Put(p, bt_EPostaSil = new Button());
			Put(p, bt_VeriYukari = new Button());
			Put(p, bt_VeriAsagi = new Button());

			p = Page("Raporlar");
			Put(p, reportViewer1 = new ReportViewer(), 310, 180);
			Put(p, reportViewer2 = new ReportViewer(), 310, 180);
			Put(p, reportViewer3 = new ReportViewer(), 310, 180);
			Put(p, reportViewer4 = new ReportViewer(), 310, 180);
			Put(p, reportViewer5 = new ReportViewer(), 310, 180);
			Put(p, reportViewer6 = new ReportViewer(), 310, 180);
			Put(p, reportViewer7 = new ReportViewer(), 310, 180);
			Put(p, reportViewer8 = new ReportViewer(), 310, 180);
			Put(p, reportViewer9 = new ReportViewer(), 310, 180);

			p = Page("Hakkında");
			Put(p, tb_UcSayisi = new TextBox { ReadOnly = true, Text = "1" }, 500);
			Put(p, tb_VeriSayisi = new TextBox { ReadOnly = true, Text = "3" }, 500);
			Put(p, tb_YetkiliKurulus = new TextBox { ReadOnly = true, Text = "Deneme Kullanıcısı" }, 500);
			Put(p, tb_VendorEMAIL = new TextBox { ReadOnly = true }, 500);
			Put(p, tb_VendorHTTP = new TextBox { ReadOnly = true }, 500);
			Put(p, bt_GotoHTTP = new Button());
			Put(p, panel10 = new Panel(), 400, 60);
			Put(panel10, lb_HHS = new Label { Text = "DalviVik" }, 180);
			Put(panel10, lb_Surum = new Label { Text = "6.1a" }, 180);
			panel10.Controls.Add(tb_Gelistiren = new TextBox { Bounds = new Rectangle(6, 32, 380, 20), Visible = false });
			p.Controls.Add(pb_VendorIcon = new PictureBox { Bounds = new Rectangle(603, 169, 203, 35), BackgroundImageLayout = ImageLayout.Stretch });

			foreach (System.Reflection.FieldInfo f in typeof(MainForm).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			{
				Control c = f.GetValue(this) as Control;
				if (c == null) continue;
				c.Name = f.Name;
				if ((c is ButtonBase || c is GroupBox) && c.Text == "") c.Text = f.Name.Substring(f.Name.IndexOf('_') + 1);
			}
			foreach (Control c in cap)
				c.Parent.Controls.Add(new Label { Text = c.Name.Substring(c.Name.IndexOf('_') + 1), Bounds = new Rectangle(c.Left - 118, c.Top + 3, 116, 17) });

			Load += MainForm_Load;
			timer1.Tick += timer1_Tick;
			timer2.Tick += timer2_Tick;
			timer3.Tick += timer3_Tick;
			timer4.Tick += timer4_Tick;
			notifyIcon1.MouseDoubleClick += notifyIcon1_MouseDoubleClick;
			dateTimePicker1.ValueChanged += dateTimePicker1_ValueChanged_1;
			tab_FC.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
			lb_Veri.SelectedIndexChanged += lb_Veri_SelectedIndexChanged;
			cb_BaslikUc.SelectedIndexChanged += cb_BaslikUc_SelectedIndexChanged;
			cb_BaslikVeriTuru.SelectedIndexChanged += cb_BaslikVeriTuru_SelectedIndexChanged;
			cb_IOEncoding.SelectedIndexChanged += cb_IOEncoding_SelectedIndexChanged;
			cb_AtomSaati.CheckedChanged += cb_AtomSaati_CheckedChanged;
			cb_Logger1.CheckedChanged += cb_Logger1_CheckedChanged;
			cb_Logger2.CheckedChanged += cb_Logger2_CheckedChanged;
			bt_sakla.Click += bt_sakla_Click;
			bt_kapat.Click += bt_kapat_Click;
			bt_sil.Click += bt_sil_Click;
			bt_Info.Click += bt_Info_Click;
			bt_Temizle.Click += bt_Temizle_Click;
			bt_gunsil.Click += bt_gunsil_Click;
			bt_Islem.Click += bt_Islem_Click;
			bt_GotoHTTP.Click += bt_GotoHTTP_Click;
			bt_EPostaEkle.Click += bt_EPostaEkle_Click;
			bt_EPostaSil.Click += bt_EPostaSil_Click;
			bt_VeriYukari.Click += bt_VeriYukari_Click;
			bt_VeriAsagi.Click += bt_VeriAsagi_Click;
			bt_FKEkle.Click += bt_FKEkle_Click;
			bt_FKYukari.Click += bt_FKYukari_Click;
			bt_FKAsagi.Click += bt_FKAsagi_Click;
			bt_VeriTuruEkle.Click += bt_VeriTuruEkle_Click;
			bt_VeriTuruSil.Click += bt_VeriTuruSil_Click;
			bt_DLEkle.Click += bt_DLEkle_Click;
			bt_DLSil.Click += bt_DLSil_Click;
			bt_BaslikSakla.Click += bt_BaslikSakla_Click;
			bt_BaslikSablonYukle.Click += bt_BaslikSablonYukle_Click;
			bt_otomatik.Click += button5_Click;
			bt_Manual.Click += button1_Click;
			bt_durdur.Click += button2_Click;
			bt_FKSil.Click += button5_Click_1;
			bt_Kontrol.Click += button1_Click_1;
			button2.Click += button2_Click_1;
			button4.Click += button4_Click;
			dgv_Uc.RowEnter += dgv_Uc_RowEnter;
			dgv_Uc.CellEndEdit += dgv_Uc_CellEndEdit;
			dgv_EPosta.RowEnter += dgv_EPosta_RowEnter;
			dgv_EPosta.CellEndEdit += dgv_EPosta_CellEndEdit;
			dgv_FK.RowEnter += dgv_FK_RowEnter;
			dgv_FK.CellBeginEdit += dgv_FK_CellBeginEdit;
			dgv_FK.CellEndEdit += dgv_FK_CellEndEdit;
			dgv_FK.DataError += dgv_FK_DataError;
			dgv_Veri.CellEndEdit += dgv_Veri_CellEndEdit;
			dgv_Veri.CellValueChanged += dgv_Veri_CellValueChanged;
			dgv_VeriTuru.RowEnter += dgv_VeriTuru_RowEnter;
			dgv_VeriTuru.CellBeginEdit += dgv_VeriTuru_CellBeginEdit;
			dgv_VeriTuru.CellEndEdit += dgv_VeriTuru_CellEndEdit;
			dgv_DosyaListesi.RowEnter += dgv_DosyaListesi_RowEnter;
			dgv_DosyaListesi.CellEndEdit += dgv_DosyaListesi_CellEndEdit;
			dgv_TatilGunleri.RowEnter += dgv_TatilGunleri_RowEnter;
			rtb_VeriSatiri.TextChanged += rtb_VeriSatiri_TextChanged;
			rtb_OndalikHaneDuzeni.TextChanged += rtb_OndalikHaneDuzeni_TextChanged;
			rtb_Baslik.TextChanged += rtb_Baslik_TextChanged;
			tb_IKYoneticiAdresi1.TextChanged += tb_IKYoneticiAdresi1_TextChanged;
			tb_IKYoneticiAdresi2.TextChanged += tb_IKYoneticiAdresi2_TextChanged;
			tb_SMTPEPostaAdresi.TextChanged += tb_SMTPEPostaAdresi_TextChanged;
			panel10.DoubleClick += panel10_DoubleClick;
			lb_HHS.DoubleClick += lb_HHS_DoubleClick;
			lb_Surum.DoubleClick += lb_Surum_DoubleClick;
			ResumeLayout(false);
		}
	}
}
