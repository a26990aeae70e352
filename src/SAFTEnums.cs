/*
 * Holds the product-type and tax-accounting-basis enums and turns each value into its one-letter
 * code.
 */
namespace SAFT
{
    public class SAFTEnums
    {
        public  enum ProductType
        {
            Produtos = 0,
            Servicos = 1,
            Outros = 2
        }

        public enum TaxAccountingBasis
        {
            Contabilidade = 0,
            Facturação = 1,
            Integrado = 2
        }

        /// <summary>
        /// Maps to "C", "F" or "I"; a value outside the three names, such as (TaxAccountingBasis)5,
        /// returns an empty string.
        /// </summary>
        public static string GetEnumTaxAccountingBasis(TaxAccountingBasis tipo)
        {
            switch (tipo)
            {
                case TaxAccountingBasis.Contabilidade:
                    return "C";

                case TaxAccountingBasis.Facturação:
                    return "F";

                case TaxAccountingBasis.Integrado:
                    return "I";
            }

            return "";

        }

        

        /// <summary>
        /// Maps to "P", "S" or "O", with an empty string for any other value.
        /// </summary>
        public static string GetEnumProductType(ProductType tipo)
        {
            switch (tipo)
            {
                case ProductType.Produtos:
                    return "P";

                case ProductType.Servicos:
                    return "S";

                case ProductType.Outros:
                    return  "O";
            }

            return "";

        }

    }
}
