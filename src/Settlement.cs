/*
 * Holds the three settlement fields of a document for serialization: the discount as text, the
 * amount as a decimal and the date as text, with no conversion or checks.
 */
namespace SAFT
{
    public class Settlement
    {
        private string _settlementDiscount;
        public string SettlementDiscount
        {
            get { return _settlementDiscount; }
            set { _settlementDiscount = value; }
        }

        private decimal _SettlementAmount;
        public decimal SettlementAmount
        {
            get { return _SettlementAmount; }
            set { _SettlementAmount = value; }
        }

        private string _SettlementDate;
        public string SettlementDate
        {
            get { return _SettlementDate; }
            set { _SettlementDate = value; }
        }
    }
}
