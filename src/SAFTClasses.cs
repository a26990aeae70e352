/*
 * Defines the data objects behind an audit-file export and the routine that fills them.
 * BillingAddress and CompanyAddress hold plain address strings. Customer is built from a
 * ClienteGeral, normalises its postal code and checks its tax ID, address and name through
 * registered validations. AuditFile owns a Header, MasterFiles and SourceDocuments, forwards their
 * static progress events through one static event, and generates them in a fixed order.
 * DocumentTotals holds document amounts as strings.
 */
using System;
using System.Xml.Serialization;
using MicroIO;
using MicroIO.Business.Documentos;
using MicroIO.Business.Documentos.Tipos;
using System.Windows.Forms;
using MicroIO.Forms;

namespace SAFT
{
    /// <summary>
    /// Every field starts as an empty string, so a new instance never returns null until a caller
    /// assigns one; Customer fills this type and reads AddressDetail in both its validation and
    /// TrimSize.
    /// </summary>
    public class BillingAddress
    {
        private string _AddressDetail;
        private string _City;
        private string _PostalCode;
        private string _Country;

        public BillingAddress()
        {
            Init();
        }

        private void Init()
        {
            _AddressDetail = "";
            _City = "";
            _PostalCode = "";
            _Country = "";
        }

        public string AddressDetail
        {
            get
            {
                return _AddressDetail;
            }
            set
            {
                _AddressDetail = value;
            }
        }

        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
            }
        }

        public string PostalCode
        {
            get
            {
                return _PostalCode;
            }
            set
            {
                _PostalCode = value;
            }
        }

        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }

    }

    /// <summary>
    /// Same four string fields as BillingAddress, also defaulting to empty strings, but a separate
    /// type with no link to it.
    /// </summary>
    public class CompanyAddress
    {
        private string _AddressDetail;
        private string _City;
        private string _PostalCode;
        private string _Country;

        public CompanyAddress()
        {
            Init();
        }

        private void Init()
        {
            _AddressDetail = "";
            _City = "";
            _PostalCode = "";
            _Country = "";
        }

        public string AddressDetail
        {
            get
            {
                return _AddressDetail;
            }
            set
            {
                _AddressDetail = value;
            }
        }

        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
            }
        }

        public string PostalCode
        {
            get
            {
                return _PostalCode;
            }
            set
            {
                _PostalCode = value;
            }
        }

        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }
    }

    /// <summary>
    /// Customer data checked through ValidableObject: three rules are registered per instance,
    /// covering tax ID, address detail and company name, and TrimSize can be called first so the
    /// two length rules pass.
    /// </summary>
    public class Customer : ValidableObject<Customer>
    {
        /// <summary>
        /// Length limit for AddressDetail and CompanyName; the rules use &lt;= so a value of
        /// exactly 100 characters passes, and TrimSize cuts longer values to this length.
        /// </summary>
        public const int StringSize = 100; 

        private string _CustomerID;
        private string _AccountID;
        private string _CustomerTaxID;
        private string _CompanyName;
        private BillingAddress _BillingAddress;
        private string _Telefone;
        private string _Fax;
        private string _Email;
        private int _SelfBillingIndicator;

        public Customer()
        {
            // The address rule dereferences BillingAddress, so that property must not be null when
            // validation runs; Init always creates one, but a caller that assigns null through the
            // setter breaks this rule.
            AddValidation(delegate(Customer p) { return !string.IsNullOrEmpty(p.CustomerTaxID); },
            "O NIF não pode ser vazio");

            AddValidation(delegate(Customer p) { return !string.IsNullOrEmpty(p.BillingAddress.AddressDetail) && p.BillingAddress.AddressDetail.Length <= StringSize; },
            " O endereço não pode ser vazio e tem de ter menos de 100 caracteres.");
            AddValidation(delegate(Customer p) { return !string.IsNullOrEmpty(p.CompanyName) && p.CompanyName.Length <= StringSize; },
            " O nome não pode ser vazio e tem de ter menos de 100 caracteres.");
            // Runs after the rules are registered; the ClienteGeral constructor chains to this one
            // and then overwrites the defaults Init sets.
            Init();
        }

        /// <summary>
        /// Copies key, NIF and name unchanged, so a missing NIF in the source still fails the first
        /// validation; the address is rebuilt and Country is always "PT".
        /// </summary>
        public Customer(ClienteGeral t) : this()
        {
            _CustomerID = t.chave;
            _CustomerTaxID = t.NIF;
            _CompanyName = t.Nome;

            _BillingAddress = new BillingAddress();
            _BillingAddress.AddressDetail = SAFT.ValueOrDesconhecido(t.Morada);
            _BillingAddress.City = SAFT.ValueOrDesconhecido(t.Localidade);
            _BillingAddress.Country = "PT";

            // Utilizador picks between two postal-code sources: a separate extension field, or an
            // extension embedded after a dash in CodigoPostal.
            if (t.Utilizador)
            {
                // Needs at least four characters; only the first four are kept and the extension
                // is left-padded to three digits, so "1000" with extension "5" gives "1000-005",
                // and an empty extension gives "1000-000".
                if (string.IsNullOrEmpty(t.CodigoPostal) || t.CodigoPostal.Length < 4)
                    _BillingAddress.PostalCode = "Desconhecido";
                else
                {
                    _BillingAddress.PostalCode = t.CodigoPostal.Substring(0, 4) + "-";

                    if (string.IsNullOrEmpty(t.CodigoPostalExtencao))
                        _BillingAddress.PostalCode += "000";
                    else
                        _BillingAddress.PostalCode += t.CodigoPostalExtencao.PadLeft(3, '0');

                }
            }
            else
            {
                // Unlike the Utilizador branch, a whitespace-only code is also rejected here and
                // becomes "Desconhecido".
                if (string.IsNullOrEmpty(t.CodigoPostal) || string.IsNullOrEmpty(t.CodigoPostal.Trim()) || t.CodigoPostal.Length < 4)
                    _BillingAddress.PostalCode = "Desconhecido";
                else
                {
                    // Without a dash only the first four characters are kept, so "4700" or "47001"
                    // both give "4700-000".
                    if (!t.CodigoPostal.Contains("-"))
                        _BillingAddress.PostalCode = t.CodigoPostal.Substring(0, 4) + "-000";
                    else
                    {
                        // With a dash the part before the first dash is kept whole if it has at
                        // least four characters, and the second part is left-padded, so "4700-12"
                        // gives "4700-012"; PadLeft never shortens, so "4700-1234" stays as is,
                        // and parts after a second dash are dropped.
                        string[] s = t.CodigoPostal.Split('-');
                        if (s.Length < 1 || s[0].Length < 4)
                            _BillingAddress.PostalCode = "Desconhecido";
                        else
                        {
                            _BillingAddress.PostalCode = s[0] + "-";
                            if (s.Length > 1)
                                _BillingAddress.PostalCode += s[1].PadLeft(3, '0');
                            else
                                _BillingAddress.PostalCode += "".PadLeft(3, '0');
                        }
                    }

                }
            }

            // Fax is always derived from an empty string, and AccountID and SelfBillingIndicator
            // get the same fixed values Init uses.
            _Telefone = SAFT.ValueOrDesconhecido(t.TelCasa);
            _Fax = SAFT.ValueOrDesconhecido("");
            _Email = SAFT.ValueOrDesconhecido(t.Email);
            _AccountID = "Desconhecido";
            _SelfBillingIndicator = 0;
        }

        /// <summary>
        /// Telephone and AccountID default to "Desconhecido" while Fax and Email default to empty;
        /// CustomerTaxID and CompanyName start empty, so a fresh Customer fails validation until
        /// they are set.
        /// </summary>
        private void Init()
        {
            _CustomerID = "";
            _CustomerTaxID = "";
            _CompanyName = "";
            _BillingAddress = new BillingAddress();
            _BillingAddress.Country = "PT";
            _Telefone = "Desconhecido";
            _Fax = "";
            _Email = "";
            _AccountID = "Desconhecido";
            _SelfBillingIndicator = 0;
        }

        public string CustomerID
        {
            get
            {
                return _CustomerID;
            }
            set
            {
                _CustomerID = value;
            }
        }

        public string AccountID
        {
            get
            {
                return _AccountID;
            }
            set
            {
                _AccountID = value;
            }
        }

        public string CustomerTaxID
        {
            get
            {
                return _CustomerTaxID;
            }
            set
            {
                _CustomerTaxID = value;
            }
        }

        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                _CompanyName = value;
            }
        }

        public BillingAddress BillingAddress
        {
            get
            {
                return _BillingAddress;
            }
            set
            {
                _BillingAddress = value;
            }
        }

        public string Telephone
        {
            get
            {
                return _Telefone;
            }
            set
            {
                _Telefone = value;
            }
        }

        public string Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                _Fax = value;
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }

        public int SelfBillingIndicator
        {
            get
            {
                return _SelfBillingIndicator;
            }
            set
            {
                _SelfBillingIndicator = value;
            }
        }

        /// <summary>
        /// Cuts AddressDetail and CompanyName to StringSize and Telephone to 20 characters; empty
        /// values are left alone, so the not-empty rules can still fail afterwards.
        /// </summary>
        public void TrimSize()
        {
            if(!string.IsNullOrEmpty(BillingAddress.AddressDetail) && BillingAddress.AddressDetail.Length > StringSize)
                BillingAddress.AddressDetail = BillingAddress.AddressDetail.Substring(0, StringSize);
            
            if(!string.IsNullOrEmpty(CompanyName) && CompanyName.Length > StringSize)
                CompanyName = CompanyName.Substring(0, StringSize);
            
            if(!string.IsNullOrEmpty(Telephone) && Telephone.Length > 20)
                Telephone = Telephone.Substring(0, 20);
            
        }
    }

    public class AuditFile
    {
        /// <summary>
        /// Progress callback shape: current line, total count and a detail text.
        /// </summary>
        public delegate void _OnNewLine(int line, int total, string details);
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
        /// Static, so one subscriber list is shared by every AuditFile and receives progress from
        /// all three parts.
        /// </summary>
        private static _OnNewLine _onNewLine;

        /// <summary>
        /// The null check makes raising with no subscribers a no-op.
        /// </summary>
        private static void RaiseNewLine(int line, int total, string details)
        {
            if (_onNewLine != null)
                _onNewLine(line, total, details);
        }

        /// <summary>
        /// These three handlers only re-raise, so subscribers to AuditFile.OnNewLine see the
        /// progress of the header, source documents and master files without subscribing to each.
        /// </summary>
        private static void Header_OnNewLine(int line, int total, string details)
        {
            RaiseNewLine(line, total, details);
        }

        private static void MasterFiles_OnNewLine(int line, int total, string details)
        {
            RaiseNewLine(line, total, details);
        }

        private static void SourceDocuments_OnNewLine(int line, int total, string details)
        {
            RaiseNewLine(line, total, details);
        }

        private Header _header;
        private MasterFiles _masterFiles;
        private SourceDocuments _sourcedocuments;

        public AuditFile()
        {
            Init();
        }

        private void Init()
        {
            _header = new Header();
            // These are static events and the handlers are static; each is removed before it is
            // added, so a new AuditFile adds no second handler.
            Header.OnNewLine -= new Header._OnNewLine(Header_OnNewLine);
            Header.OnNewLine += new Header._OnNewLine(Header_OnNewLine);
            _masterFiles = new MasterFiles();
            MasterFiles.OnNewLine -= new MasterFiles._OnNewLine(MasterFiles_OnNewLine);
            MasterFiles.OnNewLine += new MasterFiles._OnNewLine(MasterFiles_OnNewLine);
            _sourcedocuments = new SourceDocuments();
            SourceDocuments.OnNewLine -= new SourceDocuments._OnNewLine(SourceDocuments_OnNewLine);
            SourceDocuments.OnNewLine += new SourceDocuments._OnNewLine(SourceDocuments_OnNewLine);
        }

        public Header Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
            }
        }

        public MasterFiles MasterFiles
        {
            get
            {
                return _masterFiles;
            }
            set
            {
                _masterFiles = value;
            }
        }

        public SourceDocuments SourceDocuments
        {
            get
            {
                return _sourcedocuments;
            }
            set
            {
                _sourcedocuments = value;
            }
        }

        /// <summary>
        /// Returns false without generating anything if any synchronisation record is outstanding,
        /// otherwise generates the three parts in order and returns true only if all succeed.
        /// </summary>
        public bool Gerar(DateTime inicio, DateTime fim, bool Simplificado)
        {

            MicroIO.Sige3.ArtigosApoio.EstadoSincronizacaoList lista = MicroIO.Sige3.ArtigosApoio.EstadoSincronizacaoList.GetAll(MicroIO.Sige3.Business.Sige3AppBase.Database);
            // A record counts as synchronised only when both document counts match and its last
            // sync falls in the current year and month of Sige3AppBase.Now; a record with equal
            // counts but synced last month stays in the list.
            lista.RemoveAll(
                delegate(MicroIO.Sige3.ArtigosApoio.EstadoSincronizacao p)
                {
                    return p.DocumentosSede == p.DocumentosEntidade && p.UltimaSincronizacao.Year == MicroIO.Sige3.Business.Sige3AppBase.Now.Year && p.UltimaSincronizacao.Month == MicroIO.Sige3.Business.Sige3AppBase.Now.Month;
                });
            // Any record left blocks the whole export and shows an error box, so this method needs
            // an interactive UI.
            if (lista.Count > 0)
            {
                MsgBox.ShowError("Existem documentos em falta de sincronização. Por favor contactar a equipa de suporte.");
                return false;
            }

            // Order is header, then source documents, then master files; the first false stops the
            // rest, and parts already generated keep their data. Simplificado reaches only the
            // master files.
            if (!_header.GerarHeader(inicio, fim))
                return false;
            if (!_sourcedocuments.GerarSource(inicio, fim))
                return false;
            if (!_masterFiles.GerarMasterFile(Simplificado))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Totals are kept as strings starting at "0"; Settlement is not set by Init and stays null
    /// until assigned.
    /// </summary>
    public class DocumentTotals
    {
        private string _TaxPayable;
        private string _NetTotal;
        private string _GrossTotal;
        private Settlement _Settlement;

        public DocumentTotals()
        {
            Init();
        }

        private void Init()
        {
            _TaxPayable = "0";
            _NetTotal = "0";
            _GrossTotal = "0";
        }

        public string TaxPayable
        {
            get
            {
                return _TaxPayable;
            }
            set
            {
                _TaxPayable = value;
            }
        }

        public string NetTotal
        {
            get
            {
                return _NetTotal;
            }
            set
            {
                _NetTotal = value;
            }
        }

        public string GrossTotal
        {
            get
            {
                return _GrossTotal;
            }
            set
            {
                _GrossTotal = value;
            }
        }

        public Settlement Settlement
        {
            get { return _Settlement; }
            set { _Settlement = value; }
        }
    }
}
