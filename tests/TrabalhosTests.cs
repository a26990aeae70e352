/*
 * Runs each export job end to end on the Base sample: the monthly simplified file, the full year,
 * a chosen set of series, and the Modelo 46 declaration. It also runs the date form's check and
 * the product checks made before any export. The SAF-T jobs are read back through Base's helpers.
 * The form's fields and its OK handler are private, so they are reached by reflection through
 * Campo and GetMethod.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using MicroIO.Business.Documentos.Tipos;
using MicroIO.Business.Financeiro;
using MicroIO.Business.Produtos;
using MicroIO.Data.Sige3;
using MicroIO.Forms;
using Xunit;
using static SAFT.Tests.Base;

namespace SAFT.Tests
{
    /// <summary>
    /// One test for each job the module offers.
    /// </summary>
    public class TrabalhosTests
    {
        [Fact]
        public void Mensal_EscreveOsDocumentosDoMesSemTabelaDeProdutos()
        {
            // November runs from the 1st to the 30th, since one month is added and one day taken
            // away. The last argument asks for the simplified file.
            XDocument saft = Exportar(Amostra(), Novembro, Novembro.AddMonths(1).AddDays(-1), true);

            Assert.Empty(saft.Descendants(Ns + "Product"));
            Assert.Equal(new[] { "FS 1/2", "FS 1/3", "NC 2/1", "ND 3/1" }, Valores(saft, "InvoiceNo"));
            // The cancelled FS 1/3 counts as an entry but not in the totals.
            Assert.Equal("4", Valores(saft, "NumberOfEntries").Single());
            // These totals leave out the cancelled FS 1/3. Any change to the sample's November
            // documents changes them.
            Assert.Equal("20.00", Valores(saft, "TotalCredit").Single());
            Assert.Equal("3.96", Valores(saft, "TotalDebit").Single());

            // Built for its AuditFile, the sales part gathers the same documents.
            SalesInvoices vendas = new SalesInvoices(new AuditFile());
            // The sales part is run without SAFT, and its count matches the full file's.
            Assert.True(vendas.GerarFile(Novembro, Novembro.AddMonths(1).AddDays(-1)));
            Assert.Equal("4", vendas.NumberOfEntries);
        }

        [Fact]
        public void Anual_EscreveOFicheiroCompletoDoAno()
        {
            XDocument saft = ExportarAno(Amostra());

            Assert.Equal(new[] { "2026-01-01", "2026-12-31" }, new[] { Valores(saft, "StartDate")[0], Valores(saft, "EndDate")[0] });
            // Each accounting basis is written as its one-letter code.
            Assert.Equal(new[] { "F", "I" }, new[] { Valores(saft, "TaxAccountingBasis").Single(),
                SAFTEnums.GetEnumTaxAccountingBasis(SAFTEnums.TaxAccountingBasis.Integrado) });
            Assert.Equal(new[] { "FS 1/1", "FS 1/2", "FS 1/3", "NC 2/1", "ND 3/1" }, Valores(saft, "InvoiceNo"));
            Assert.Subset(new HashSet<string>(Valores(saft.Descendants(Ns + "Product").First().Parent, "ProductCode")),
                new HashSet<string> { "ALM", "CAD", "PROP", "VAL" });
            // The tax table is checked in order, so NOR, RED and ISE line up with 23, 6 and 0.
            Assert.Equal(new[] { "NOR", "RED", "ISE" }, Valores(saft.Descendants(Ns + "TaxTable").Single(), "TaxCode"));
            Assert.Equal(new[] { "23", "6", "0" }, Valores(saft.Descendants(Ns + "TaxTable").Single(), "TaxPercentage"));
            // The 1.04_01 schema is a strict sequence.
            XElement nc = Fatura(saft, "NC 2/1");
            Assert.Equal(new[] { "InvoiceNo", "ATCUD", "DocumentStatus", "Hash", "HashControl", "Period", "InvoiceDate", "InvoiceType",
                "SpecialRegimes", "SourceID", "EACCode", "SystemEntryDate", "CustomerID", "Line", "DocumentTotals" }, Nomes(nc));
            // Line children are also checked in schema order, with References placed before the
            // amount.
            Assert.Equal(new[] { "LineNumber", "ProductCode", "ProductDescription", "Quantity", "UnitOfMeasure", "UnitPrice", "TaxPointDate",
                "References", "Description", "DebitAmount", "Tax", "SettlementAmount" }, Nomes(nc.Element(Ns + "Line")));
        }

        /// <summary>
        /// Returns the local names of the direct children in document order, so sequence and
        /// namespace do not affect the comparison.
        /// </summary>
        static string[] Nomes(XElement e)
        {
            return e.Elements().Select(x => x.Name.LocalName).ToArray();
        }

        [Fact]
        public void EntreDatas_RecusaUmFimAntesDoInicioEFicaAberto()
        {
            Usar(Amostra());
            using (frmExportSAFTEntreDatas f = new frmExportSAFTEntreDatas())
            {
                Campo<DateTimePicker>(f, "dtInicio").Value = new DateTime(2026, 11, 10);
                Campo<DateTimePicker>(f, "dtFim").Value = new DateTime(2026, 11, 9);
                // The private click handler is called with a null sender. DialogResult.None shows
                // that the form refused the dates and did not close.
                typeof(frmExportSAFTEntreDatas).GetMethod("botOK_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(f, new object[] { null, EventArgs.Empty });

                Assert.Equal("A data de início deve ser menor do que a data de fim.", MsgBox.UltimaMensagem);
                Assert.Equal(DialogResult.None, f.DialogResult);
            }
        }

        /// <summary>
        /// Reads a private instance field by name, and fails with an exception when no such field
        /// exists.
        /// </summary>
        static T Campo<T>(object o, string nome)
        {
            return (T)o.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void Series_SoEntramOsDocumentosDasSeriesEscolhidas()
        {
            Usar(Amostra());
            // Every series except ID 1 is kept, which leaves out all FS documents.
            List<TipoDocumentoSerie> series = TipoDocumentoSerieList.GetAll().FindAll(s => s.ID != 1);
            string ficheiro = Path.GetTempFileName();

            // This end date falls on December 1, one day past the month used by the other tests.
            Assert.True(new SAFT().GerarFileSerires(ficheiro, Novembro, Novembro.AddMonths(1), series));

            XDocument saft = XDocument.Load(ficheiro);
            Assert.Equal(new[] { "NC 2/1", "ND 3/1" }, Valores(saft, "InvoiceNo"));
            Assert.Equal("2", Valores(saft, "NumberOfEntries").Single());
        }

        [Fact]
        public void Modelo46_UmaLinhaPorEntradaEQ05VazioParaZero()
        {
            Dados dados = Amostra();
            Usar(dados);
            string ficheiro = Path.GetTempFileName();
            XNamespace ns = "http://www.dgci.gov.pt/2009/Modelo46";

            // Q02C01 comes from the sample rather than from these arguments. Passing "0" leaves
            // Q05C01 empty.
            Assert.True(new SAFTModelo().GerarFile(ficheiro, dados.IRS, "3069", "0", 2026, "1"));

            XDocument m = XDocument.Load(ficheiro);
            Assert.Equal(new[] { "1", "2" }, m.Descendants(ns + "Rostoq04T-Linha").Select(l => (string)l.Attribute("numero")));
            // A whole amount is written without decimals, as 320 shows.
            Assert.Equal(new[] { "150.46", "320" }, m.Descendants(ns + "ValorDespesa").Select(v => v.Value));
            Assert.Equal("501234560", m.Descendants(ns + "Q02C01").Single().Value);
            Assert.Equal("", m.Descendants(ns + "Q05C01").Single().Value);

            // Even with an empty list, a real NIF is written into Q05C01.
            new SAFTModelo().GerarFile(ficheiro, new IRSList(), "3069", "245678905", 2026, "1");
            Assert.Equal("245678905", XDocument.Load(ficheiro).Descendants(ns + "Q05C01").Single().Value);
        }

        [Fact]
        public void Verificacoes_CodigoDuplicadoOuDescricaoCurtaParamAExportacao()
        {
            Dados dados = Amostra();
            Usar(dados);
            Assert.True(SAFTUtils.VerificacoesAntesExportacaoSAFT());

            dados.Produtos.Add(new Produto { ID = 20, Codigo = "CAD", Descricao = "Caderno A5" });
            // Usar is called again after each change to the data, as Exportar does.
            Usar(dados);
            Assert.False(SAFTUtils.VerificacoesAntesExportacaoSAFT());
            Assert.StartsWith("Existe 1 código de produtos duplicados.", MsgBox.UltimaMensagem);

            // Giving the duplicate a new code removes that error, so the next check reaches the
            // short descriptions.
            dados.Produtos.Last().Codigo = "CAD5";
            dados.Produtos.Add(new Produto { ID = 21, Codigo = "X", Descricao = "X" });
            // The one-character description and the empty description are both counted, which
            // gives 2.
            dados.Produtos.Add(new Produto { ID = 22, Codigo = "Y", Descricao = "" });
            Usar(dados);
            Assert.False(SAFTUtils.VerificacoesAntesExportacaoSAFT());
            Assert.StartsWith("Existem 2 produtos com menos de 2 caracteres", MsgBox.UltimaMensagem);
        }
    }
}
