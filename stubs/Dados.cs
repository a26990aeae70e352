// Stand-in of the host framework (MicroIO): the application base and its database, read from one
// XML data file. Rows hold what the host stores; refs, types and prices are derived from them.
// Every query reads the data afresh, as a database read does; a row keeps the rows its refs
// name once read. Rows compare equal by ID.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MicroIO.Business.Config;
using MicroIO.Business.Documentos;
using MicroIO.Business.Documentos.Tipos;
using MicroIO.Business.Financeiro;
using MicroIO.Business.Produtos;
using MicroIO.Business.Taxes.IVA;
using MicroIO.Business.Utilizadores;
using MicroIO.Sige3.ArtigosApoio;
using MicroIO.Sige3.Business;

namespace MicroIO.Data.Sige3
{
    /// <summary>
    /// The tables of the data file.
    /// </summary>
    public class Dados
    {
        public bool IsUnicard { get; set; }
        public long refProdutoLinhaValor { get; set; }
        public corEscola Escola { get; set; }
        public List<Iva> Ivas { get; set; } = new List<Iva>();
        public List<Produto> Produtos { get; set; } = new List<Produto>();
        public List<TipoDocumento> TiposDocumento { get; set; } = new List<TipoDocumento>();
        public List<TipoDocumentoSerie> Series { get; set; } = new List<TipoDocumentoSerie>();
        public List<Documento> Documentos { get; set; } = new List<Documento>();
        public List<DocumentoLinha> Linhas { get; set; } = new List<DocumentoLinha>();
        public List<Utilizador> Utilizadores { get; set; } = new List<Utilizador>();
        public List<Terceiro> Terceiros { get; set; } = new List<Terceiro>();
        public List<Turma> Turmas { get; set; } = new List<Turma>();
        public List<Posto> Postos { get; set; } = new List<Posto>();
        public List<CicloEstablecimento> CAEs { get; set; } = new List<CicloEstablecimento>();
        public List<EstadoSincronizacao> EstadosSincronizacao { get; set; } = new List<EstadoSincronizacao>();
        public IRSList IRS { get; set; } = new IRSList();
    }

    public class BaseDados
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Dados));
        private readonly string xml;

        public BaseDados(Dados dados)
        {
            StringWriter w = new StringWriter();
            serializer.Serialize(w, dados);
            xml = w.ToString();
        }

        public static BaseDados Abrir(string ficheiro)
        {
            using (StreamReader r = new StreamReader(ficheiro))
                return new BaseDados((Dados)serializer.Deserialize(r));
        }

        /// <summary>
        /// A fresh copy of every table.
        /// </summary>
        public Dados Ler()
        {
            return (Dados)serializer.Deserialize(new StringReader(xml));
        }

        public PropertiesProvider PropertiesProvider
        {
            get { return new PropertiesProvider(Ler()); }
        }
    }

    public class PropertiesProvider
    {
        private readonly Dados dados;

        public PropertiesProvider(Dados dados)
        {
            this.dados = dados;
        }

        /// <summary>
        /// How many product codes stand on more than one product.
        /// </summary>
        public object VerificaCodigoProdutoDuplicado()
        {
            return dados.Produtos.GroupBy(p => p.Codigo).Count(g => g.Count() > 1);
        }

        public object VerificaCaracteresDescricaoProduto()
        {
            return dados.Produtos.Count(p => p.Descricao.Length < 2);
        }
    }

    /// <summary>
    /// A row of a table; rows of one table are equal when their IDs are.
    /// </summary>
    public abstract class Registo
    {
        public long ID { get; set; }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && ((Registo)obj).ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        protected static Dados Ler()
        {
            return Sige3AppBase.Database.Ler();
        }
    }

    public class Lista<T> : List<T> where T : Registo
    {
        /// <summary>
        /// Joins each item to the source item whose ID is the item's key.
        /// </summary>
        public void Fill<J>(Action<T, J> setter, Func<T, long> chave, List<J> origem) where J : Registo
        {
            foreach (T item in this)
                setter(item, origem.Find(j => j.ID == chave(item)));
        }

        /// <summary>
        /// A list of kind L holding the rows read.
        /// </summary>
        protected static L De<L>(IEnumerable<T> linhas) where L : Lista<T>, new()
        {
            L l = new L();
            l.AddRange(linhas);
            return l;
        }
    }
}

