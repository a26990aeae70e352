/*
 * A modal dialog that exports SAF-T for a chosen date range. It opens preset to the previous
 * calendar month. OK checks the range and runs the checks in SAFTUtils, then asks for a folder and
 * calls SAFT.GerarFile. Progress comes through the static SAFT.OnNewLine event, which drives the
 * progress bar and the detail label. The handler is subscribed only for the length of the export
 * and removed on every path out of it.
 */
using System;
using System.Windows.Forms;

namespace SAFT
{
	public partial class frmExportSAFTEntreDatas : MicroIO.Forms.FormMioBase
	{
		public frmExportSAFTEntreDatas() {
			InitializeComponent();
			prgbar.Visible = false;
			lbProgresso.Visible = false;
			lbDetalhes.Visible = false;
			prgbar.Maximum = 100;
			InitButtons();
			botOK.Click += new EventHandler(botOK_Click);
			// This presets the previous calendar month. From 31 March, AddMonths(-1) gives the
			// last day of February, then d becomes 1 February and dtFim the last day of February
			// (28 or 29).
			DateTime d = DateTime.Now;
			d = d.AddMonths(-1);
			d = new DateTime(d.Year,d.Month,1);
			dtInicio.Value = d;
			d = new DateTime(d.Year,d.Month,System.DateTime.DaysInMonth(d.Year,d.Month));
			dtFim.Value = d ;
		}
		void botOK_Click(object sender,EventArgs e) {
			// OK is set first, so the form closes after the click on any path that leaves it set.
			// Only setting None keeps the dialog open.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			// Equal start and end dates pass; only an end before the start is refused.
			if( dtFim.Value < dtInicio.Value) {
				MicroIO.Forms.MsgBox.Go(MicroIO.Forms.MsgTipo.INFO,"A data de início deve ser menor do que a data de fim.",MicroIO.Forms.MsgBots.Ok);
				DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}
			if(SAFTUtils.VerificacoesAntesExportacaoSAFT()){
				Exporta(dtInicio.Value,dtFim.Value);
			}
		}
		void InitButtons() {
			botOK.Icone = MicroIO.Resources.Resources.GetIcon("icon_ok");
			botCancel.Icone = MicroIO.Resources.Resources.GetIcon("Cancel");
		}
		void Exporta(DateTime inicio,DateTime fim) {
			string caminho = "";
			string sdir = "";
			botOK.Enabled = false;
			using(System.Windows.Forms.FolderBrowserDialog f = new System.Windows.Forms.FolderBrowserDialog()) {
				f.Description = MicroIO.Regional.Translator.Translate("Pasta destino para o ficheiro SAFT");
				if(f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					sdir = f.SelectedPath;
				} else {
					// Cancel closes the dialog when no folder is picked.
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
					return;
				}
			}
			// The name joins both dates as yyyyMMdd with a backslash before it. For example, the
			// first to the last day of a month gives "SAFT deYYYYMM01aYYYYMMdd.xml".
			caminho = sdir + @"\SAFT de"+inicio.ToString("yyyyMMdd")+ "a" + fim.ToString("yyyyMMdd") +".xml";
			SAFT s = new SAFT();
			// This is a static hook, so errors that MasterFiles reports during the export show in
			// an error box.
			MasterFiles.OnError = ShowError;
			// The event is static, so a handler left subscribed would keep this form alive and
			// would be called on it after it closes. For that reason, each exit below removes it.
			SAFT.OnNewLine += new SAFT._OnNewLine(SAFT_OnNewLine);
			Cursor = Cursors.WaitCursor;
			prgbar.Visible = true;
			lbProgresso.Visible = true;
			lbDetalhes.Visible = true;
			try {
				// A false result skips the success message; the user sees only what was reported
				// through OnError.
				if(!s.GerarFile(caminho,inicio,fim)) {
					Cursor = Cursors.Default;
					SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
					botOK.Enabled = true;
					return;
				}
			} catch(Exception exc) {
				Cursor = Cursors.Default;
				SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
				// The exception text goes to the user and the whole exception goes to the
				// application log.
				MicroIO.Forms.MsgBox.Go(MicroIO.Forms.MsgTipo.ERRO,"Ocorreu um erro a gerar o ficheiro:\r\n" + exc.Message,MicroIO.Forms.MsgBots.Ok);
				MicroIO.Applications.MioApplicationBase.Log(exc);
				botOK.Enabled = true;
				return;
			}
			SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
			Cursor = Cursors.Default;
			MicroIO.Forms.MsgBox.Go(MicroIO.Forms.MsgTipo.OK,caminho + this.Translate(" criado com sucesso!"),MicroIO.Forms.MsgBots.Ok,true);
			botOK.Enabled = true;
		}
		void SAFT_OnNewLine(int line,int total,string details) {
			// The export runs on the UI thread, so DoEvents lets the bar and label repaint between
			// lines. Maximum is set before Value because a Value above Maximum throws
			// ArgumentOutOfRangeException.
			System.Windows.Forms.Application.DoEvents();
			prgbar.Maximum = total;
			prgbar.Value = line;
			lbDetalhes.Text = details;
		}
		void ShowError(string err) {
			MicroIO.Forms.MsgBox.ShowError(err);
		}
		public static void Run() {
			// The form is disposed when the dialog closes, whatever result it closed with.
			using(frmExportSAFTEntreDatas f = new frmExportSAFTEntreDatas())
				f.ShowDialog();
		}
		private void mioLabel1_Click(object sender, EventArgs e) {
		}
	}
}
