/*
 * Builds one line of an invoice record from a DocumentoLinha whose Documento is already attached.
 * The constructor formats the quantity, price and date. It then chooses whether the line amount
 * goes to DebitAmount or CreditAmount: GetValorDebito and GetValorCredito pick a value from the
 * line and document types, and a negative unit price swaps the two. Tax data and exemption reasons
 * are filled only when the line has a product, and a reference is added when the document reverses
 * another. String fields this constructor doesn't assign stay null, which XmlSerializer leaves
 * out.
 */
using System;
using System.Windows.Forms;
using MicroIO;
using MicroIO.Types.Enums2;
using MicroIO.Business.Documentos;
using MicroIO.Business.Taxes.IVA;
using MicroIO.Business.Produtos;
using MicroIO.Sige3.Business;

namespace SAFT
{
    public class Line
    {
		private string _LineNumber;
        
		private string _ProductCode;
        
		private string _ProductDescription;
        
		private string _Quantity;
        
		private string _UnitOfMeasure;
        
		private decimal _UnitPrice;

        
		private string _TaxPointDate;
        
		private string _Description;
        
		private string _DebitAmount;
        
		private string _CreditAmount;
        
		private Tax _Tax;
        
		private string _TaxExemptionReason;
        
		private string _TaxExemptionCode;
        
		private string _SettlementAmount;
        
		int _contadorlinha = 0;
        
        /// <summary>
        /// Unsigned amounts kept as decimals beside their formatted strings, so code in the same
        /// assembly can use the numbers without parsing them.
        /// </summary>
        internal decimal valorADebito;
        internal decimal valorACredito;

        /// <summary>
        /// Parameterless constructor, which XmlSerializer needs; every value comes from Init.
        /// </summary>
        public Line() 
        {
            Init();
        }

        /// <summary>
        /// Does not call Init, so ProductCode, ProductDescription, TaxExemptionCode and References
        /// stay null unless set below. dl.Documento must be non-null, because its date and type are
        /// read unconditionally.
        /// </summary>
        public Line(DocumentoLinha dl,int linha)
        {
            _Tax = new Tax();

            _LineNumber = linha.ToString();


            SAFT.GetSaftProduct(dl);
			
			
			
			if (dl.Produto != null)
            {
                _ProductCode = dl.Produto.Codigo.ToString();
                _ProductDescription = dl.Produto.Descricao;
            }

            _Quantity = SAFT.Format(dl.Quant);

            // When DescontoTaxa equals 1 the price is zero; otherwise it is the SAF-T price
            // without VAT minus withholding. The sign is kept here to steer the debit/credit
            // choice and dropped when stored, e.g. -5 stores 5.
            decimal unitPrice = dl.DescontoTaxa == 1 ? MioConv.Arredondamento(0m, 6) : (dl.SAFTPrecoSemIva - dl.TotalRetencao);
            _UnitPrice = Math.Abs(unitPrice);
            
			_TaxPointDate = SAFT.FormatDate(dl.Documento.Data);

            _Description = dl.Descricao;

            // A negative price swaps the two sides. A Fatura line with a stored total of 100 and
            // no withholding is normally a credit of 100, but with a negative unit price it
            // becomes a debit of 100.
            if (unitPrice < 0)
            {
                valorACredito= Math.Abs(GetValorDebito(dl));
                valorADebito = Math.Abs(GetValorCredito(dl));
            }
            else
            {
                valorADebito = Math.Abs(GetValorDebito(dl));
                valorACredito = Math.Abs(GetValorCredito(dl));
            }

            // Only non-zero sides are written. When both are zero, CreditAmount still gets the
            // formatted zero so the line carries one amount.
            if (valorADebito != 0) _DebitAmount = SAFT.Format(valorADebito);
            if (valorACredito != 0) _CreditAmount = SAFT.Format(valorACredito);
            if (valorADebito == 0 && valorACredito == 0) _CreditAmount = SAFT.Format(0m);

            _UnitOfMeasure = "Unidades";

            if (dl.Produto != null)
            {
                _Tax.TaxCode = TaxTableEntry.GetTipoIva((IvaTipoCodigoTipos)dl.IvaTipoCodigo);
                _Tax.TaxCountryRegion = "PT";
                // IvaTaxa is a fraction; multiplying by 100 and casting to int drops any decimals,
                // e.g. 0.23 gives "23".
                _Tax.TaxPercentage = (int)(dl.IvaTaxa * 100d) + "";
                // A zero rate takes the line's own exemption reason and code. When that reason is
                // empty, both come from the Iva entry for rate 0, replacing any code the line had.
                // A non-zero rate sets the reason to null so it is left out.
                if (dl.IvaTaxa == 0)
                {
                    _TaxExemptionReason = dl.MotivoIva;
                    _TaxExemptionCode = dl.MotivoCodigoIva;

                    if (string.IsNullOrEmpty(_TaxExemptionReason))
                    {
                        Iva ivatemp = Iva.GetByTaxa(Sige3AppBase.Database, dl.IvaTaxa);
                        _TaxExemptionReason = ivatemp.Motivo;
                        _TaxExemptionCode = ivatemp.MotivoCodigo;
                    }
                }
                else _TaxExemptionReason = null;
                _Tax.TaxType = "IVA";
            }

            // The settlement amount is the line's total discount, formatted with the pattern
            // "0.00".
            _SettlementAmount = SAFT.Format(dl.TotalDesconto, "0.00");

            //Notas de Crédito
            if (dl.Documento.refDocumentoExtorno > 0 && dl.Documento.DocumentoOrigem != null)
            {
                References r = new References();
                r.Reference = dl.Documento.DocumentoOrigem.InvoiceNoWithID;
                this.References = r;
            }
        }