namespace MicroIO.Sige3.Business
{
    public class Sige3AppBase
    {
        public static MicroIO.Data.Sige3.BaseDados Database { get; set; }

        public static DateTime Now
        {
            get { return DateTime.Now; }
        }

        public static Sige3AppBase Instance { get; } = new Sige3AppBase();

        public bool IsUnicard
        {
            get { return Database.Ler().IsUnicard; }
        }
    }
}

namespace MicroIO.Sige3.ArtigosApoio
{
    public class EstadoSincronizacao : MicroIO.Data.Sige3.Registo
    {
        public int DocumentosSede { get; set; }
        public int DocumentosEntidade { get; set; }
        public DateTime UltimaSincronizacao { get; set; }
    }

    public class EstadoSincronizacaoList : MicroIO.Data.Sige3.Lista<EstadoSincronizacao>
    {
        public static EstadoSincronizacaoList GetAll(MicroIO.Data.Sige3.BaseDados db)
        {
            return De<EstadoSincronizacaoList>(db.Ler().EstadosSincronizacao);
        }
    }
}

namespace MicroIO.Business
{
    /// <summary>
    /// The host's configuration: the product that a line with no product is billed under.
    /// </summary>
    public static class MioApplication
    {
        public static class SIGE
        {
            public static class Facturacao
            {
                public static class Params
                {
                    public static Produto ProdutoLinhaValor
                    {
                        get
                        {
                            MicroIO.Data.Sige3.Dados d = Sige3AppBase.Database.Ler();
                            return d.Produtos.Find(p => p.ID == d.refProdutoLinhaValor);
                        }
                    }
                }
            }
        }
    }
}

namespace MicroIO.Business.Config
{
    public class corEscola
    {
        public string Nome { get; set; } = "";
        public string NIF { get; set; } = "";
        public string Morada { get; set; } = "";
        public string Localidade { get; set; } = "";
        public string CodigoPostal { get; set; } = "";
        public string Telefone { get; set; } = "";
        public string Fax { get; set; } = "";
        public string SAFTRegistoComercial { get; set; } = "";
        public string SAFTConservatoria { get; set; } = "";
    }

    public static class Escola
    {
        public static corEscola Get()
        {
            return Sige3AppBase.Database.Ler().Escola;
        }
    }

    /// <summary>
    /// The CAE of an establishment and class cycle; 0 stands for any.
    /// </summary>
    public class CicloEstablecimento : MicroIO.Data.Sige3.Registo
    {
        public long refEstablecimento { get; set; }
        public long refTurmaCiclo { get; set; }
        public string CAE { get; set; } = "";
    }

    public class CicloEstablecimentoList : MicroIO.Data.Sige3.Lista<CicloEstablecimento>
    {
        public static CicloEstablecimentoList GetAll()
        {
            return De<CicloEstablecimentoList>(Sige3AppBase.Database.Ler().CAEs);
        }
    }
}

namespace MicroIO.Types.Enums2
{
    public enum TiposDocumento
    {
        FTShopping, NotaCrédito, TalãoDevolução, VendasAberta, Visa, NotaDebito, OutrosDocsTitulos, Trânsito,
        VendaADinheiro, FaturaRecibo, NotaEncomenda, GuiaTransporte, Fatura, Encomenda
    }
}

