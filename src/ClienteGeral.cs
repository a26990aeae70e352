/*
 * Holds one customer record as a plain set of read-write properties, each backed by its own
 * private field with no checks on get or set. ClienteGeralList.GetConsumerID fills every property
 * when it creates a record. It later finds records by NIF, and by ID together with Utilizador.
 */
using MicroIO;

namespace SAFT
{
    public class ClienteGeral
    {
        /// <summary>
        /// Set by GetConsumerID to "U" or "T" followed by either the ID or "N" plus the NIF padded
        /// to nine characters. For example, a non-user with ID 42 gets "T42".
        /// </summary>
        private string private_chave;
        public string chave
        {
            get { return private_chave; }
            set { private_chave = value; }
        }
        string private_NIF;
        public string NIF
        {
            get { return private_NIF; }
            set { private_NIF = value; }
        }
        long private_ID;
        public long ID
        {
            get { return private_ID; }
            set { private_ID = value; }
        }
        /// <summary>
        /// Paired with ID in ExisteUser's duplicate check; true makes the key start with "U"
        /// instead of "T".
        /// </summary>
        bool private_Utilizador;
        public bool Utilizador
        {
            get { return private_Utilizador; }
            set { private_Utilizador = value; }
        }
        /// <summary>
        /// Never empty when created through GetConsumerID, which stores "Consumidor Final" for a
        /// null or empty name.
        /// </summary>
        string private_Nome;
        public string Nome
        {
            get { return private_Nome; }
            set { private_Nome = value; }
        }
        string private_Morada;
        public string Morada
        {
            get { return private_Morada; }
            set { private_Morada = value; }
        }
        string private_Localidade;
        public string Localidade
        {
            get { return private_Localidade; }
            set { private_Localidade = value; }
        }
        /// <summary>
        /// Truncated to 8 characters, the length of "1000-005", by GetConsumerID before it is stored here.
        /// </summary>
        string private_CodigoPostal;
        public string CodigoPostal
        {
            get { return private_CodigoPostal; }
            set { private_CodigoPostal = value; }
        }
        string private_CodigoPostalExtencao;
        public string CodigoPostalExtencao
        {
            get { return private_CodigoPostalExtencao; }
            set { private_CodigoPostalExtencao = value; }
        }
        string private_TelCasa;
        public string TelCasa
        {
            get { return private_TelCasa; }
            set { private_TelCasa = value; }
        }
        string private_Email;
        public string Email
        {
            get { return private_Email; }
            set { private_Email = value; }
        }

    }
}
