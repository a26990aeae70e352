/*
 * Describes one tax code with strings taken from a VAT rate: the numeric code type, the name of
 * the matching enum member as the description, and the rate.
 */
using MicroIO.Business.Taxes.IVA;

namespace SAFT
{
    public class TaxCodeDetails
    {
        #region ctor
        public TaxCodeDetails()
        {
            Init();
        }

        /// <summary>
        /// Does not call Init, but it assigns every field from the rate. The description casts
        /// TipoCodigo to IvaTipoCodigoTipos, so a value with no matching member shows its number as
        /// text.
        /// </summary>
        public TaxCodeDetails(Iva i)
        {
            _TaxCode = i.TipoCodigo.ToString();
            _Description = ((IvaTipoCodigoTipos)i.TipoCodigo).ToString();
            _TaxPercentage = i.Taxa100.ToString();
        }

        private void Init()
        {
            _TaxCode = "";
            _Description = "";
            _TaxPercentage = "";
        }
        #endregion

        #region Atributos
        private string _TaxCode;
        public string TaxCode
        {
            get { return _TaxCode; }
            set { _TaxCode = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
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