namespace MicroIO.Business.Documentos.Tipos
{
    public class TipoDocumento : MicroIO.Data.Sige3.Registo
    {
        public MicroIO.Types.Enums2.TiposDocumento Tipo { get; set; }
        /// <summary>
        /// The SAF-T invoice type of the documents of this type, e.g. FS.
        /// </summary>
        public string TipoSAFT { get; set; } = "";
    }

    public class TipoDocumentoList : MicroIO.Data.Sige3.Lista<TipoDocumento>
    {
        public static TipoDocumentoList GetAll()
        {
            return De<TipoDocumentoList>(Sige3AppBase.Database.Ler().TiposDocumento);
        }
    }

    public class TipoDocumentoSerie : MicroIO.Data.Sige3.Registo
    {
        private TipoDocumento tipoDocumento;

        public long refTipoDocumento { get; set; }

        [XmlIgnore]
        public TipoDocumento TipoDocumento
        {
            get { return tipoDocumento ?? (tipoDocumento = Ler().TiposDocumento.Find(t => t.ID == refTipoDocumento)); }
            set { tipoDocumento = value; }
        }
    }

    public class TipoDocumentoSerieList : MicroIO.Data.Sige3.Lista<TipoDocumentoSerie>
    {
        public static TipoDocumentoSerieList GetAll()
        {
            return De<TipoDocumentoSerieList>(Sige3AppBase.Database.Ler().Series);
        }
    }
}

namespace MicroIO.Business.Documentos
{
    public enum DocumentoLinhaTipos { Comentario, Pagamento, NotaCredito, Mercadoria, Servico }

    public class DocumentoTotais
    {
        public decimal TotalSemIva { get; set; }
        public decimal TotalIva { get; set; }
        public decimal TotalRetencao { get; set; }
        public decimal DescontoFinanceiro { get; set; }

        public decimal GetTotalDescontoFinaceiro()
        {
            return DescontoFinanceiro;
        }
    }

    public class Documento : MicroIO.Data.Sige3.Registo
    {
        private TipoDocumentoSerie serie;
        private Utilizador utilizador;
        private Terceiro terceiro;
        private Posto posto;
        private Documento origem;

