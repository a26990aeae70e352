/*
 * Dialog that exports one calendar year to an XML file through SAFT.GerarFile. The user picks a
 * year, and once SAFTUtils.VerificacoesAntesExportacaoSAFT passes, Exporta asks for a destination
 * folder and names the file after the year's first and last day. It then runs generation
 * synchronously inside the click handler. Progress arrives through the static SAFT.OnNewLine
 * event, which Exporta subscribes to before generating and unsubscribes from on each exit path
 * after that. Errors raised by MasterFiles reach a message box through MasterFiles.OnError.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MicroIO;
using MicroIO.Regional;
using MicroIO.Forms;
using MicroIO.Forms.Containers;
using MicroIO.Forms.Common;
    

namespace SAFT
{
    public class frmExportSAFTAnual : MicroIO.Forms.FormMioBase
    {
        private MioGroupBox mioGroupBox2;
        private MioBotao botOK;
        private MioBotao botCancel;
        private MioLabel lbProgresso;
        private MioProgressBar prgbar;
        private MioLabel lbDetalhes;
        private MicroIO.Forms.NewForms.CommonControls.CNumericUpAndDownInt nudAno;
        private MicroIO.Forms.NewForms.CommonControls.CLabel cLabel1;
        private System.ComponentModel.IContainer components = null;

        public frmExportSAFTAnual()
        {
            InitializeComponent();

            prgbar.Visible = false;
            lbProgresso.Visible = false;
            lbDetalhes.Visible = false;

            this.prgbar.Maximum = 100;
            InitButtons();
            botOK.Click += new EventHandler(botOK_Click);
            // Runs after InitializeComponent, so it replaces the designer's starting value of
            // 2010; the spinner accepts 2010 to 9999.
            nudAno.Value = DateTime.Now.Year;
        }

        void botOK_Click(object sender, EventArgs e)
        {            
            // Set before the checks, so the modal dialog closes once this handler returns, whether
            // the checks pass or the export succeeds. Exporta switches it to Cancel only when the
            // folder dialog is cancelled.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            if (SAFTUtils.VerificacoesAntesExportacaoSAFT())
                Exporta(new DateTime((int)nudAno.Value, 1, 1), new DateTime((int)nudAno.Value, 12, 31));
        }

        // botoes
        void InitButtons()
        {
            botOK.Icone = MicroIO.Resources.Resources.GetIcon("icon_ok");
            botCancel.Icone = MicroIO.Resources.Resources.GetIcon("Cancel");      
        }

        void Exporta(DateTime inicio, DateTime fim)
        {
            String file = "";
            String folder = "";

            // If the folder dialog is cancelled, the method returns early and the dialog closes
            // with Cancel.
            this.botOK.Enabled = false;
            using (FolderBrowserDialog FolderPicker = new FolderBrowserDialog())
            {
                FolderPicker.Description = Translator.Translate("Pasta destino para o ficheiro SAFT");
                if (FolderPicker.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    folder = FolderPicker.SelectedPath;
                }
                else
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return;
                }
            }
            
            // For year Y the result is the folder followed by "\SAFT deY0101aY1231.xml", with no
            // separator between the words and the dates.
            file = folder + "\\SAFT de" + inicio.ToString("yyyyMMdd") + "a" + fim.ToString("yyyyMMdd") + ".xml";  
            SAFT x = new SAFT();
            // Assigned rather than added, so it replaces whatever handler was set before.
            MasterFiles.OnError = new Sub<string>(ShowError);
            // The event is static, so each exit path below must remove this handler, or the form
            // would keep receiving progress calls after it closes.
            SAFT.OnNewLine += new SAFT._OnNewLine(SAFT_OnNewLine);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            prgbar.Visible = true;
            lbProgresso.Visible = true;
            lbDetalhes.Visible = true;
            try
            {
                // On a false result this method shows no message; it only restores the cursor, the
                // event subscription and the button.
                if (!x.GerarFile(file, inicio, fim))
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);
                    this.botOK.Enabled = true;
                    return;
                }
            }
            catch (Exception e)
            {                
                this.Cursor = System.Windows.Forms.Cursors.Default;
                SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);                
                MsgBox.Go(MsgTipo.Critico, "Ocorreu um erro a gerar o ficheiro:\r\n" + e.Message, MsgBots.Ok);
                // The exception is both shown to the user and written to the application log
                // before the button is re-enabled.
                MicroIO.Applications.MioApplicationBase.Log(e);
                this.botOK.Enabled = true;
                return;
            }
            
            SAFT.OnNewLine -= new SAFT._OnNewLine(SAFT_OnNewLine);                
            this.Cursor = System.Windows.Forms.Cursors.Default;
            MsgBox.Go(MsgTipo.Informacao, file + Translate(" criado com sucesso!"), MsgBots.Ok, true);
            this.botOK.Enabled = true;
        }

        void SAFT_OnNewLine(int line, int total, string details)
        {
            System.Windows.Forms.Application.DoEvents();
            this.prgbar.Maximum = total;
            this.prgbar.Value = line;
            this.lbDetalhes.Text = details;
        }

        void ShowError(string error)
        {
            MsgBox.ShowError(error);
        }

        /// <summary>
        /// Shows the dialog modally and disposes it once it closes.
        /// </summary>
        public static void Run()
        {
            using (frmExportSAFTAnual frm = new frmExportSAFTAnual())
                frm.ShowDialog();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the spinner and the label, which the designer created with it as
            // their container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mioGroupBox2 = new MicroIO.Forms.Containers.MioGroupBox();
            this.botOK = new MicroIO.Forms.Common.MioBotao();
            this.botCancel = new MicroIO.Forms.Common.MioBotao();
            this.lbProgresso = new MicroIO.Forms.Common.MioLabel();
            this.prgbar = new MicroIO.Forms.Common.MioProgressBar();
            this.lbDetalhes = new MicroIO.Forms.Common.MioLabel();
            this.nudAno = new MicroIO.Forms.NewForms.CommonControls.CNumericUpAndDownInt(this.components);
            this.cLabel1 = new MicroIO.Forms.NewForms.CommonControls.CLabel(this.components);
            this.mioGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAno)).BeginInit();
            this.SuspendLayout();
            // 
            // mioGroupBox2
            // 
            this.mioGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.mioGroupBox2.Controls.Add(this.botOK);
            this.mioGroupBox2.Controls.Add(this.botCancel);
            this.mioGroupBox2.DoNotTranslate = false;
            this.mioGroupBox2.Location = new System.Drawing.Point(4, 89);
            this.mioGroupBox2.Name = "mioGroupBox2";
            this.mioGroupBox2.Size = new System.Drawing.Size(279, 46);
            this.mioGroupBox2.TabIndex = 11;
            this.mioGroupBox2.TabStop = false;
            // 
            // botOK
            // 
            this.botOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.botOK.CheckPermission = true;
            this.botOK.CommandID = ((long)(0));
            this.botOK.CommandKey = "";
            this.botOK.DefaultButton = true;
            this.botOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.botOK.Enabled2 = true;
            this.botOK.Formato = MicroIO.Forms.Common.MioBotao.Formatos.Normal;
            this.botOK.Hash = null;
            this.botOK.Icone = null;
            this.botOK.IconKey = null;
            this.botOK.Image = null;
            this.botOK.IsTranslated = false;
            this.botOK.Location = new System.Drawing.Point(108, 12);
            this.botOK.Name = "botOK";
            this.botOK.ShortcutText = "";
            this.botOK.ShowShortcut = false;
            this.botOK.Size = new System.Drawing.Size(80, 28);
            this.botOK.TabIndex = 0;
            this.botOK.Text = "Confirmar";
            this.botOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.botOK.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.Normal;
            this.botOK.UseVisualStyleBackColor = true;
            // 
            // botCancel
            // 
            this.botCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.botCancel.CheckPermission = false;
            this.botCancel.CommandID = ((long)(0));
            this.botCancel.CommandKey = "";
            this.botCancel.DefaultButton = false;
            this.botCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.botCancel.Enabled2 = true;
            this.botCancel.Formato = MicroIO.Forms.Common.MioBotao.Formatos.Normal;
            this.botCancel.Hash = "Cancel";
            this.botCancel.Icone = null;
            this.botCancel.IconKey = null;
            this.botCancel.Image = null;
            this.botCancel.IsTranslated = false;
            this.botCancel.Location = new System.Drawing.Point(194, 12);
            this.botCancel.Name = "botCancel";
            this.botCancel.ShortcutText = "";
            this.botCancel.ShowShortcut = false;
            this.botCancel.Size = new System.Drawing.Size(75, 28);
            this.botCancel.TabIndex = 1;
            this.botCancel.Text = "Cancelar";
            this.botCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.botCancel.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.Rejeitar;
            this.botCancel.UseVisualStyleBackColor = true;
            // 
            // lbProgresso
            // 
            this.lbProgresso.AutoEllipsis = true;
            this.lbProgresso.AutoSize = true;
            this.lbProgresso.DoNotTranslate = false;
            this.lbProgresso.IsTranslated = false;
            this.lbProgresso.Location = new System.Drawing.Point(14, 56);
            this.lbProgresso.Name = "lbProgresso";
            this.lbProgresso.Size = new System.Drawing.Size(57, 13);
            this.lbProgresso.TabIndex = 13;
            this.lbProgresso.Text = "Progresso:";
            this.lbProgresso.Visible = false;
            // 
            // prgbar
            // 
            this.prgbar.Location = new System.Drawing.Point(77, 56);
            this.prgbar.Name = "prgbar";
            this.prgbar.Size = new System.Drawing.Size(196, 13);
            this.prgbar.TabIndex = 12;
            this.prgbar.Visible = false;
            // 
            // lbDetalhes
            // 
            this.lbDetalhes.AutoEllipsis = true;
            this.lbDetalhes.AutoSize = true;
            this.lbDetalhes.DoNotTranslate = true;
            this.lbDetalhes.IsTranslated = false;
            this.lbDetalhes.Location = new System.Drawing.Point(74, 71);
            this.lbDetalhes.Name = "lbDetalhes";
            this.lbDetalhes.Size = new System.Drawing.Size(0, 13);
            this.lbDetalhes.TabIndex = 14;
            this.lbDetalhes.Visible = false;
            // 
            // nudAno
            // 
            this.nudAno.Location = new System.Drawing.Point(77, 12);
            this.nudAno.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.nudAno.Minimum = new decimal(new int[] {
            2010,
            0,
            0,
            0});
            this.nudAno.Name = "nudAno";
            this.nudAno.ShowMoney = false;
            this.nudAno.Size = new System.Drawing.Size(50, 20);
            this.nudAno.TabIndex = 15;
            this.nudAno.Value = new decimal(new int[] {
            2010,
            0,
            0,
            0});
            // 
            // cLabel1
            // 
            this.cLabel1.AutoSize = true;
            this.cLabel1.Location = new System.Drawing.Point(39, 19);
            this.cLabel1.Name = "cLabel1";
            this.cLabel1.Size = new System.Drawing.Size(29, 13);
            this.cLabel1.TabIndex = 16;
            this.cLabel1.Text = "Ano:";
            // 
            // frmExportSAFTAnual
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(285, 140);
            this.Controls.Add(this.cLabel1);
            this.Controls.Add(this.nudAno);
            this.Controls.Add(this.lbDetalhes);
            this.Controls.Add(this.lbProgresso);
            this.Controls.Add(this.prgbar);
            this.Controls.Add(this.mioGroupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportSAFTAnual";
            this.ShowInTaskbar = false;
            this.Text = "Exportar Ficheiro SAF-T PT";
            this.mioGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudAno)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
