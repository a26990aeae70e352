using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MicroIO.Data.Sige3;
using MicroIO.Forms;
using MicroIO.Sige3.Business;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SAFT.Tests
{
    /// <summary>
    /// The sample database of the start, which a test changes, and an export run on it. Message
    /// boxes are kept from showing; their last text and the last customer or product error are
    /// kept for the test.
    /// </summary>
    static class Base
    {
        public static readonly XNamespace Ns = "urn:OECD:StandardAuditFile-Tax:PT_1.04_01";
        public static readonly DateTime Novembro = new DateTime(2026, 11, 1);
        public static string Erro;

        static Base()
        {
            MsgBox.NaoMostrar = true;
            MasterFiles.OnError = e => Erro = e;
        }

        public static Dados Amostra()
        {
            return BaseDados.Abrir(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados.xml")).Ler();
        }

        public static void Usar(Dados dados)
        {
            Sige3AppBase.Database = new BaseDados(dados);
            Erro = null;
        }

        /// <summary>
        /// The written file, or null when the export stopped; a stopped export must leave no file.
        /// </summary>
        public static XDocument Exportar(Dados dados, DateTime inicio, DateTime fim, bool simplificado = false)
        {
            Usar(dados);
            string ficheiro = Path.GetTempFileName();
            File.Delete(ficheiro);
            bool ok = new SAFT { Simplificado = simplificado }.GerarFile(ficheiro, inicio, fim);
            Xunit.Assert.Equal(ok, File.Exists(ficheiro));
            return ok ? XDocument.Load(ficheiro) : null;
        }

        public static XDocument ExportarAno(Dados dados)
        {
            return Exportar(dados, new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));
        }

        public static XElement Fatura(XDocument saft, string numero)
        {
            return saft.Descendants(Ns + "Invoice").Single(i => (string)i.Element(Ns + "InvoiceNo") == numero);
        }

        public static string[] Valores(XContainer e, string nome)
        {
            return e.Descendants(Ns + nome).Select(x => x.Value).ToArray();
        }
    }
}
