/*
 * Produces a SAF-T XML file for a date range. LoadData fills static lists of documents, series,
 * products and VAT rates. An AuditFile is generated from those lists and serialized to disk in
 * Windows-1252. Other classes, such as DocumentStatus, use the static formatting helpers.
 * GetSaftProduct adds synthetic products to Produtos when a line's product cannot be matched.
 * Progress reported by AuditFile is forwarded through the static OnNewLine event. Produtos,
 * Documentos and Ivas stay null until LoadData has run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MicroIO.Business.Documentos;
using MicroIO.Business.Produtos;
using MicroIO.Business.Documentos.Tipos;
using MicroIO.Business.Taxes.IVA;
using MicroIO.Business.Config;

namespace SAFT
{
    public class SAFT
    {
        private static System.Globalization.NumberFormatInfo numberFormater;
        /// <summary>
        /// Built on first use with "." as the decimal separator and no currency symbol. This makes
        /// Format(12.5m) give "12.5" whatever the thread culture is.
        /// </summary>
        public static System.Globalization.NumberFormatInfo NumberFormater
        {
            get
            {
                if (numberFormater == null)
                {
                    numberFormater = new System.Globalization.NumberFormatInfo();
                    numberFormater.CurrencySymbol = "";
                    numberFormater.NumberDecimalSeparator = ".";
                }
                return numberFormater;
            }
        }

        private static CicloEstablecimentoList _CAES = null;
        /// <summary>
        /// Loaded once on first access and kept for the life of the process. LoadData does not
        /// reload it.
        /// </summary>
        public static CicloEstablecimentoList CAES
        {
            get
            {
                if (_CAES == null)
                {
                    _CAES = CicloEstablecimentoList.GetAll();
                }
                return _CAES;
            }
        }

        private static ClienteGeralList _Consumidores;
        public static ClienteGeralList Consumidores
        {
            get
            {
                return _Consumidores;
            }
        }

        private static ProdutoList _Produtos;
        public static ProdutoList Produtos
        {
            get
            {
                return _Produtos;
            }
        }

        /// <summary>
        /// The lookup is by description plus ID in Produtos, then by OldID plus description among
        /// the products created here. If neither matches, the line's product is cloned and given a
        /// code suffix "FC_n" and a new ID. For example, a clone of ID 5 whose repetition is 0 gets
        /// (5+1000000)*10+0 = 10000050. A second clone for the same refProduto gets 10000051.
        /// LoadData must have run first, since Produtos is otherwise null.
        /// </summary>
        public static MicroIO.Business.Produtos.Produto GetSaftProduct(DocumentoLinha dl)
        {
            if (dl.Produto == null  && (dl.Tipo == DocumentoLinhaTipos.Mercadoria || dl.Tipo == DocumentoLinhaTipos.Servico ))
            {
                // The description is saved and written back after Produto is assigned. The unit
                // price becomes the sum of both unit prices, e.g. 10 + 2.5 gives 12.5.
                string Designacao = dl.Descricao;
                decimal pUnit = dl.PrecoUnitario + dl.PrecoUnitario2;
                dl.Produto = MicroIO.Business.MioApplication.SIGE.Facturacao.Params.ProdutoLinhaValor;
                dl.Descricao = Designacao;
                dl.PrecoUnitario = pUnit;
            }
            MicroIO.Business.Produtos.Produto p = Produtos.Find(delegate(MicroIO.Business.Produtos.Produto p1) { return p1.Descricao == dl.DescricaoProduto && p1.ID == dl.refProduto; });
            if (p == null)
                   p = SaftProducts.Find(delegate(MicroIO.Business.Produtos.Produto p1) { return p1.OldID == dl.refProduto && p1.Descricao == dl.DescricaoProduto; });

           if (p == null)
            {
                p = dl.Produto.Clone();
                SaftProducts.Add(p);
                p.Descricao = dl.DescricaoProduto;
                // GerarFile does not reset FakeCode or Repeticoes, so suffixes and repetitions
                // keep growing across exports in the same process.
                p.Codigo = p.Codigo + "FC_" + FakeCode.ToString();
                FakeCode++;
                p.ID = (p.ID + 1000000) * 10 + GetNewRepeticao(dl.refProduto);
                Produtos.Add(p);
            }
            dl.IntSetProduto(p);
            return dl.Produto;
        }
        internal static List<MicroIO.Business.Produtos.Produto> SaftProducts = new List<MicroIO.Business.Produtos.Produto>();
        static long FakeCode = 0;

        static Dictionary<long, int> Repeticoes = new Dictionary<long, int>();
        /// <summary>
        /// The first call for a key stores 0 and returns 0. Each later call for that key returns
        /// one more than the last: 0, 1, 2, and so on.
        /// </summary>
        private static int GetNewRepeticao(long l)
        {
            int s;

            if (!Repeticoes.TryGetValue(l, out s))
            {
                Repeticoes.Add(l, 0);
                return s;
            }

            Repeticoes.Remove(l);
            Repeticoes.Add(l, s + 1);
            return s + 1;
        }

        private static DocumentoList _Documentos;
        public static DocumentoList Documentos
        {
            get
            {
                return _Documentos;
            }
        }

        private static IvaList _Ivas;
        public static IvaList Ivas
        {
            get
            {
                return _Ivas;
            }
        }


        public static string FormatDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        public static string Format(decimal value)
        {
            return value.ToString(NumberFormater);
        }


        public static string Format(double value)
        {
            return value.ToString(NumberFormater);
        }

        public static string Format(decimal value, string format)
        {
            return value.ToString(format, NumberFormater);
        }

        /// <summary>
        /// Null, empty or whitespace-only input gives "Desconhecido". Otherwise every character
        /// with code 31 or below is removed, so "A\tB" becomes "AB". The scan runs from the end, so
        /// a removal never shifts a character that has not been checked yet. A value made only of
        /// non-whitespace control characters comes back empty.
        /// </summary>
        public static string ValueOrDesconhecido(string value)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(value.Trim()))
                return "Desconhecido";
            for (int i = value.Length - 1; i >= 0; i--)
            {
                if (value[i] <= 31)
                    value = value.Remove(i, 1);
            }

            return value;
        }

        public delegate void _OnNewLine(int line, int total, string details);
        /// <summary>
        /// The event is static, so handlers stay attached across SAFT instances until they are
        /// removed.
        /// </summary>
        public static event _OnNewLine OnNewLine
        {
            add
            {
                _onNewLine += value;
            }
            remove
            {
                _onNewLine -= value;
            }
        }
        /// <summary>
        /// DoEvents runs after every notification, even with no subscriber. It pumps the UI message
        /// queue so the form can repaint during a long generation.
        /// </summary>
        private static void RaiseNewLine(int line, int total, string details)
        {
            if (_onNewLine != null)
                _onNewLine(line, total, details);
            System.Windows.Forms.Application.DoEvents();
        }
        private static _OnNewLine _onNewLine;

        private static void AuditFile_OnNewLine(int line, int total, string details)
        {
            RaiseNewLine(line, total, details);
        }

        private AuditFile _saftdesc;

        private bool _Simplificado;

        public bool Simplificado
        {
            get { return _Simplificado; }
            set { _Simplificado = value; }
        }
        public SAFT()
        {
        }

        /// <summary>
        /// If AuditFile.Gerar returns false, the method returns false before any file is touched.
        /// Exceptions from loading, generation or writing propagate to the caller.
        /// </summary>
        public bool GerarFile(string file, DateTime inicio, DateTime Fim)
        {
            SaftProducts = new List<MicroIO.Business.Produtos.Produto>();
            LoadData(inicio, Fim);

            _saftdesc = new AuditFile();
            // The event and its handler are static; the handler is removed before it is added, so
            // calling this again on any instance reports progress once.
            AuditFile.OnNewLine -= new AuditFile._OnNewLine(AuditFile_OnNewLine);
            AuditFile.OnNewLine += new AuditFile._OnNewLine(AuditFile_OnNewLine);

            bool s = _saftdesc.Gerar(inicio, Fim, _Simplificado);
            if (!s)
                return false;

            // Elements without their own namespace are serialized in this SAF-T default namespace.
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(AuditFile), "urn:OECD:StandardAuditFile-Tax:PT_1.04_01");

            // File.OpenWrite does not truncate an existing file. Deleting it first prevents
            // leftover bytes from a longer old file.
            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
            using (System.IO.Stream stream = System.IO.File.OpenWrite(file))
            {
                System.Windows.Forms.Application.DoEvents();

                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, Encoding.GetEncoding(1252));
                writer.Formatting = System.Xml.Formatting.Indented;

                x.Serialize(writer, _saftdesc);
                writer.Close();
                stream.Close();
            }

            return true;
        }

        /// <summary>
        /// Same steps as GerarFile, except that documents whose series is not in lista are dropped
        /// before generation.
        /// </summary>
        public bool GerarFileSerires(string file, DateTime inicio, DateTime Fim, List<TipoDocumentoSerie> lista)
        {
            SaftProducts = new List<MicroIO.Business.Produtos.Produto>();
            LoadData(inicio, Fim);

            // This must follow LoadData, which assigns Serie. Matching uses List.IndexOf, and so
            // the series' Equals.
            _Documentos.RemoveAll(delegate(Documento p) { return lista.IndexOf(p.Serie) == -1; });
            _saftdesc = new AuditFile();
            AuditFile.OnNewLine -= new AuditFile._OnNewLine(AuditFile_OnNewLine);
            AuditFile.OnNewLine += new AuditFile._OnNewLine(AuditFile_OnNewLine);

            bool s = _saftdesc.Gerar(inicio, Fim, _Simplificado);
            if (!s)
                return false;

            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(AuditFile), "urn:OECD:StandardAuditFile-Tax:PT_1.04_01");

            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
            using (System.IO.Stream stream = System.IO.File.OpenWrite(file))
            {
                System.Windows.Forms.Application.DoEvents();

                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, Encoding.GetEncoding(1252));
                writer.Formatting = System.Xml.Formatting.Indented;

                x.Serialize(writer, _saftdesc);
                writer.Close();
                stream.Close();
            }

            return true;
        }

        /// <summary>
        /// Ivas is loaded before products because Fill links each product to its VAT rate by
        /// refIva. Series are joined to their document types, and the documents selected for the
        /// range are then joined to those series.
        /// </summary>
        private void LoadData(DateTime startDate, DateTime enddate)
        {
            _Consumidores = new ClienteGeralList();

            TipoDocumentoSerieList series = TipoDocumentoSerieList.GetAll();
            TipoDocumentoList dc = TipoDocumentoList.GetAll();
            series.Fill<TipoDocumento>(delegate(TipoDocumentoSerie p, TipoDocumento j) { p.TipoDocumento = j; }, delegate(TipoDocumentoSerie p) { return p.refTipoDocumento; }, dc);

            _Ivas = IvaList.SelectAll(MicroIO.Sige3.Business.Sige3AppBase.Database);

            _Produtos = MicroIO.Business.Produtos.ProdutoList.SelectAll(MicroIO.Sige3.Business.Sige3AppBase.Database);
            _Produtos.Fill<Iva>(delegate(MicroIO.Business.Produtos.Produto p, Iva j) { p.Iva = j; }, delegate(MicroIO.Business.Produtos.Produto p) { return p.refIva; }, Ivas);

            _Documentos = new DocumentoList(MicroIO.Sige3.Business.Sige3AppBase.Database);
            _Documentos.SelectForSAFT(startDate, enddate);
            _Documentos.Fill<TipoDocumentoSerie>(delegate(Documento p, TipoDocumentoSerie j) { p.Serie = j; }, delegate(Documento p) { return p.refTipoDocumentoSerie; }, series);
        }

        /// <summary>
        /// Local time in 24-hour form with no offset. For example, 5 March 2015 14:07:09 gives
        /// "2015-03-05T14:07:09".
        /// </summary>
        internal static string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ss");
        }

    }
}
