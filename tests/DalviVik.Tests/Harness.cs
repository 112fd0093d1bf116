using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalviVik;

// Test helpers: a temporary working folder holding the shipped settings, the real MainForm
// started there, and reflection access to the form's private members.
static class H
{
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static string WorkDir()
    {
        // A form left by an earlier test would keep its timers running into this one.
        foreach (var old in Application.OpenForms.Cast<Form>().ToList()) old.Dispose();
        string dir = Path.Combine(Path.GetTempPath(), "dvtest-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        foreach (var f in new[] { "DalviVik.xml", "MAESTROlogger.xml" }) File.Copy(Path.Combine(Bin, f), Path.Combine(dir, f));
        Directory.SetCurrentDirectory(dir);
        return dir;
    }

    /// Creates and shows the form in the current folder; its Load runs the licence check (trial here).
    public static MainForm Start()
    {
        var f = new MainForm();
        f.Show();
        Application.DoEvents();
        return f;
    }

    /// The state a licensed start would have, then the settings read again as such a start reads them.
    public static MainForm Licensed(int units = 10, int items = 50)
    {
        var f = Start();
        // READ_GENERAL_XML adds to these two lists without clearing them.
        Get<ListBox>(f, "lb_Veri").Items.Clear();
        Get<ComboBox>(f, "cb_BaslikVeriTuru").Items.Clear();
        Set(f, "NOTDEMOUSER", true);
        Set(f, "MAXUC", units);
        Set(f, "MAXVERI", items);
        Call(f, "CHANGESTATUSOFCONTROLS", true);
        Call(f, "READ_GENERAL_XML");
        return f;
    }

    static FieldInfo Field(string name) => typeof(MainForm).GetField(name, All) ?? throw new MissingFieldException(name);
    public static T Get<T>(object o, string name) => (T)Field(name).GetValue(o);
    public static void Set(object o, string name, object v) => Field(name).SetValue(o, v);
    public static object Call(object o, string name, params object[] args)
    {
        var m = o.GetType().GetMethods(All).First(x => x.Name == name && x.GetParameters().Length == args.Length);
        try { return m.Invoke(o, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    /// Answers the next message boxes, in order, from inside their own message loop.
    public static void Answer(params DialogResult[] answers)
    {
        int n = 0;
        var t = new Timer { Interval = 200 };
        t.Tick += (s, e) =>
        {
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
            if (box == null) return;
            box.DialogResult = answers[n++];
            if (n == answers.Length) t.Stop();
        };
        t.Start();
    }
}