        public int Num { get; set; }
        public DateTime Data { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime DataAnulacao { get; set; }
        public bool Anulado { get; set; }
        public string Hash { get; set; } = "";
        public string HashControl { get; set; } = "";
        public long refOperador { get; set; }
        public long refTipoDocumentoSerie { get; set; }
        public string NIF { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Morada { get; set; } = "";
        public string Localidade { get; set; } = "";
        public string CodigoPostal { get; set; } = "";
        public string CodigoPostalExtencao { get; set; } = "";
        public long refUtilizador { get; set; }
        public long refTerceiro { get; set; }
        public long refPosto { get; set; }
        public string CAE { get; set; } = "";
        public long refDocumentoExtorno { get; set; }
        public decimal Total { get; set; }
        public DocumentoTotais Totais { get; set; } = new DocumentoTotais();

        [XmlIgnore]
        public TipoDocumentoSerie Serie
        {
            get { return serie ?? (serie = Ler().Series.Find(s => s.ID == refTipoDocumentoSerie)); }
            set { serie = value; }
        }

        public TipoDocumento TipoDocumento
        {
            get { return Serie.TipoDocumento; }
        }

        public string GetTipo()
        {
            return TipoDocumento.TipoSAFT;
        }

        /// <summary>
        /// Type, series and number, e.g. "FS 1/12".
        /// </summary>
        public string InvoiceNoWithID
        {
            get { return GetTipo() + " " + refTipoDocumentoSerie + "/" + Num; }
        }

        public Utilizador Utilizador
        {
            get { return utilizador ?? (utilizador = Ler().Utilizadores.Find(u => u.ID == refUtilizador)); }
        }

        public Terceiro Terceiro
        {
            get { return terceiro ?? (terceiro = Ler().Terceiros.Find(t => t.ID == refTerceiro)); }
        }

        public Posto Posto
        {
            get { return posto ?? (posto = Ler().Postos.Find(p => p.ID == refPosto)); }
        }

        public Documento DocumentoOrigem
        {
            get { return origem ?? (origem = Ler().Documentos.Find(d => d.ID == refDocumentoExtorno)); }
        }

        public string GetMoradaOnly() { return Morada; }
        public string GetLocalidadeOnly() { return Localidade; }
        public string GetCodigoPostalOnly() { return CodigoPostal; }
        public string GetCodigoPostalExtencaoOnly() { return CodigoPostalExtencao; }
    }

    public class DocumentoList : MicroIO.Data.Sige3.Lista<Documento>
    {
        private readonly MicroIO.Data.Sige3.BaseDados db;

        public DocumentoList(MicroIO.Data.Sige3.BaseDados db)
        {
            this.db = db;
        }

        /// <summary>
        /// The documents dated from inicio to the end of the day fim, by series then number.
        /// </summary>
        public void SelectForSAFT(DateTime inicio, DateTime fim)
        {
            AddRange(db.Ler().Documentos.Where(d => d.Data >= inicio.Date && d.Data < fim.Date.AddDays(1))
                .OrderBy(d => d.refTipoDocumentoSerie).ThenBy(d => d.Num));
        }

        public Documento LocalGetByID(long id)
        {
            return Find(d => d.ID == id);
        }
    }

    public class DocumentoLinha : MicroIO.Data.Sige3.Registo
    {
        private Documento documento;
        private Produto produto;

        public long refDocumento { get; set; }
        public DocumentoLinhaTipos Tipo { get; set; }
        public long refProduto { get; set; }
        public string Descricao { get; set; } = "";
        public decimal Quant { get; set; }
        /// <summary>
        /// Unit price without VAT; the second is the part of a line with no product billed apart.
        /// </summary>
        public decimal PrecoUnitario { get; set; }
        public decimal PrecoUnitario2 { get; set; }
        /// <summary>
        /// Line discount as a fraction, 1 for a fully discounted line.
        /// </summary>
        public decimal DescontoTaxa { get; set; }
        public decimal TotalSemIvaGuardado { get; set; }
        public decimal TotalRetencao { get; set; }
        public decimal TotalDesconto { get; set; }
        public int IvaTipoCodigo { get; set; }
        /// <summary>
        /// VAT rate as a fraction, 0.23 for 23 %.
        /// </summary>
        public double IvaTaxa { get; set; }
        public string MotivoIva { get; set; } = "";
        public string MotivoCodigoIva { get; set; } = "";

        [XmlIgnore]
        public Documento Documento
        {
            get { return documento ?? (documento = Ler().Documentos.Find(d => d.ID == refDocumento)); }
            set { documento = value; }
        }

        [XmlIgnore]
        public Produto Produto
        {
            get { return produto; }
            set { IntSetProduto(value); refProduto = value.ID; }
        }

        public void CacheProduto(Produto p)
        {
            produto = p;
        }

        public void IntSetProduto(Produto p)
        {
            produto = p;
        }

        /// <summary>
        /// The product as the line names it.
        /// </summary>
        public string DescricaoProduto
        {
            get { return Descricao; }
        }

        public decimal SAFTPrecoSemIva
        {
            get { return PrecoUnitario * (1 - DescontoTaxa); }
        }

        public decimal Preco1ComIva
        {
            get { return PrecoUnitario * (1 + (decimal)IvaTaxa); }
        }
    }

    public class DocumentoLinhaList : MicroIO.Data.Sige3.Lista<DocumentoLinha>
    {
        private readonly MicroIO.Data.Sige3.BaseDados db;

        public DocumentoLinhaList(MicroIO.Data.Sige3.BaseDados db)
        {
            this.db = db;
        }

        public void SelectByDocumento(Documento d)
        {
            AddRange(db.Ler().Linhas.FindAll(l => l.refDocumento == d.ID));
        }
    }
}

namespace MicroIO.Business.Taxes.IVA
{
    public enum IvaTipoCodigoTipos { Reduzida = 1, Intermédia = 2, Normal = 3, Isenta = 4, Outro = 5 }

