/*
 * Converts VAT rates into tax table entries with the fixed type "IVA" and region "PT", a short
 * code chosen from the rate's code type, the rate's name and its percentage. GetList converts a
 * whole IvaList the same way MasterFiles does inline. The conversion leaves the expiration date
 * and amount unset.
 */
using MicroIO.Business.Taxes.IVA;
using System.Collections.Generic;

namespace SAFT
{
    public class TaxTableEntry
    {
        #region Ctors

        /// <summary>
        /// Leaves every property at its default (null strings and a zero percentage); XmlSerializer
        /// needs a public parameterless constructor to create instances.
        /// </summary>
        public TaxTableEntry()
        {
        }

        public TaxTableEntry(Iva iva)
        {
            TaxType = "IVA";
            TaxCountryRegion = "PT";
            TaxCode = GetTipoIva(iva.CodigoTipo);
            Description = iva.Nome;
            TaxPercentage = (decimal)iva.Taxa100;
        }


        /// <summary>
        /// Maps each code type to its three-letter code; for example, Intermédia gives "INT". Any
        /// value not listed returns an empty string.
        /// </summary>
        public static string GetTipoIva(IvaTipoCodigoTipos ivaTipoCodigo)
        {
            switch (ivaTipoCodigo)
            {
                case IvaTipoCodigoTipos.Reduzida:
                    return "RED";
                case IvaTipoCodigoTipos.Intermédia:
                    return "INT";
                case IvaTipoCodigoTipos.Normal:
                    return "NOR";
                case IvaTipoCodigoTipos.Isenta:
                    return "ISE";
                case IvaTipoCodigoTipos.Outro:
                    return "OUT";
            }
            return "";
        }
        #endregion

        #region Attributes

        public string TaxType
        {
            get;
            set;
        }

        public string TaxCountryRegion
        {
            get;
            set;
        }

        public string TaxCode
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string TaxExpirationDate
        {
            get;
            set;
        }

        public decimal TaxPercentage
        {
            get;
            set;
        }

        public string TaxAmount
        {
            get;
            set;
        }
        #endregion

        public static List<TaxTableEntry> GetList(IvaList ivas)
        {
            // Builds one entry per rate in list order, through the constructor that takes a VAT
            // rate.
            return ivas.ConvertAll<TaxTableEntry>(iva => new TaxTableEntry(iva));
        }
    }
}
