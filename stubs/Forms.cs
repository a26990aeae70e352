// Stand-in of the host framework (MicroIO): the dialog base, its controls, the message box, the
// translator, the icons and the log, as the dialogs in src/ call them. Real Windows Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MicroIO.Forms
{
    public class FormMioBase : Form
    {
        public string Translate(string texto)
        {
            return Regional.Translator.Translate(texto);
        }
    }

    public enum MsgTipo { Erro, ERRO, Critico, INFO, Informacao, Informa, OK }

    public enum MsgBots { Ok }

    /// <summary>
    /// A modal message box. The last text is kept, and a test may set NaoMostrar so that an error
    /// path does not wait on a box; the start never sets it.
    /// </summary>
    public static class MsgBox
    {
        public static string UltimaMensagem { get; private set; }
        public static bool NaoMostrar { get; set; }

        public static void Go(MsgTipo tipo, string texto, MsgBots botoes)
        {
            Go(tipo, texto, botoes, false);
        }

        public static void Go(MsgTipo tipo, string texto, MsgBots botoes, bool topo)
        {
            UltimaMensagem = texto;
            if (NaoMostrar)
                return;
            bool erro = tipo == MsgTipo.Erro || tipo == MsgTipo.ERRO || tipo == MsgTipo.Critico;
            MessageBox.Show(texto, "SAF-T", MessageBoxButtons.OK, erro ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }

        public static void ShowError(string texto)
        {
            Go(MsgTipo.Erro, texto, MsgBots.Ok);
        }
    }
}

namespace MicroIO.Forms.Common
{
    public class MioBotao : Button
    {
        public enum Formatos { VERTICAL, Normal, ImagemEEscrito }
        public enum Tipos { NORMAL, Normal, CANCEL, Rejeitar, Metro, Vermelho }

        public bool CheckPermission { get; set; }
        public long CommandID { get; set; }
        public string CommandKey { get; set; }
        public bool DefaultButton { get; set; }
        public bool Enabled2 { get; set; }
        public Formatos Formato { get; set; }
        public string Hash { get; set; }
        public Image Icone { get; set; }
        public string IconKey { get; set; }
        public bool IsTranslated { get; set; }
        public string ShortcutText { get; set; }
        public bool ShowShortcut { get; set; }
        public Tipos Tipo { get; set; }

        /// <summary>
        /// On Windows a modal form closes after a click only if its DialogResult is still set then,
        /// so a handler may set None to keep it open; Mono decides as soon as it is first set. The
        /// Windows way is kept by undoing Mono's decision when the handlers leave None.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form form = FindForm();
            if (form == null || !form.Modal || form.DialogResult != DialogResult.None)
                return;
            foreach (string campo in new[] { "closing", "close_raised" })
            {
                FieldInfo f = typeof(Form).GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic);
                if (f != null)
                    f.SetValue(form, false);
            }
        }
    }

    public class MioLabel : Label
    {
        public bool DoNotTranslate { get; set; }
        public bool IsTranslated { get; set; }
    }

    public class MioProgressBar : ProgressBar
    {
    }
}

namespace MicroIO.Forms.Containers
{
    public class MioGroupBox : GroupBox
    {
        public bool DoNotTranslate { get; set; }
    }
}

namespace MicroIO.Forms.NewForms.CommonControls
{
    public class CDateTime : DateTimePicker
    {
        public CDateTime(IContainer container)
        {
            container.Add(this);
        }

        public bool NullToToday { get; set; }
    }

    public class CNumericUpAndDownInt : NumericUpDown
    {
        public CNumericUpAndDownInt(IContainer container)
        {
            container.Add(this);
        }

        public bool ShowMoney { get; set; }
    }

    public class CLabel : Label
    {
        public CLabel(IContainer container)
        {
            container.Add(this);
        }
    }
}

namespace MicroIO.Resources
{
    public static class Resources
    {
        /// <summary>
        /// The host ships the icons; here every icon is a blank placeholder.
        /// </summary>
        public static Image GetIcon(string nome)
        {
            return new Bitmap(16, 16);
        }
    }
}

namespace MicroIO.Regional
{
    /// <summary>
    /// The texts are already Portuguese and there is no translation table: a text comes back as
    /// given.
    /// </summary>
    public static class Translator
    {
        public static string Translate(string texto)
        {
            return texto;
        }
    }

    public static class TranslatorExtensions
    {
        public static string Translate(this string texto)
        {
            return Translator.Translate(texto);
        }
    }
}

namespace MicroIO.Applications
{
    public class MioApplicationBase
    {
        public static void Log(Exception e)
        {
            Console.Error.WriteLine(e);
        }
    }
}

namespace MicroIO.SIGE3.Application
{
    public class Application
    {
        public static string Version
        {
            get { return typeof(Application).Assembly.GetName().Version.ToString(); }
        }
    }
}