    public class Iva : MicroIO.Data.Sige3.Registo
    {
        public string Nome { get; set; } = "";
        public IvaTipoCodigoTipos CodigoTipo { get; set; }
        /// <summary>
        /// The rate in percent, 23 for 23 %.
        /// </summary>
        public double Taxa100 { get; set; }
        public string Motivo { get; set; } = "";
        public string MotivoCodigo { get; set; } = "";

        public int TipoCodigo
        {
            get { return (int)CodigoTipo; }
        }

        /// <summary>
        /// The rate whose percent is the fraction taxa times 100.
        /// </summary>
        public static Iva GetByTaxa(MicroIO.Data.Sige3.BaseDados db, double taxa)
        {
            return IvaList.SelectAll(db).Find(i => i.Taxa100 == Math.Round(taxa * 100, 2));
        }
    }

    public class IvaList : MicroIO.Data.Sige3.Lista<Iva>
    {
        public static IvaList SelectAll(MicroIO.Data.Sige3.BaseDados db)
        {
            return De<IvaList>(db.Ler().Ivas);
        }
    }
}

namespace MicroIO.Business.Produtos
{
    public enum ProdutoTipos { Artigo, Documento, Genérico, PreçoSemStocks, Serviços, Um, Outros }

    public class Produto : MicroIO.Data.Sige3.Registo
    {
        [XmlIgnore]
        public long OldID { get; set; }
        public string Codigo { get; set; } = "";
        public string Descricao { get; set; } = "";
        public string GrupoNome { get; set; } = "";
        public string EAN { get; set; } = "";
        public ProdutoTipos Tipo { get; set; }
        public long refIva { get; set; }
        [XmlIgnore]
        public Iva Iva { get; set; }

        /// <summary>
        /// A copy that keeps this product's ID in OldID.
        /// </summary>
        public Produto Clone()
        {
            Produto p = (Produto)MemberwiseClone();
            p.OldID = ID;
            return p;
        }
    }

    public class ProdutoList : MicroIO.Data.Sige3.Lista<Produto>
    {
        public static ProdutoList SelectAll(MicroIO.Data.Sige3.BaseDados db)
        {
            return De<ProdutoList>(db.Ler().Produtos);
        }
    }
}

namespace MicroIO.Business.Utilizadores
{
    /// <summary>
    /// A pupil; refTerceiro is the guardian.
    /// </summary>
    public class Utilizador : MicroIO.Data.Sige3.Registo
    {
        private Turma turma;

        public string TelCasa { get; set; } = "";
        public string Email { get; set; } = "";
        public long refTurma { get; set; }
        public long refTerceiro { get; set; }

        public Turma Turma
        {
            get { return turma ?? (turma = Ler().Turmas.Find(t => t.ID == refTurma)); }
        }
    }

    public class Terceiro : MicroIO.Data.Sige3.Registo
    {
        private List<Utilizador> dependentes;

        public string Telefone { get; set; } = "";
        public string email { get; set; } = "";

        [XmlIgnore]
        public List<Utilizador> Dependentes
        {
            get { return dependentes ?? (dependentes = Ler().Utilizadores.FindAll(u => u.refTerceiro == ID)); }
        }
    }

    public class Turma : MicroIO.Data.Sige3.Registo
    {
        public long refCiclo { get; set; }
    }

    public class Posto : MicroIO.Data.Sige3.Registo
    {
        public long refEstablecimento { get; set; }
    }
}

namespace MicroIO.Business.Financeiro
{
    public class IRS
    {
        public string NIF { get; set; } = "";
        public decimal valor { get; set; }
        public string tipo { get; set; } = "";
    }

    public class IRSList : List<IRS>
    {
    }
}
