/*
 * Builds the header section of a SAF-T audit file from the school record returned by Escola.Get
 * and a requested date range. A new Header starts with the fixed defaults set in Init. GerarHeader
 * then validates the school record, showing an error box and returning false on the first missing
 * or bad field. Only after every check passes does it fill the company, address, period, product
 * and certificate properties. Progress goes out through the static OnNewLine event, and all dates
 * are formatted through SAFT.FormatDate.
 */
using System;
using System.Windows.Forms;
using MicroIO.Forms;
using MicroIO;
using MicroIO.Regional;
using MicroIO.Business;
using MicroIO.Data.Sige3;
using MicroIO.Business.Config;
using MicroIO.Sige3.Business;
using MicroIO.Types.Enums2;


namespace SAFT
{
    public class Header
    {
        /// <summary>
        /// Progress callback signature: the current step, the total number of steps and a
        /// translated text describing the step.
        /// </summary>
        public delegate void _OnNewLine(int line, int total, string details);
        /// <summary>
        /// Static, so every Header instance reports to the same subscribers; a handler must be
        /// attached before GerarHeader runs to receive both of its progress calls.
        /// </summary>
        public static event _OnNewLine OnNewLine;
        static private void RaiseNewLine(int line, int total, string details)
        {
            // With no subscribers the event is null and the call is skipped, so header generation
            // works without any progress listener.
            if (OnNewLine != null) OnNewLine(line, total, details);
        }

        private string _AuditFileVersion;
        private string _CompanyID;
        private string _TaxRegistrationNumber;
        private string _TaxAccountingBasis;
        private string _CompanyName;
        private string _BusinessName;
        /// <summary>
        /// The address object is created in Init, so GerarHeader can assign its fields directly
        /// without creating or null-checking it first.
        /// </summary>
        private CompanyAddress _CompanyAddress;
        private string _FiscalYear;
        private string _StartDate;
        private string _EndDate;
        private string _CurrencyCode;
        private string _DateCreated;
        private string _ProductID;
        private string _ProductVersion;
        private string _Telephone;
        private string _Fax;

        public Header()
        {
            Init();
        }

        private void Init()
        {
            // Fixed starting values: GerarHeader keeps AuditFileVersion and CurrencyCode as set
            // here and rewrites the tax entity, product tax ID and certificate number.
            _AuditFileVersion = "1.04_01";
			_CompanyID = "";
			_TaxRegistrationNumber = "";
			_TaxAccountingBasis = "";
			_CompanyName = "";
			_CompanyAddress = new CompanyAddress();
            _FiscalYear = "";
			_StartDate = "";
			_EndDate = "";
            _CurrencyCode = "EUR";
			_DateCreated = "";
			_ProductID = "";
			_ProductVersion = "";
			_Telephone = "";
			_Fax = "";
			TaxEntity = "Global";
			ProductCompanyTaxID = "504758454";
			SoftwareCertificateNumber = "963";
			
        }

        public string AuditFileVersion
        {
            get { return _AuditFileVersion; }
            set { _AuditFileVersion = value; }
        }

        
        public string CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

        
        public string TaxRegistrationNumber
        {
            get { return _TaxRegistrationNumber; }
            set { _TaxRegistrationNumber = value; }
        }

        
        public string TaxAccountingBasis
        {
            get { return _TaxAccountingBasis; }
            set { _TaxAccountingBasis = value; }
        }

        
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        
        public string BusinessName
        {
            get { return _BusinessName; }
            set { _BusinessName = value; }
        }

        
        public CompanyAddress CompanyAddress
        {
            get { return _CompanyAddress; }
            set { _CompanyAddress = value; }
        }

        
        public string FiscalYear
        {
            get { return _FiscalYear; }
            set { _FiscalYear = value; }
        }

        
        public string StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }

        
        public string EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        
        public string CurrencyCode
        {
            get { return _CurrencyCode; }
            set { _CurrencyCode = value; }
        }

        
        public string DateCreated
        {
            get { return _DateCreated; }
            set { _DateCreated = value; }
        }

        public string TaxEntity { get; set; }

        public string ProductCompanyTaxID { get; set; }