        /// <summary>
        /// For credit-note lines, the VAT-inclusive price minus withholding is a debit on
        /// FaturaRecibo and NotaCrédito documents. For other lines, the stored total without VAT
        /// minus withholding is a debit on NotaEncomenda, GuiaTransporte and NotaDebito documents.
        /// Every other pairing returns 0.
        /// </summary>
        private decimal GetValorDebito(DocumentoLinha dl)
        {
            if (dl.Tipo == DocumentoLinhaTipos.NotaCredito)
            {
                switch (dl.Documento.TipoDocumento.Tipo)
                {
                    case TiposDocumento.FaturaRecibo: 
                    case TiposDocumento.NotaCrédito: return dl.Preco1ComIva - dl.TotalRetencao;
                    default: return 0;
                }
            }

            switch (dl.Documento.TipoDocumento.Tipo)
            {
                case TiposDocumento.NotaEncomenda:
                case TiposDocumento.GuiaTransporte:
                case TiposDocumento.NotaDebito: return dl.TotalSemIvaGuardado - dl.TotalRetencao;
            }
            return 0;
        }

        /// <summary>
        /// Mirror of GetValorDebito. Credit-note lines credit on NotaEncomenda, GuiaTransporte and
        /// NotaDebito, and other lines credit on Fatura, VendaADinheiro, FaturaRecibo, NotaCrédito
        /// and Encomenda. A document type missing from both lists gives 0 on both sides, which
        /// leads to the zero credit in the constructor.
        /// </summary>
        private decimal GetValorCredito(DocumentoLinha dl)
        {
            if (dl.Tipo == DocumentoLinhaTipos.NotaCredito)
            {
                switch (dl.Documento.TipoDocumento.Tipo)
                {
                    case TiposDocumento.NotaEncomenda:
                    case TiposDocumento.GuiaTransporte:
                    case TiposDocumento.NotaDebito: return dl.Preco1ComIva-dl.TotalRetencao;
                    default: return 0;
                }
            }
            switch (dl.Documento.TipoDocumento.Tipo)
            {
                case TiposDocumento.Fatura:
                case TiposDocumento.VendaADinheiro:
                case TiposDocumento.FaturaRecibo:
                case TiposDocumento.NotaCrédito:
                case TiposDocumento.Encomenda: return dl.TotalSemIvaGuardado - dl.TotalRetencao;
            }
            return 0;
        }

        /// <summary>
        /// Used only by the parameterless constructor; DebitAmount, CreditAmount and
        /// TaxExemptionReason are not set and stay null.
        /// </summary>
        private void Init()
        {
            _LineNumber = "";
            _ProductCode = "";
            _ProductDescription = "";
            _Quantity = "";
            _UnitOfMeasure = "";
            _UnitPrice = 0;
            _TaxPointDate = "";
            _Description = "";
            _Tax = new Tax();
            _SettlementAmount = "";
            _TaxExemptionCode = "";
        }

        
		public string LineNumber
        {
            get { return _LineNumber; }
            set { _LineNumber = value; }
        }

        
		public string ProductCode
        {
            get { return _ProductCode; }
            set { _ProductCode = value; }
        }

        
		public string ProductDescription
        {
            get { return _ProductDescription; }
            set { _ProductDescription = value; }
        }

        
		public string Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }

        
		public string UnitOfMeasure
        {
            get { return _UnitOfMeasure; }
            set { _UnitOfMeasure = value; }
        }

        
		public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        
		public string TaxPointDate
        {
            get { return _TaxPointDate; }
            set { _TaxPointDate = value; }
        }

        public References References { get; set; } 

        
		public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        
		public string DebitAmount
        {
            get { return _DebitAmount; }
            set { _DebitAmount = value; }
        }

        
		public string CreditAmount
        {
            get { return _CreditAmount; }
            set { _CreditAmount = value; }
        }

        
		public Tax Tax
        {
            get { return _Tax; }
            set { _Tax = value; }
        }

        
		public string TaxExemptionReason
        {
            get { return _TaxExemptionReason; }
            set { _TaxExemptionReason = value; }
        }

        
		public string TaxExemptionCode
        {
            get { return _TaxExemptionCode; }
            set { _TaxExemptionCode = value; }
        }

        
		public string SettlementAmount
        {
            get { return _SettlementAmount; }
            set { _SettlementAmount = value; }
        }
    }
}
