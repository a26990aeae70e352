/*
 * Collects the sales documents to export from the shared SAFT.Documentos list into Invoice
 * entries. It keeps only documents that have a third party or a user and a sales document type.
 * While collecting, it checks that the numbers within each series run without gaps, and it aborts
 * on the first gap. Afterwards it records the entry count and sums the credit and debit values of
 * the lines of every invoice whose status is not "A". Progress goes out through the static
 * OnNewLine event, which SourceDocuments relays.
 */
using MicroIO.Business.Documentos;
using MicroIO.Types.Enums2;
using System;
using System.Collections.Generic;

namespace SAFT
{
    public class SalesInvoices
    {
        public delegate void _OnNewLine(int line, int total, string details);
        /// <summary>
        /// Static, so one handler set is shared by all instances; SourceDocuments subscribes to it.
        /// </summary>
        private static event _OnNewLine _onNewLine;
        public static event _OnNewLine OnNewLine
        {
            add { _onNewLine += value; }
            remove { _onNewLine -= value; }
        }
        private static void RaiseNewLine(int line, int total, string details)
        {
            if (_onNewLine != null)
                _onNewLine(line, total, details);
        }

        private AuditFile Parent;

        #region ctor

        public SalesInvoices()
        {
            Init();
        }
        public SalesInvoices(AuditFile parent)
        {
            Parent = parent;
            Init();
        }
        private void Init()
        {
            // The entry count is kept as text and is set from the number of accepted documents at
            // the end of GerarFile.
            _NumberOfEntries = "";
            _TotalDebit = 0;
            _TotalCredit = 0;
            _Invoice = new List<Invoice>();
        }

        #endregion

        #region Atributos

        private string _NumberOfEntries;
        public string NumberOfEntries
        {
            get { return _NumberOfEntries; }
            set { _NumberOfEntries = value; }
        }

        private decimal _TotalDebit;
        public decimal TotalDebit
        {
            get { return _TotalDebit; }
            set { _TotalDebit = value; }
        }

        private decimal _TotalCredit;
        public decimal TotalCredit
        {
            get { return _TotalCredit; }
            set { _TotalCredit = value; }
        }

        private List<Invoice> _Invoice;
        [System.Xml.Serialization.XmlElement]
        public List<Invoice> Invoice
        {
            get { return _Invoice; }
            set { _Invoice = value; }
        }

        #endregion

        /// <summary>
        /// The dates are not used; the documents come only from SAFT.Documentos.
        /// </summary>
        public bool GerarFile(DateTime inicio, DateTime fim)
        {
            // i counts accepted documents, n holds the current series and u holds the last number
            // accepted in it.
            int i = 0;
            decimal credito = 0;
            decimal debito = 0;
            RaiseNewLine(0, SAFT.Documentos.Count, "A gerar documentos");
            long n = 0;
            int u = 0;
            foreach (Documento d in SAFT.Documentos)
            {
                if ((d.Terceiro != null || d.Utilizador != null) && CheckTipo(d))
                {
                    // The first document, or a change of series, resets u to one below the current
                    // number, so that document passes the gap test. Gaps are therefore caught only
                    // between documents of one series that follow each other in the list.
                    if (n == 0 || n != d.refTipoDocumentoSerie)
                    {
                        n = d.refTipoDocumentoSerie;
                        u = d.Num - 1;
                    }
                    // Example: for numbers 7, 8 and 10 in one series, u is 8 when 10 arrives, so 9
                    // differs from 10 and the export stops with a message naming the series, 10
                    // and 8.
                    if (n == d.refTipoDocumentoSerie && u + 1 != d.Num)
                    {
                        MicroIO.Forms.MsgBox.ShowError("Existem erros na sincronização dos documentos. Por favor contactar a equipa de suporte. Série: " + d.refTipoDocumentoSerie +
                            "| numero documento do salto " + d.Num + "| ultimo numero certo " + u);
                        return false;
                    }
                    Invoice Inv = new Invoice(d);
                    _Invoice.Add(Inv);
                    i++;
                    // u moves on only for accepted documents, so documents that were filtered out
                    // do not affect the gap check.
                    u = d.Num;
                }
                // Fires for every document, skipped ones included, with i as the count accepted so
                // far, so the step number can trail the position in the list.
                RaiseNewLine(i, SAFT.Documentos.Count, "A gerar documentos " + i.ToString());
            }
            _NumberOfEntries = i.ToString();
            for (int j = 0; j < _Invoice.Count; j++)
            {
                // Invoices with status "A" still count toward NumberOfEntries but add nothing to
                // the credit and debit totals.
                if (_Invoice[j].DocumentStatus.InvoiceStatus != "A")
                {
                    for (int k = 0; k < _Invoice[j].Line.Count; k++)
                    {
                        credito += _Invoice[j].Line[k].valorACredito;
                        debito += _Invoice[j].Line[k].valorADebito;
                    }
                }
            }
            _TotalCredit = credito;
            _TotalDebit = debito;
            RaiseNewLine(SAFT.Documentos.Count, SAFT.Documentos.Count, "A gerar documentos");
            return true;
        }

        /// <summary>
        /// Sales document types accepted for export; GerarFile skips documents of any other type.
        /// </summary>
        private bool CheckTipo(Documento d)
        {
            switch (d.TipoDocumento.Tipo)
            {
                case TiposDocumento.FTShopping:
                case TiposDocumento.NotaCrédito:
                case TiposDocumento.TalãoDevolução:
                case TiposDocumento.VendasAberta:
                case TiposDocumento.Visa:
                case TiposDocumento.NotaDebito:
                case TiposDocumento.OutrosDocsTitulos:
                case TiposDocumento.Trânsito:
                case TiposDocumento.VendaADinheiro:
                    return true;
                default:
                    return false;
            }
        }
    }
}
