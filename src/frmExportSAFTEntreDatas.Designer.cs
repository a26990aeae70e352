using System;
using System.Windows.Forms;

namespace SAFT {
	partial class frmExportSAFTEntreDatas {
		/// <summary>
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Limpar os recursos que estão sendo usados.
		/// </summary>
		/// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código gerado pelo Windows Form Designer

		/// <summary>
		/// Método necessário para suporte do Designer - não modifique 
		/// o conteúdo deste método com o editor de códigos.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.mioGroupBox2 = new MicroIO.Forms.Containers.MioGroupBox();
			this.botOK = new MicroIO.Forms.Common.MioBotao();
			this.botCancel = new MicroIO.Forms.Common.MioBotao();
			this.lbProgresso = new MicroIO.Forms.Common.MioLabel();
			this.prgbar = new MicroIO.Forms.Common.MioProgressBar();
			this.lbDetalhes = new MicroIO.Forms.Common.MioLabel();
			this.mioLabel1 = new MicroIO.Forms.Common.MioLabel();
			this.mioLabel2 = new MicroIO.Forms.Common.MioLabel();
			this.dtInicio = new MicroIO.Forms.NewForms.CommonControls.CDateTime(this.components);
			this.dtFim = new MicroIO.Forms.NewForms.CommonControls.CDateTime(this.components);
			this.mioGroupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mioGroupBox2
			// 
			this.mioGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.mioGroupBox2.Controls.Add(this.botOK);
			this.mioGroupBox2.Controls.Add(this.botCancel);
			this.mioGroupBox2.DoNotTranslate = false;
			this.mioGroupBox2.Location = new System.Drawing.Point(4, 87);
			this.mioGroupBox2.Name = "mioGroupBox2";
			this.mioGroupBox2.Size = new System.Drawing.Size(279, 46);
			this.mioGroupBox2.TabIndex = 11;
			this.mioGroupBox2.TabStop = false;
			// 
			// botOK
			// 
			this.botOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.botOK.CheckPermission = true;
			this.botOK.CommandID = ((long)(0));
			this.botOK.CommandKey = "";
			this.botOK.DefaultButton = true;
			this.botOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.botOK.Enabled2 = true;
			this.botOK.Formato = MicroIO.Forms.Common.MioBotao.Formatos.VERTICAL;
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
			this.botOK.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.NORMAL;
			this.botOK.UseVisualStyleBackColor = true;
			// 
			// botCancel
			// 
			this.botCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.botCancel.CheckPermission = false;
			this.botCancel.CommandID = ((long)(0));
			this.botCancel.CommandKey = "";
			this.botCancel.DefaultButton = false;
			this.botCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.botCancel.Enabled2 = true;
			this.botCancel.Formato = MicroIO.Forms.Common.MioBotao.Formatos.VERTICAL;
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
			this.botCancel.Tipo = MicroIO.Forms.Common.MioBotao.Tipos.CANCEL;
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
			// mioLabel1
			// 
			this.mioLabel1.AutoEllipsis = true;
			this.mioLabel1.AutoSize = true;
			this.mioLabel1.DoNotTranslate = false;
			this.mioLabel1.IsTranslated = false;
			this.mioLabel1.Location = new System.Drawing.Point(14, 20);
			this.mioLabel1.Name = "mioLabel1";
			this.mioLabel1.Size = new System.Drawing.Size(37, 13);
			this.mioLabel1.TabIndex = 15;
			this.mioLabel1.Text = "Início:";
			this.mioLabel1.Visible = false;
			this.mioLabel1.Click += new System.EventHandler(this.mioLabel1_Click);
			// 
			// mioLabel2
			// 
			this.mioLabel2.AutoEllipsis = true;
			this.mioLabel2.AutoSize = true;
			this.mioLabel2.DoNotTranslate = false;
			this.mioLabel2.IsTranslated = false;
			this.mioLabel2.Location = new System.Drawing.Point(155, 20);
			this.mioLabel2.Name = "mioLabel2";
			this.mioLabel2.Size = new System.Drawing.Size(26, 13);
			this.mioLabel2.TabIndex = 16;
			this.mioLabel2.Text = "Fim:";
			this.mioLabel2.Visible = false;
			// 
			// dtInicio
			// 
			this.dtInicio.CustomFormat = "dd-MM-yyyy";
			this.dtInicio.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtInicio.Location = new System.Drawing.Point(54, 14);
			this.dtInicio.Name = "dtInicio";
			this.dtInicio.NullToToday = true;
			this.dtInicio.Size = new System.Drawing.Size(81, 20);
			this.dtInicio.TabIndex = 17;
			this.dtInicio.Value = new System.DateTime(2016, 4, 7, 0, 0, 0, 0);
			// 
			// dtFim
			// 
			this.dtFim.CustomFormat = "dd-MM-yyyy";
			this.dtFim.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtFim.Location = new System.Drawing.Point(187, 14);
			this.dtFim.Name = "dtFim";
			this.dtFim.NullToToday = true;
			this.dtFim.Size = new System.Drawing.Size(84, 20);
			this.dtFim.TabIndex = 18;
			// 
			// frmExportSAFTEntreDatas
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(285, 140);
			this.Controls.Add(this.dtFim);
			this.Controls.Add(this.dtInicio);
			this.Controls.Add(this.mioLabel2);
			this.Controls.Add(this.mioLabel1);
			this.Controls.Add(this.lbDetalhes);
			this.Controls.Add(this.lbProgresso);
			this.Controls.Add(this.prgbar);
			this.Controls.Add(this.mioGroupBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmExportSAFTEntreDatas";
			this.ShowInTaskbar = false;
			this.Text = "Exportar Ficheiro SAF-T PT";
			this.mioGroupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private MicroIO.Forms.Containers.MioGroupBox mioGroupBox2;
		private MicroIO.Forms.Common.MioBotao botOK;
		private MicroIO.Forms.Common.MioBotao botCancel;
		private MicroIO.Forms.Common.MioLabel lbProgresso;
		private MicroIO.Forms.Common.MioProgressBar prgbar;
		private MicroIO.Forms.Common.MioLabel lbDetalhes;
		private MicroIO.Forms.Common.MioLabel mioLabel1;
		private MicroIO.Forms.Common.MioLabel mioLabel2;
		private MicroIO.Forms.NewForms.CommonControls.CDateTime dtInicio;
		private MicroIO.Forms.NewForms.CommonControls.CDateTime dtFim;
	}
}
