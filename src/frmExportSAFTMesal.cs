/*
 * Dialog that exports a SAFT XML file for one calendar month, picked with the year and month
 * spinners. The form opens on the previous month. Confirming runs the pre-export checks and turns
 * the month into a first-day to last-day range. It then asks for a destination folder and calls
 * SAFT.GerarFile with the simplified flag set. While the file is generated, the static
 * SAFT.OnNewLine event drives the progress bar and detail label. Every exit after subscribing
 * removes that handler again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using MicroIO.Forms;
using MicroIO.Forms.Common;
using MicroIO.Regional;
using MicroIO.Resources;
using MicroIO.Forms.Containers;
using MicroIO;
using MicroIO.Forms.NewForms.CommonControls;
using MicroIO.Applications;

namespace SAFT
{
	/// <summary>
	/// Monthly export of the SAFT file.
	/// </summary>
	public class frmExportSAFTMesal : FormMioBase
	{
		private MioGroupBox mioGroupBox2;
		private MioBotao botOK;
		private MioBotao botCancel;
		private MioLabel lbProgresso;
		private MioProgressBar prgbar;
		private MioLabel lbDetalhes;
		private CNumericUpAndDownInt nudAno;
		private CLabel cLabel1;
		private CLabel cLabel2;
		private CNumericUpAndDownInt nudMes;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmExportSAFTMesal()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			prgbar.Visible = false;
            lbProgresso.Visible = false;
			lbDetalhes.Visible = false;

			prgbar.Maximum = 100;
			InitButtons();

			botOK.Click += new EventHandler(botOK_Click);
            // Starting from day 1 keeps AddMonths from clamping the day, and in January the year
            // rolls back, giving month 12 of the previous year.
            DateTime aux = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            aux = aux.AddMonths(-1);
            nudAno.Value = aux.Year;
            nudMes.Value = aux.Month;
        }

		private void botOK_Click(object sender, EventArgs e)
		{
			// Set before exporting so the modal dialog closes with OK after this handler returns,
			// unless Exporta switches it to Cancel when the folder prompt is dismissed.
			this.DialogResult = DialogResult.OK;

			if (SAFTUtils.VerificacoesAntesExportacaoSAFT())
			{
                DateTime inicio = new DateTime((int)nudAno.Value, (int)nudMes.Value, 1);
                // The end date is the first day of the next month minus one day, so month 2 of a
                // leap year ends on day 29.
                DateTime fim = new DateTime((int)nudAno.Value, (int)nudMes.Value, 1);
                fim = fim.AddMonths(1);
                Exporta(inicio, fim.AddDays(-1), true);
            }
		}

		private void InitButtons()
		{
			botOK.Icone = Resources.GetIcon("icon_ok");
			botCancel.Icone = Resources.GetIcon("Cancel");
		   
		}


		private void Exporta(DateTime inicio, DateTime fim, bool simplificado = false)
		{
			string strfilename = "";
			string path = "";
			// Disabled so a second click cannot start another export while this one runs.
			botOK.Enabled = false;

			using (FolderBrowserDialog d = new FolderBrowserDialog())
			{
				d.Description = "Pasta destino para o ficheiro SAFT".Translate();
				if (d.ShowDialog() == DialogResult.OK)
				{
					path = d.SelectedPath;
				}
				else
				{
					DialogResult = DialogResult.Cancel;
					return;
				}
			}

			// The folder is joined with a backslash and both dates in yyyyMMdd form.
			strfilename = path + @"\SAFT de" +inicio.ToString("yyyyMMdd") +"a"+ fim.ToString("yyyyMMdd") + ".xml";

            SAFT saft = new SAFT();
            saft.Simplificado = simplificado;
			MasterFiles.OnError = ShowError;
			// OnNewLine is static, so the handler is removed on each later return to avoid keeping
			// this form subscribed after it closes.
			SAFT.OnNewLine += new SAFT._OnNewLine(SAFT_OnNewLine);
            this.Cursor = Cursors.WaitCursor;

			prgbar.Visible = true;
            lbProgresso.Visible = true;
			lbDetalhes.Visible = true;            

			try
			{
				// A false result ends the export without the success message.
				if (!saft.GerarFile(strfilename, inicio,fim))
				{
					this.Cursor = Cursors.Default;
					SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
					botOK.Enabled = true;
					return;
				}

            } catch (Exception e)
			{
				this.Cursor = Cursors.Default;
				SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
				MsgBox.Go(MsgTipo.Erro, "Ocorreu um erro a gerar o ficheiro:\r\n" + e.Message, MsgBots.Ok);
                MioApplicationBase.Log(e);
				botOK.Enabled = true;
				return;
			}
			
			SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
			this.Cursor = Cursors.Default;

			MsgBox.Go(MsgTipo.Informa, strfilename + Translate(" criado com sucesso!"), MsgBots.Ok, true);
			botOK.Enabled = true;

		}

		void SAFT_OnNewLine(int line, int total, string details)
		{
			// Generation runs synchronously on the UI thread, so pumping messages here lets the
			// bar and label repaint.
			Application.DoEvents();
			// Maximum is set before Value so the new line number stays within range.
			this.prgbar.Maximum = total;
			this.prgbar.Value = line;
			lbDetalhes.Text = details;
		}


		private void ShowError(string error)
		{
			MsgBox.ShowError(error);
		}


		/// <summary>
		/// Shows the form modally and disposes it when it closes.
		/// </summary>
		public static void Run()
		{
			using (frmExportSAFTMesal f = new frmExportSAFTMesal())
				f.ShowDialog();
		}

		private void botOK_Click_1(object sender, EventArgs e)
		{
		}

        private void cLabel2_Click(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);

		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            mioGroupBox2 = new MicroIO.Forms.Containers.MioGroupBox();
            botOK = new MioBotao();
            botCancel = new MioBotao();
            lbProgresso = new MioLabel();
            prgbar = new MioProgressBar();
            lbDetalhes = new MioLabel();
            nudAno = new CNumericUpAndDownInt(components);
            cLabel1 = new CLabel(components);
            cLabel2 = new CLabel(components);
            nudMes = new CNumericUpAndDownInt(components);
            mioGroupBox2.SuspendLayout();
            ((ISupportInitialize)nudAno).BeginInit();
            ((ISupportInitialize)nudMes).BeginInit();
            SuspendLayout();
            // 
            // mioGroupBox2
            // 
            mioGroupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            mioGroupBox2.Controls.Add(botOK);
            mioGroupBox2.Controls.Add(botCancel);
            mioGroupBox2.DoNotTranslate = false;
            mioGroupBox2.Location = new System.Drawing.Point(4, 89);
            mioGroupBox2.Name = "mioGroupBox2";
            mioGroupBox2.Size = new System.Drawing.Size(279, 46);
            mioGroupBox2.TabIndex = 11;
            mioGroupBox2.TabStop = false;
            // 
            // botOK
            // 
            botOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            botOK.CheckPermission = true;
            botOK.CommandID = 0L;
            botOK.CommandKey = "";
            botOK.DefaultButton = true;
            botOK.DialogResult = DialogResult.OK;
            botOK.Enabled2 = true;
            botOK.Formato = MicroIO.Forms.Common.MioBotao.Formatos.ImagemEEscrito;
            botOK.Hash = null;
            botOK.Icone = null;
            botOK.IconKey = null;
            botOK.Image = null;
            botOK.IsTranslated = false;
            botOK.Location = new System.Drawing.Point(108, 12);
            botOK.Name = "botOK";
            botOK.ShortcutText = "";
            botOK.ShowShortcut = false;
            botOK.Size = new System.Drawing.Size(80, 28);
            botOK.TabIndex = 0;
            botOK.Text = "Confirmar";
            botOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            botOK.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.Metro;
            botOK.UseVisualStyleBackColor = true;
            botOK.Click += botOK_Click_1;
            // 
            // botCancel
            // 
            botCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            botCancel.CheckPermission = false;
            botCancel.CommandID = 0L;
            botCancel.CommandKey = "";
            botCancel.DefaultButton = false;
            botCancel.DialogResult = DialogResult.Cancel;
            botCancel.Enabled2 = true;
            botCancel.Formato = MicroIO.Forms.Common.MioBotao.Formatos.ImagemEEscrito;
            botCancel.Hash = "Cancel";
            botCancel.Icone = null;
            botCancel.IconKey = null;
            botCancel.Image = null;
            botCancel.IsTranslated = false;
            botCancel.Location = new System.Drawing.Point(194, 12);
            botCancel.Name = "botCancel";
            botCancel.ShortcutText = "";
            botCancel.ShowShortcut = false;
            botCancel.Size = new System.Drawing.Size(75, 28);
            botCancel.TabIndex = 1;
            botCancel.Text = "Cancelar";
            botCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            botCancel.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.Vermelho;
            botCancel.UseVisualStyleBackColor = true;
            // 
            // lbProgresso
            // 
            lbProgresso.AutoEllipsis = true;
            lbProgresso.AutoSize = true;
            lbProgresso.DoNotTranslate = false;
            lbProgresso.IsTranslated = false;
            lbProgresso.Location = new System.Drawing.Point(14, 56);
            lbProgresso.Name = "lbProgresso";
            lbProgresso.Size = new System.Drawing.Size(57, 13);
            lbProgresso.TabIndex = 13;
            lbProgresso.Text = "Progresso:";
            lbProgresso.Visible = false;
            // 
            // prgbar
            // 
            prgbar.Location = new System.Drawing.Point(77, 56);
            prgbar.Name = "prgbar";
            prgbar.Size = new System.Drawing.Size(196, 13);
            prgbar.TabIndex = 12;
            prgbar.Visible = false;
            // 
            // lbDetalhes
            // 
            lbDetalhes.AutoEllipsis = true;
            lbDetalhes.AutoSize = true;
            lbDetalhes.DoNotTranslate = true;
            lbDetalhes.IsTranslated = false;
            lbDetalhes.Location = new System.Drawing.Point(74, 71);
            lbDetalhes.Name = "lbDetalhes";
            lbDetalhes.Size = new System.Drawing.Size(0, 13);
            lbDetalhes.TabIndex = 14;
            lbDetalhes.Visible = false;
            // 
            // nudAno
            // 
            nudAno.Location = new System.Drawing.Point(77, 12);
            nudAno.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            nudAno.Minimum = new decimal(new int[] {
            2010,
            0,
            0,
            0});
            nudAno.Name = "nudAno";
            nudAno.ShowMoney = false;
            nudAno.Size = new System.Drawing.Size(56, 20);
            nudAno.TabIndex = 15;
            nudAno.Value = new decimal(new int[] {
            2010,
            0,
            0,
            0});
            // 
            // cLabel1
            // 
            cLabel1.AutoSize = true;
            cLabel1.Location = new System.Drawing.Point(14, 19);
            cLabel1.Name = "cLabel1";
            cLabel1.Size = new System.Drawing.Size(26, 13);
            cLabel1.TabIndex = 16;
            cLabel1.Text = "Ano";
            // 
            // cLabel2
            // 
            cLabel2.AutoSize = true;
            cLabel2.Location = new System.Drawing.Point(194, 19);
            cLabel2.Name = "cLabel2";
            cLabel2.Size = new System.Drawing.Size(27, 13);
            cLabel2.TabIndex = 18;
            cLabel2.Text = "Mês";
            cLabel2.Click += cLabel2_Click;
            // 
            // nudMes
            // 
            nudMes.Location = new System.Drawing.Point(227, 12);
            nudMes.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            nudMes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            nudMes.Name = "nudMes";
            nudMes.ShowMoney = false;
            nudMes.Size = new System.Drawing.Size(46, 20);
            nudMes.TabIndex = 17;
            nudMes.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // frmExportSAFTMesal
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(285, 140);
            Controls.Add(cLabel2);
            Controls.Add(nudMes);
            Controls.Add(cLabel1);
            Controls.Add(nudAno);
            Controls.Add(lbDetalhes);
            Controls.Add(lbProgresso);
            Controls.Add(prgbar);
            Controls.Add(mioGroupBox2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmExportSAFTMesal";
            ShowInTaskbar = false;
            Text = "Exportar Ficheiro SAF-T PT";
            mioGroupBox2.ResumeLayout(false);
            ((ISupportInitialize)nudAno).EndInit();
            ((ISupportInitialize)nudMes).EndInit();
            ResumeLayout(false);
            PerformLayout();

		}
		#endregion
	}
}
