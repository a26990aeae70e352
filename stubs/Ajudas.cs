// Stand-in of the host framework (MicroIO): the helpers src/ calls (validation base, rounding,
// date comparison, the Portuguese tax-number rule).
using System;
using System.Collections.Generic;

namespace MicroIO
{
    public delegate void Sub<T>(T valor);

    public class Result
    {
        public bool NotOk { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Runs the rules added in order; IsValid tells the first that fails. Nothing public besides
    /// the methods, since subclasses are written by XmlSerializer.
    /// </summary>
    public class ValidableObject<T> where T : ValidableObject<T>
    {
        private readonly List<KeyValuePair<Func<T, bool>, string>> regras = new List<KeyValuePair<Func<T, bool>, string>>();

        protected void AddValidation(Func<T, bool> regra, string mensagem)
        {
            regras.Add(new KeyValuePair<Func<T, bool>, string>(regra, mensagem));
        }

        public Result IsValid()
        {
            foreach (KeyValuePair<Func<T, bool>, string> r in regras)
            {
                if (!r.Key((T)this))
                    return new Result { NotOk = true, Message = r.Value };
            }
            return new Result();
        }
    }

    public static class MioConv
    {
        public static decimal Arredondamento(decimal valor, int casas)
        {
            return Math.Round(valor, casas, MidpointRounding.AwayFromZero);
        }
    }

    public static class MioCompare
    {
        public static int Dates(DateTime a, DateTime b)
        {
            return Math.Sign(a.Date.CompareTo(b.Date));
        }
    }
}

namespace MicroIO.Utils
{
    public static class Validacao
    {
        /// <summary>
        /// Nine digits, a first digit in use (45 for non-residents) and the mod-11 check digit.
        /// </summary>
        public static bool IsValidNIF(string nif)
        {
            if (nif == null || nif.Length != 9)
                return false;
            foreach (char c in nif)
                if (c < '0' || c > '9')
                    return false;
            if ("12356789".IndexOf(nif[0]) < 0 && !nif.StartsWith("45"))
                return false;
            int soma = 0;
            for (int i = 0; i < 8; i++)
                soma += (nif[i] - '0') * (9 - i);
            int resto = soma % 11;
            int controlo = resto < 2 ? 0 : 11 - resto;
            return nif[8] - '0' == controlo;
        }
    }
}