        public string SoftwareCertificateNumber { get; set; }

        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }

        public string ProductVersion
        {
            get { return _ProductVersion; }
            set { _ProductVersion = value; }
        }

        public string Telephone
        {
            get { return _Telephone; }
            set { _Telephone = value; }
        }

        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }

		
		public bool  GerarHeader(DateTime inicio,DateTime fim)
		{
            // Step 0 of 1 marks the start; the matching 1 of 1 is raised only when the method
            // reaches its end, so a false return leaves listeners at step 0.
            RaiseNewLine(0, 1, Translator.Translate("A gerar cabeçalho"));

            corEscola e = Escola.Get();
            // Without a school record there is nothing to build; this path returns false without
            // showing any message.
            if (e == null)
                return false;

            if (string.IsNullOrEmpty(e.SAFTRegistoComercial))
            {
                MsgBox.ShowError("Tem de preencher o campo registo comercial.");
                return false;
            }
            // Spaces become hyphens and the result is written back into the loaded record itself,
            // e.g. "A B" becomes "A-B"; the dot check below runs on the replaced value.
            e.SAFTConservatoria = e.SAFTConservatoria.Replace(' ', '-');

            if (e.SAFTConservatoria.Contains("."))
            {
                MsgBox.ShowError("O campo conservatória não pode conter pontos.");
                return false;
            }

            // Each check stops at the first failure, so the user sees one message per attempt and
            // no property of this header has been changed yet.
            if (string.IsNullOrEmpty(e.Telefone))
            {
                MsgBox.ShowError("O campo telefone não pode ser vazio.");
                return false;
            }

            if (string.IsNullOrEmpty(e.Fax))
            {
                MsgBox.ShowError("O campo fax não pode ser vazio.");
                return false;
            }

            if (string.IsNullOrEmpty(e.Morada) || string.IsNullOrEmpty(e.Localidade) || string.IsNullOrEmpty(e.CodigoPostal))
            {
                MsgBox.ShowError("O campo morada, localidade e codigo postal não pode ser vazio.");
                return false;
            }

            // With a registry office the ID is office, space, registration number, e.g. office
            // "A-B" and number "123" give "A-B 123"; without one it is the number alone.
            if (string.IsNullOrEmpty(e.SAFTConservatoria))
                CompanyID = e.SAFTRegistoComercial;
            else
                CompanyID = e.SAFTConservatoria + " " + e.SAFTRegistoComercial;

            // Spaces are stripped from the tax number, so "123 456 789" becomes "123456789".
            TaxRegistrationNumber = e.NIF.Replace(" ", "");
            TaxAccountingBasis =  SAFTEnums.GetEnumTaxAccountingBasis(SAFTEnums.TaxAccountingBasis.Facturação);
            CompanyName = e.Nome;
            BusinessName = e.Nome;

			CompanyAddress.AddressDetail = e.Morada;
            CompanyAddress.City = e.Localidade;
            CompanyAddress.PostalCode = e.CodigoPostal;
            CompanyAddress.Country = "PT";

            // The fiscal year comes only from the start date; the end date is formatted
            // independently and may fall in another year.
            FiscalYear = inicio.Year.ToString();
			StartDate = SAFT.FormatDate(inicio);
			EndDate = SAFT.FormatDate(fim);     
			DateCreated = SAFT.FormatDate(MicroIO.Sige3.Business.Sige3AppBase.Now);

            // The product identifier here and the certificate number below both depend on the same
            // IsUnicard flag, so the two always match the same edition.
            if (Sige3AppBase.Instance.IsUnicard)
                ProductID = "UniCard/Exemplo Sistemas SA";
            else
                ProductID = "SIGEV3/Exemplo Sistemas SA";
		    ProductVersion = MicroIO.SIGE3.Application.Application.Version;

            // Phone and fax were checked for null or empty above, so Trim never runs on null here.
            Telephone = e.Telefone.Trim();
            _Fax = e.Fax.Trim();
           
            // Repeats the Init values so a reused Header gets them back even if a caller changed
            // them in between.
            TaxEntity = "Global";
            ProductCompanyTaxID = "504758454";

            if (Sige3AppBase.Instance.IsUnicard)
                SoftwareCertificateNumber = "1511";
            else
                SoftwareCertificateNumber = "963";

            // Final progress step, raised only after every field has been filled.
            RaiseNewLine(1, 1, Translator.Translate("A gerar cabeçalho"));
			
            return true;
        }

        /// <summary>
        /// For year Y, builds 1 January of Y+1 and compares it with the application's current time
        /// through MioCompare.Dates. When that returns -1 the current time is used; otherwise that
        /// 1 January is used. Either way the value is formatted as a date.
        /// </summary>
        private string GetDataFim(int DateYear)
        {
            if (MioCompare.Dates(new DateTime(DateYear + 1, 1, 1), Sige3AppBase.Now) == -1)
                return SAFT.FormatDate(Sige3AppBase.Now);
            else
                return SAFT.FormatDate(new DateTime(DateYear + 1, 1, 1));
        }
    }
}//fim namespace SAFT
