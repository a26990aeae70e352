/*
 * Deduplicates customers by NIF and hands out one key per NIF, creating and storing a ClienteGeral
 * the first time a NIF is seen. GetConsumerID truncates the address fields and replaces an invalid
 * NIF with a fixed fallback. It then searches the list linearly with GetByNIF, and only on a miss
 * does it build a key, using ExisteUser to choose between an ID-based and a NIF-based form. All
 * callers with invalid NIFs therefore share the first such record and its key.
 */
using System.Collections.Generic;
using MicroIO;
using MicroIO.Utils;

namespace SAFT
{
    public class ClienteGeralList : List<ClienteGeral>
    {
        internal string GetConsumerID(bool utilizador, string nif, long userid, string Nome, string Morada, string Localidade, string CodigoPostal,
                string CodigoPostalExtencao, string TelCasa, string Email)
        {
            string chave = "";

            // corrigir o tamanho dos campos para bater com o XML
            if (Localidade.Length > 49) Localidade = Localidade.Substring(0, 49);
            // Limits are 49, 4 and 8 characters, applied to local copies before they are stored; a
            // null argument here throws NullReferenceException.
            if (CodigoPostalExtencao.Length > 4) CodigoPostalExtencao = CodigoPostalExtencao.Substring(0, 4);
            if (CodigoPostal.Length > 8) CodigoPostal = CodigoPostal.Substring(0, 8);
            
            // Every rejected NIF becomes the same value, so GetByNIF below returns the first
            // record created for any invalid NIF.
            if(!Validacao.IsValidNIF(nif))
            {
                nif = "999999990";
            }

            if (utilizador) chave = "U"; else chave = "T";
            // define a chave
            ClienteGeral c = GetByNIF(nif);
            if (c == null)
            {
                ClienteGeral x = new ClienteGeral();
                // If no record has this ID with the same Utilizador flag, the key is prefix plus
                // ID (user 42 gives "U42"). Otherwise the key becomes prefix, "N" and the NIF, so
                // a second record with a reused ID still gets a distinct key.
                if(!ExisteUser(utilizador, userid)) x.chave = chave + userid.ToString(); else x.chave = chave + "N" + nif.PadRight(9,'0');
                x.NIF = nif;
                x.ID = userid;
                x.Utilizador = utilizador;
                if (string.IsNullOrEmpty(Nome)) x.Nome = "Consumidor Final"; else x.Nome = Nome;
                x.Morada = Morada;
                x.Localidade = Localidade;
                x.CodigoPostal = CodigoPostal;
                x.CodigoPostalExtencao = CodigoPostalExtencao;
                x.TelCasa = TelCasa;
                x.Email = Email;
                Add(x);
                return x.chave;
            }
            else return c.chave;
        }

        /// <summary>
        /// Linear scan; the flag must match too, so a user and a non-user may share an ID without
        /// conflict.
        /// </summary>
        bool ExisteUser(bool utilizador, long userid)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ID == userid && this[i].Utilizador == utilizador)
                {
                    return true;
                }
            }
            return false;
        }

        ClienteGeral GetByNIF(string nif)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].NIF == nif)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position of the first record with this NIF, or -1 when none matches.
        /// </summary>
        int IndexOFNIF(string nif)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].NIF == nif) return i;
            }
            return -1;
        }
    }
}
