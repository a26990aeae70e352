/*
 * Turns one Documento into an invoice record of the audit file, with its lines and totals. The
 * Documento constructor does all the work: it copies the number, dates and type, resolves a
 * customer ID through SAFT.Consumidores and normalises the hash fields. It then picks an activity
 * code through GetCiclo, GetEstablecimento and GetCAE, loads the document lines from the database,
 * wraps each billable one in a Line and fills DocumentTotals. It reads lookups held statically by
 * SAFT (CAES, Produtos, Documentos), so these must be loaded before invoices are built.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MicroIO.Data.Sige3;
using MicroIO.Regional;
using MicroIO.Types.Enums2;
using MicroIO.Business.Config;
using MicroIO.Business.Documentos;
using MicroIO.Business.Utilizadores;
using MicroIO.Business.Taxes.IVA;
using MicroIO.Business.Produtos;
using MicroIO.Sige3.Business;
using System.Xml.Serialization;

namespace SAFT
{
    public class Invoice
    {
        string _InvoiceNo = "";
        /// <summary>
        /// ATCUD, Hash and HashControl default to "0" rather than empty, so a document without a
        /// stored signature still carries a value.
        /// </summary>
        string _ATCUD = "0";
        string _Hash = "0";
        string _HashControl = "0";
        DocumentStatus _DocumentStatus;
        string _Period = "";
        string _InvoiceDate = "";
        string _InvoiceType = "";
        string _SystemEntryDate = "";
        string _TransactionID = "";
        string _CustomerID = "";
        List<Line> _Line;
        DocumentTotals _DocumentTotals;

        /// <summary>
        /// Parameterless constructor, as XmlSerializer needs; lines, totals, status and special
        /// regimes stay null on this path.
        /// </summary>
        public Invoice()
        {
            Init();
        }

        public Invoice(Documento d)
        {
            Init();
            SpecialRegimes = new SpecialRegime();

            _Line = new List<Line>();

            _InvoiceNo = d.InvoiceNoWithID;

            _DocumentTotals = new DocumentTotals();

            // The month number is used without a leading zero, e.g. a March document gives "3".
            _Period = d.Data.Month.ToString();
            _InvoiceDate = SAFT.FormatDate(d.Data);
            _InvoiceType = Invoice.GetType(d);
            _SystemEntryDate = SAFT.FormatDateTime(d.DataCriacao);

            // A positive user reference marks the buyer as a system user; otherwise the
            // third-party reference is used. Phone and e-mail stay empty when the linked record
            // isn't loaded.
            bool Tipo_user = d.refUtilizador > 0;
            long Codigo_user = 0;
            string email = "";
            string telefone = "";
            if (Tipo_user)
            {
                Codigo_user = d.refUtilizador;
                if (d.Utilizador != null)
                {
                    telefone = d.Utilizador.TelCasa;
                    email = d.Utilizador.Email;
                }
            }
            else
            {
                Codigo_user = d.refTerceiro;
                if (d.Terceiro != null)
                {
                    telefone = d.Terceiro.Telefone;
                    email = d.Terceiro.email;
                }
            }

            // Both branches pass the same name, NIF and address from the document; only the code,
            // the user flag and the contact details differ.
            _CustomerID = SAFT.Consumidores.GetConsumerID(Tipo_user, d.NIF, Codigo_user, d.Nome, d.GetMoradaOnly(), d.GetLocalidadeOnly(), d.GetCodigoPostalOnly(), d.GetCodigoPostalExtencaoOnly(), telefone, email);

            // With no hash, both fields become "0". A stored hash of exactly "0" also forces
            // HashControl to "0", e.g. Hash "0" with control "1" yields "0" and "0".
            _Hash = string.IsNullOrEmpty(d.Hash) ? "0" : d.Hash;
            _HashControl = string.IsNullOrEmpty(d.Hash) ? "0" : d.HashControl;

            if (d.Hash == "0")
            {
                _HashControl = "0";
            }

            _DocumentStatus = new DocumentStatus(d);

            // Line numbers start at 1 and count only the lines kept below. SourceID, set next, is
            // the operator reference prefixed with "O", e.g. operator 12 gives "O12".
            int lineNo = 1;
            Line l;
            //Linhas

            SourceID = "O" + d.refOperador;

            // A CAE stored on the document wins. Otherwise, when the CAE table has rows, GetCAE
            // looks one up by establishment and cycle; if nothing matches, EACCode stays null.
            if (!string.IsNullOrEmpty(d.CAE))
                EACCode = d.CAE;
            else
            {
                if (SAFT.CAES.Count > 0)
                {
                    string result = GetCAE(GetEstablecimento(d), GetCiclo(d));
                    if (!string.IsNullOrEmpty(result)) EACCode = result;
                }
            }

            // Lines are read from the database for this document rather than taken from the
            // Documento object.
            DocumentoLinhaList dll = new DocumentoLinhaList(Sige3AppBase.Database);
            dll.SelectByDocumento(d);

            for (int u = 0; u < dll.Count; u++)
            {
                DocumentoLinha dl = dll[u];
                // Comment, payment and credit-note lines are left out, and the numbering skips
                // them: lines of type product, comment, product become 1 and 2.
                if (dl.Tipo != DocumentoLinhaTipos.Comentario && dl.Tipo != DocumentoLinhaTipos.Pagamento && dl.Tipo != DocumentoLinhaTipos.NotaCredito)
                {
                    // The product comes from the preloaded SAFT.Produtos list, or null when it
                    // isn't there. The parent document comes from SAFT.Documentos, and Line reads
                    // it for its date and document type.
                    dl.CacheProduto(SAFT.Produtos.Find(p => p.ID == dl.refProduto));
                    dl.Documento = SAFT.Documentos.LocalGetByID(dl.refDocumento);
                    l = new Line(dl, lineNo++);                   
                    _Line.Add(l);
                }
            }

            // Gross total is the document total. Net total subtracts withholding from the total
            // without VAT, e.g. 100 without VAT and 10 withheld give 90, formatted with the
            // pattern "0.00".
            _DocumentTotals.GrossTotal = SAFT.Format(d.Total, "0.00");
            _DocumentTotals.NetTotal = SAFT.Format(d.Totais.TotalSemIva - d.Totais.TotalRetencao, "0.00");
            _DocumentTotals.TaxPayable = SAFT.Format(d.Totais.TotalIva, "0.00");

            // The settlement carries the financial discount total and reuses the document date.
            _DocumentTotals.Settlement = new Settlement();
            _DocumentTotals.Settlement.SettlementAmount = d.Totais.GetTotalDescontoFinaceiro();
            _DocumentTotals.Settlement.SettlementDate = SAFT.FormatDate(d.Data);
            
        }

        /// <summary>
        /// The cycle comes from the user's class. For a third party it is used only when there is
        /// exactly one dependent with a class, since several dependents give no single cycle. Zero
        /// means no cycle and matches the zero rows in GetCAE.
        /// </summary>
        private long GetCiclo(Documento d)
        {
            if (d.refUtilizador > 0 && d.Utilizador != null && d.Utilizador.Turma != null)
                return d.Utilizador.Turma.refCiclo;
            else if (d.refTerceiro > 0 && d.Terceiro != null && d.Terceiro.Dependentes.Count == 1 && d.Terceiro.Dependentes[0] != null && d.Terceiro.Dependentes[0].Turma != null)
                return d.Terceiro.Dependentes[0].Turma.refCiclo;
            else
                return 0;
        }

        /// <summary>
        /// A document without a workstation yields establishment 0, which GetCAE treats like the
        /// "any establishment" rows.
        /// </summary>
        private long GetEstablecimento(Documento d)
        {
            if (d.Posto != null)
                return d.Posto.refEstablecimento;
            else
                return 0;
        }

        /// <summary>
        /// Tries four matches from most to least specific, with zero in the table acting as "any".
        /// Establishment 5 and cycle 2 try (5,2), then (0,2), then (5,0), then (0,0). The first row
        /// in list order of the first step that matches wins; with no match the result is empty.
        /// </summary>
        private string GetCAE(long establecimentoid, long cicloid)
        {
            //Tenta encontrar o código CAE para o estabelecimento - turma ciclo
            List<CicloEstablecimento> list = SAFT.CAES.FindAll(p => p.refEstablecimento == establecimentoid && p.refTurmaCiclo == cicloid);
            if (list.Count > 0) return list[0].CAE;

            List<CicloEstablecimento> list2 = SAFT.CAES.FindAll(p => p.refEstablecimento == 0 && p.refTurmaCiclo == cicloid);
            if (list2.Count > 0) return list2[0].CAE;

            List<CicloEstablecimento> list3 = SAFT.CAES.FindAll(p => p.refEstablecimento == establecimentoid && p.refTurmaCiclo == 0);
            if (list3.Count > 0) return list3[0].CAE;

            List<CicloEstablecimento> list4 = SAFT.CAES.FindAll(p => p.refEstablecimento == 0 && p.refTurmaCiclo == 0);
            if (list4.Count > 0) return list4[0].CAE;
            return "";
        }

        /// <summary>
        /// An overload next to object.GetType, chosen only when a Documento is passed; it returns
        /// the document's own type code.
        /// </summary>
        public static string GetType(Documento d)
        {
            return d.GetTipo();
        }


        
        /// <summary>
        /// Resets the string fields only; Hash and HashControl keep their "0" initialisers and the
        /// collections are not created here.
        /// </summary>
        private void Init()
        {
            _InvoiceNo = "";
            _ATCUD = "0";
            _Period = "";
            _InvoiceDate = "";
            _InvoiceType = "";
            _SystemEntryDate = "";
            _TransactionID = "";
            _CustomerID = "";
        }
        
        public string InvoiceNo
        {
            get { return _InvoiceNo; }
            set { _InvoiceNo = value; }
        }

        public string ATCUD
        {
            get { return _ATCUD; }
            set { _ATCUD = value; }
        }


        
        public DocumentStatus DocumentStatus
        {
            get { return _DocumentStatus; }
            set { _DocumentStatus = value; }
        }

        
        public string Hash
        {
            get { return _Hash; }
            set { _Hash = value; }
        }

        
        public string HashControl
        {
            get { return _HashControl; }
            set { _HashControl = value; }
        }

        
        public string Period
        {
            get { return _Period; }
            set { _Period = value; }
        }

        
        public string InvoiceDate
        {
            get { return _InvoiceDate; }
            set { _InvoiceDate = value; }
        }

        
        public string InvoiceType
        {
            get { return _InvoiceType; }
            set { _InvoiceType = value; }
        }

        public SpecialRegime SpecialRegimes { get; set; } 
        public string SourceID { get; set; } 
        public string EACCode { get; set; }

        
        public string SystemEntryDate
        {
            get { return _SystemEntryDate; }
            set { _SystemEntryDate = value; }
        }

        /// <summary>
        /// Left out of the XML output; the Documento constructor never sets it, so it stays empty.
        /// </summary>
        [XmlIgnore()]
        public string TransactionID
        {
            get { return _TransactionID; }
            set { _TransactionID = value; }
        }

        
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        
        /// <summary>
        /// With XmlElement on the list, XmlSerializer writes each Line as a repeated Line element
        /// directly inside the invoice, with no wrapping element.
        /// </summary>
        [XmlElement()]
        public List<Line> Line
        {
            get { return _Line; }
            set { _Line = value; }
        }

        
        public DocumentTotals DocumentTotals
        {
            get { return _DocumentTotals; }
            set { _DocumentTotals = value; }
        }
    }
}
