/*
 * Builds the customer, product and tax-rate tables of an export from the shared SAFT.Consumidores
 * and SAFT.Produtos collections and from the VAT list read from the application database, turning
 * each source record into its export type. GerarMasterFile fills the three lists in a fixed order
 * and reports progress through the static OnNewLine event as steps 0 to 3 of 3. It stops at the
 * first customer or product that fails validation, after reporting it through OnError. Product
 * wraps a source product, maps its type to an export product-type code and registers its own
 * validation rules. The lists are exposed for XML serialization, with Customer and Product written
 * as repeated elements.
 */
using MicroIO.Business.Produtos;
using MicroIO;
using Regional = MicroIO.Regional;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SAFT
{
    public class MasterFiles
    {
        /// <summary>
        /// Progress callback signature: the current step, the total number of steps and a message.
        /// </summary>
        public delegate void _OnNewLine(int line, int total, string details);
        /// <summary>
        /// The event is static, so its handlers are shared by every MasterFiles instance and stay
        /// subscribed until they are removed.
        /// </summary>
        private static event _OnNewLine _onNewLine;
        public static event _OnNewLine OnNewLine
        {
            add { _onNewLine += value; }
            remove { _onNewLine -= value; }
        }

        /// <summary>
        /// Also static, so one handler set receives the errors of every instance.
        /// </summary>
        public static Sub<string> OnError;
        /// <summary>
        /// Passes the message to OnError; with no handler set, the message is dropped.
        /// </summary>
        public void RaiseError(string erro)
        {
            if (OnError != null)
                OnError(erro);
        }
        private static void RaiseNewLine(int line, int total, string details)
        {
            if (_onNewLine != null)
                _onNewLine(line, total, details);
        }

        #region Construtores

        public MasterFiles()
        {
            Init();
        }
        /// <summary>
        /// Starts each list empty, so GerarMasterFile can add to the lists without null checks.
        /// </summary>
        private void Init()
        {
            _Customer = new List<Customer>();
            _Product = new List<Product>();
            _TaxTable = new List<TaxTableEntry>();
        }

        #endregion

        #region Atributos

        private List<Customer> _Customer;
        [XmlElement]
        public List<Customer> Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        private List<Product> _Product;
        [XmlElement]
        public List<Product> Product
        {
            get { return _Product; }
            set { _Product = value; }
        }

        private List<TaxTableEntry> _TaxTable;
        /// <summary>
        /// This list has no XmlElement attribute, unlike Customer and Product, so XmlSerializer
        /// writes it as a TaxTable element that wraps the entries.
        /// </summary>
        public List<TaxTableEntry> TaxTable
        {
            get { return _TaxTable; }
            set { _TaxTable = value; }
        }

        #endregion

        /// <summary>
        /// On the first invalid customer or product it raises OnError and returns false; records
        /// added before that point stay in the lists. A second call on the same instance appends
        /// the customers again. When Simplificado is true, the product table is set to null rather
        /// than left empty.
        /// </summary>
        public bool GerarMasterFile(bool Simplificado)
        {
            RaiseNewLine(0, 3, Regional.Translator.Translate("A gerar tabelas"));
            foreach (ClienteGeral t in SAFT.Consumidores)
            {

                Customer d = new Customer(t);
                Result r = d.IsValid();
                // Runs after IsValid, so validation sees the values as they were before this call,
                // and it runs even when the record is then rejected.
                d.TrimSize();
                if (r.NotOk)
                {
                    // The message names the record as a user or as a third party, depending on
                    // t.Utilizador.
                    if (t.Utilizador)
                        RaiseError("Erro no utilizador " + t.Nome + ":" + r.Message);
                    else
                        RaiseError("Erro no terceiro " + t.Nome + ":" + r.Message);
                    return false;
                }
                _Customer.Add(d);
                // Lets the Windows Forms message loop handle pending events between records, so
                // the UI keeps responding during a long export.
                System.Windows.Forms.Application.DoEvents();
            }
            RaiseNewLine(1, 3, Regional.Translator.Translate("A gerar tabelas"));
            if (!Simplificado)
            {
                foreach (Produto p in SAFT.Produtos)
                {
                    Product d = new Product(p);
                    Result r = d.IsValid();
                    if (r.NotOk)
                    {
                        RaiseError("Erro no produto " + d.ProductDescription + ":" + r.Message);
                        return false;
                    }
                    _Product.Add(d);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            else
                _Product = null;
            RaiseNewLine(2, 3, Regional.Translator.Translate("A gerar tabelas"));
            // Replaces any earlier tax table instead of appending to it; each VAT rate from the
            // database becomes one entry through the TaxTableEntry constructor.
            _TaxTable = MicroIO.Business.Taxes.IVA.IvaList.SelectAll(MicroIO.Sige3.Business.Sige3AppBase.Database).ConvertAll(
                delegate(MicroIO.Business.Taxes.IVA.Iva iva)
            {
                return new TaxTableEntry(iva);
            });

            RaiseNewLine(3, 3, Regional.Translator.Translate("A gerar tabelas"));
            return true;
        }
    }

    /// <summary>
    /// Export form of a source product; the parameterless constructor registers two validation
    /// rules, each a predicate paired with the message used when it fails.
    /// </summary>
    public class Product : ValidableObject<Product>
    {
        #region Ctors

        public Product()
        {
            AddValidation(p => !string.IsNullOrEmpty(p.ProductGroup), "O produto tem de ter uma familia");
            // A description of exactly 200 characters passes; one of 201 characters fails.
            AddValidation(p => !string.IsNullOrEmpty(p.ProductDescription) && !(p.ProductDescription.Length > 200), " A descrição do produto não pode ser vazio e tem de ter menos de 200 caracteres.");
            Init();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the validation rules and empty defaults are
        /// in place before the fields are overwritten.
        /// </summary>
        public Product(Produto p)
            : this()
        {
            _ProductType = GetTipoProduto(p.Tipo);
            _ProductCode = p.Codigo.ToString();
            _ProductGroup = p.GrupoNome;
            _ProductDescription = p.Descricao;
            // When the EAN is empty, the internal product code is used as the number code.
            if (p.EAN == "")
                _ProductNumberCode = _ProductCode;
            else
                _ProductNumberCode = p.EAN;
        }

        /// <summary>
        /// Only Artigo maps to the goods type. Documento, Genérico, PreçoSemStocks, Serviços and Um
        /// map to services, and Outros plus any unlisted value map to the other type.
        /// </summary>
        private string GetTipoProduto(ProdutoTipos produtoTipos)
        {
            switch (produtoTipos)
            {
                case ProdutoTipos.Artigo:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Produtos);
                case ProdutoTipos.Documento:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Servicos);
                case ProdutoTipos.Genérico:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Servicos);
                case ProdutoTipos.PreçoSemStocks:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Servicos);
                case ProdutoTipos.Serviços:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Servicos);
                case ProdutoTipos.Um:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Servicos);
                case ProdutoTipos.Outros:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Outros);
                default:
                    return SAFTEnums.GetEnumProductType(SAFTEnums.ProductType.Outros);
            }
        }

        /// <summary>
        /// Empty strings rather than null, so a product built without a source has every field set.
        /// </summary>
        private void Init()
        {
            _ProductType = "";
            _ProductCode = "";
            _ProductGroup = "";
            _ProductDescription = "";
            _ProductNumberCode = "";
        }

        #endregion

        #region Atributos

        private string _ProductType;
        public string ProductType
        {
            get { return _ProductType; }
            set { _ProductType = value; }
        }

        private string _ProductCode;
        public string ProductCode
        {
            get { return _ProductCode; }
            set { _ProductCode = value; }
        }

        private string _ProductGroup;
        public string ProductGroup
        {
            get { return _ProductGroup; }
            set { _ProductGroup = value; }
        }

        private string _ProductDescription;
        public string ProductDescription
        {
            get { return _ProductDescription; }
            set { _ProductDescription = value; }
        }

        private string _ProductNumberCode;
        public string ProductNumberCode
        {
            get { return _ProductNumberCode; }
            set { _ProductNumberCode = value; }
        }
        #endregion
    }
}
