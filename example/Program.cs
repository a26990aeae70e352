/*
 * Reads the data file named by the first argument into the shared database. The dialogs and lists
 * read from that database. The second argument then either opens one of three export dialogs or
 * runs a series or model 46 export at once and prints what it returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MicroIO.Business.Documentos.Tipos;
using MicroIO.Data.Sige3;
using MicroIO.Sige3.Business;
using SAFT;

namespace Exemplo
{
    /// <summary>
    /// Does the host's part: loads the data file into the database, then opens a dialog or makes
    /// the call that the host makes from its screens.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2)
                return Uso();
            // This must run before anything else, because every row and list reads through
            // Sige3AppBase.Database.
            Sige3AppBase.Database = BaseDados.Abrir(args[0]);
            switch (args[1])
            {
                case "mensal":
                    frmExportSAFTMesal.Run();
                    return 0;
                case "anual":
                    frmExportSAFTAnual.Run();
                    return 0;
                case "datas":
                    frmExportSAFTEntreDatas.Run();
                    return 0;
                // Series IDs start at args[5]; with eight arguments, ids holds args[5] to args[7].
                // Series are matched by the text of their ID, so an ID that names no series is
                // simply left out.
                case "series" when args.Length > 5:
                    List<string> ids = new List<string>(args).GetRange(5, args.Length - 5);
                    List<TipoDocumentoSerie> series = TipoDocumentoSerieList.GetAll().FindAll(s => ids.Contains(s.ID.ToString()));
                    Console.WriteLine(new SAFT.SAFT().GerarFileSerires(args[2], Data(args[3]), Data(args[4]), series));
                    return 0;
                // args[5] is parsed with long.Parse, so a year that is not a number throws
                // FormatException.
                case "modelo46" when args.Length == 7:
                    Console.WriteLine(new SAFTModelo().GerarFile(args[2], Sige3AppBase.Database.Ler().IRS, args[3], args[4], long.Parse(args[5]), args[6]));
                    return 0;
            }
            return Uso();
        }

        /// <summary>
        /// Any other format than yyyy-MM-dd, for example 2-digit months without dashes, throws
        /// FormatException.
        /// </summary>
        static DateTime Data(string texto)
        {
            return DateTime.ParseExact(texto, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        static int Uso()
        {
            Console.Error.WriteLine("Uso: Exemplo.exe DADOS mensal|anual|datas\n" +
                "     Exemplo.exe DADOS series FICHEIRO INICIO FIM SERIE...   (datas yyyy-MM-dd)\n" +
                "     Exemplo.exe DADOS modelo46 FICHEIRO SERVICO NIFTOC ANO TIPO");
            // The exit code is 1 for wrong usage and 0 after a run.
            return 1;
        }
    }
}
