/*
 * Builds the status fields for one Documento. A cancelled document gets status "A", dated by its
 * cancellation date; any other document gets "N", dated by its creation date. Both dates are
 * formatted by SAFT.FormatDateTime. SourceID is the operator reference prefixed with "O".
 */
using System;
using Microsoft.Win32;
using MicroIO;
using System.Windows.Forms;
using MicroIO.Business.Documentos;
using MicroIO.Data.Sige3;
using MicroIO.Business.Financeiro;
using MicroIO.Business.Config;
using System.Xml.Serialization;
using MicroIO.Business;


namespace SAFT
{
	#region Classes auxiliares geração do SAFT
	public class DocumentStatus {
		private Documento _doc;
		public DocumentStatus() { }

		public DocumentStatus(Documento doc) {
			_doc = doc;
			if(_doc.Anulado) {
				InvoiceStatus = "A";
				InvoiceStatusDate =  SAFT.FormatDateTime(doc.DataAnulacao);
			} else {
				InvoiceStatus = "N";
				InvoiceStatusDate = SAFT.FormatDateTime(doc.DataCriacao);
			}
			SourceID = "O" + _doc.refOperador;
			// Only a Hash that is exactly the string "0" gives "I". Any other value, null
			// included, gives "P".
			if(_doc.Hash == "0") {
				SourceBilling = "I";
			} else {
				SourceBilling = "P";
			}
		}
		public string InvoiceStatus { get; set; }

		public string InvoiceStatusDate { get; set; }

		public string Reason { get; set; }


		public string SourceID { get; set; }


		public string SourceBilling { get; set; }
	}
	#endregion
}
