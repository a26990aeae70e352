/*
 * Holds a tax line's type, code and percentage as strings that start out empty. The country region
 * getter always returns "PT", so a value assigned to it is stored but never read back through the
 * property.
 */
namespace SAFT
{
    public class Tax
    {
        #region Construtor
        public Tax()
        {
            Init();
        }
        private void Init()
        {
            _TaxType = "";
            _TaxCode = "";
            _TaxPercentage = "";
        }
        #endregion

        #region Atributos
        private string _TaxType;
        public string TaxType
        {
            get { return _TaxType; }
            set { _TaxType = value; }
        }

        private string _TaxCountryRegion;
        public string TaxCountryRegion
        {
            get { return "PT"; }
            set { _TaxCountryRegion = value; }
        }

        private string _TaxCode;
        public string TaxCode
        {
            get { return _TaxCode; }
            set { _TaxCode = value; }
        }

        private string _TaxPercentage;
        public string TaxPercentage
        {
            get { return _TaxPercentage; }
            set { _TaxPercentage = value; }
        }
        #endregion
    }
}
