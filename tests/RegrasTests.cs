/*
 * Checks the rules the SAF-T exports rest on, by changing the sample data from Base and then
 * exporting the year or calling the export directly. A rule that refuses the data makes Exportar
 * return null, and the test then reads the reason from MsgBox.UltimaMensagem or from Base.Erro.
 * Tests that pass read the written XML through Fatura and Valores. Base.Amostra reloads the sample
 * each time, so one test's changes never reach another. When a test changes the same data twice,
 * each later export sees all the earlier changes.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MicroIO.Business.Config;
using MicroIO.Business.Documentos;
using MicroIO.Business.Utilizadores;
using MicroIO.Data.Sige3;
using MicroIO.Forms;
using MicroIO.Sige3.ArtigosApoio;
using Xunit;
using static SAFT.Tests.Base;

namespace SAFT.Tests
{
    /// <summary>
    /// The rules the exports rest on, and where they stop an export.
    /// </summary>
    public class RegrasTests
    {
        [Fact]
        public void SaltoNaNumeracaoDeUmaSerieParaAExportacao()
        {
            Dados dados = Amostra();
            // Renumbering document 3 to 4 leaves series 1 going from 2 to 4, so the export reports
            // the gap with the series, the number after the gap and the last number in order.
            dados.Documentos.Single(d => d.ID == 3).Num = 4;

            // Null means the export stopped, and Exportar has already asserted that no file was
            // left behind.
            Assert.Null(ExportarAno(dados));
            Assert.Contains("Série: 1| numero documento do salto 4| ultimo numero certo 2", MsgBox.UltimaMensagem);
        }

        [Fact]
        public void Linhas_LadoDoValorIsencaoEProdutoDaLinha()
        {
            Dados dados = Amostra();
            // The added line belongs to document 5, which is exported as ND 3/1. It names product
            // 3 as "Propina", so it keeps that product's code. It also carries its own exemption
            // reason and code, which the test checks against the VAT table's.
            dados.Linhas.Add(new DocumentoLinha { ID = 8, refDocumento = 5, Tipo = DocumentoLinhaTipos.Servico, refProduto = 3,
                Descricao = "Propina", Quant = 1, PrecoUnitario = 50, TotalSemIvaGuardado = 50, MotivoIva = "Artigo 53.º", MotivoCodigoIva = "M10" });
            XDocument saft = ExportarAno(dados);

            // A negative price moves the amount of a credit note's line to the debit side.
            XElement nc = Fatura(saft, "NC 2/1").Element(Ns + "Line");
            // A credit note's amounts normally go under CreditAmount, so a value of 2.50 under
            // DebitAmount shows that the sign was flipped.
            Assert.Equal(new[] { "2.50" }, Valores(nc, "DebitAmount"));
            Assert.Empty(Valores(nc, "CreditAmount"));
            // The credit note's line refers back to the invoice it corrects.
            Assert.Equal("FS 1/2", Valores(nc, "Reference").Single());

            // A zero-rate line without a reason takes the VAT table's; one with its own keeps it.
            Assert.Equal(new[] { "Isento artigo 9.º do CIVA", "M07" },
                new[] { Valores(Fatura(saft, "FS 1/1"), "TaxExemptionReason").Single(), Valores(Fatura(saft, "FS 1/1"), "TaxExemptionCode").Single() });
            Assert.Equal(new[] { "Artigo 53.º", "M10" },
                new[] { Valores(Fatura(saft, "ND 3/1"), "TaxExemptionReason").Single(), Valores(Fatura(saft, "ND 3/1"), "TaxExemptionCode").Single() });

            // A line named otherwise than its product, or with none, gets a product of its own.
            string[] codigos = Valores(Fatura(saft, "ND 3/1"), "ProductCode");
            // Because the first line's description differs from its product's, it is given a
            // generated code with this prefix. A later check finds that code in the product table
            // under the line's own description.
            Assert.StartsWith("ALMFC_", codigos[0]);
            Assert.Equal("PROP", codigos[1]);
            XElement livre = Fatura(saft, "FS 1/2").Elements(Ns + "Line").ElementAt(1);
            Assert.StartsWith("VALFC_", Valores(livre, "ProductCode").Single());
            // The product-less line still keeps its own unit price.
            Assert.Equal("15", Valores(livre, "UnitPrice").Single());
            Assert.Contains(saft.Descendants(Ns + "Product"), p => (string)p.Element(Ns + "ProductCode") == codigos[0]
                && (string)p.Element(Ns + "ProductDescription") == "Almoço (reforço)");
        }

        [Fact]
        public void Clientes_JuntamPorNIFComNIFInvalidoAConsumidorFinalEAsDuasFormasDeCodigoPostal()
        {
            Dados dados = Amostra();
            // A three-digit postcode cannot be split into code and extension.
            dados.Documentos.Single(d => d.ID == 3).CodigoPostal = "280";
            // This checksum-valid NIF gives document 3 a customer keyed by NIF instead of by
            // third-party ID.
            dados.Documentos.Single(d => d.ID == 3).NIF = "198765436";
            XDocument saft = ExportarAno(dados);

            // The sales list one customer per document, and the two documents of third party 1
            // both point to T1. The document with an invalid NIF is sent to the final-consumer
            // NIF.
            Assert.Equal(new[] { "U1", "T1", "TN198765436", "T1", "UN999999990" }, Valores(saft.Descendants(Ns + "SalesInvoices").Single(), "CustomerID"));
            XElement tabela = saft.Descendants(Ns + "MasterFiles").Single();
            // The master table lists each customer once, in the order the sales first use them.
            Assert.Equal(new[] { "U1", "T1", "TN198765436", "UN999999990" }, Valores(tabela, "CustomerID"));
            Assert.Equal(new[] { "234567899", "245678905", "198765436", "999999990" }, Valores(tabela, "CustomerTaxID"));
            // A user's postcode and extension apart, a third party's as one text.
            Assert.Equal(new[] { "1000-001", "1000-005", "2800-012", "Desconhecido", "1000-005" }, Valores(saft, "PostalCode"));
        }

        [Fact]
        public void ClienteOuProdutoInvalidoParaAExportacaoComASuaMensagem()
        {
            Dados dados = Amostra();
            // A 101-character name breaks the 100-character limit, and the error reaches Base.Erro
            // through MasterFiles.OnError.
            dados.Documentos.Single(d => d.ID == 2).Nome = new string('R', 101);
            Assert.Null(ExportarAno(dados));
            Assert.Equal("Erro no terceiro " + new string('R', 101) + ": O nome não pode ser vazio e tem de ter menos de 100 caracteres.", Erro);

            dados = Amostra();
            // An empty family name makes product 3 invalid.
            dados.Produtos.Single(p => p.ID == 3).GrupoNome = "";
            Assert.Null(ExportarAno(dados));
            Assert.Equal("Erro no produto Propina:O produto tem de ter uma familia", Erro);
        }

        [Fact]
        public void SincronizacaoForaDePassoParaAExportacao()
        {
            Dados dados = Amostra();
            // A sync state whose two counts match and whose date is current does not block the
            // export.
            dados.EstadosSincronizacao.Add(new EstadoSincronizacao { ID = 1, DocumentosSede = 5, DocumentosEntidade = 5, UltimaSincronizacao = DateTime.Now });
            Assert.NotNull(ExportarAno(dados));

            dados.EstadosSincronizacao.Add(new EstadoSincronizacao { ID = 2, DocumentosSede = 5, DocumentosEntidade = 4, UltimaSincronizacao = DateTime.Now });
            // One state with unequal counts is enough to stop the export, even when another state
            // is in step.
            Assert.Null(ExportarAno(dados));
            Assert.Equal("Existem documentos em falta de sincronização. Por favor contactar a equipa de suporte.", MsgBox.UltimaMensagem);

            // Counts that match but a sync a month old also stop the export.
            dados.EstadosSincronizacao[1] = new EstadoSincronizacao { ID = 2, DocumentosSede = 5, DocumentosEntidade = 5, UltimaSincronizacao = DateTime.Now.AddMonths(-1) };
            Assert.Null(ExportarAno(dados));
        }

        [Fact]
        public void EscolaSemRegistoComercialOuComPontoNaConservatoriaParaAExportacao()
        {
            Dados dados = Amostra();
            // CompanyID joins the conservatory and the commercial register with a space.
            Assert.Equal("Lisboa-Norte 12345", Valores(ExportarAno(dados), "CompanyID").Single());

            dados.Escola.SAFTConservatoria = "Lisboa N.";
            Assert.Null(ExportarAno(dados));
            Assert.Equal("O campo conservatória não pode conter pontos.", MsgBox.UltimaMensagem);

            dados.Escola.SAFTRegistoComercial = "";
            Assert.Null(ExportarAno(dados));
            Assert.Equal("Tem de preencher o campo registo comercial.", MsgBox.UltimaMensagem);
        }

        [Fact]
        public void CAE_DoDocumentoDepoisPorEstabelecimentoECicloComZeroParaQualquer()
        {
            Dados dados = Amostra();
            // Posts 2 and 3 are added for establishments 2 and 3, and class 2 is added for cycle 3
            // through user 2.
            dados.Postos.Add(new Posto { ID = 2, refEstablecimento = 2 });
            dados.Postos.Add(new Posto { ID = 3, refEstablecimento = 3 });
            dados.Turmas.Add(new Turma { ID = 2, refCiclo = 3 });
            dados.Utilizadores.Add(new Utilizador { ID = 2, refTurma = 2 });
            // The five EACCode values asserted below follow these five documents in turn.
            Documento[] d = dados.Documentos.ToArray();
            d[0].CAE = "85999";
            d[1].refPosto = 1;
            d[2].refPosto = 2;
            d[3].refPosto = 2;
            // With no third party, the document takes its cycle from user 2's class, which is
            // cycle 3.
            d[3].refTerceiro = 0;
            d[3].refUtilizador = 2;
            d[4].refPosto = 3;

            // Own CAE; establishment 1 and cycle 2; 2 and 2 falls to establishment 2 with any
            // cycle; 2 and 3 takes any establishment with cycle 3 first; 3 and 2 the full wildcard.
            Assert.Equal(new[] { "85999", "85201", "85310", "85202", "85100" }, Valores(ExportarAno(dados), "EACCode"));
        }
    }
}
