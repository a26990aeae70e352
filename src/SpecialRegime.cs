/*
 * Carries three integer indicator flags for special regimes: self-billing, the cash VAT scheme and
 * third-party billing. It contains no logic, and each flag stays at 0 until it is set.
 */
namespace SAFT
{
    public class SpecialRegime
    {
        #region Atributos

        private int _SelfBillingIndicator;
        public int SelfBillingIndicator
        {
            get { return _SelfBillingIndicator; }
            set { _SelfBillingIndicator = value; }
        }

        private int _CashVATSchemeIndicator;
        public int CashVATSchemeIndicator
        {
            get { return _CashVATSchemeIndicator; }
            set { _CashVATSchemeIndicator = value; }
        }

        private int _ThirdPartiesBillingIndicator;
        public int ThirdPartiesBillingIndicator
        {
            get { return _ThirdPartiesBillingIndicator; }
            set { _ThirdPartiesBillingIndicator = value; }
        }
        #endregion
    }
}
