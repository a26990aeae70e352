/*
 * Holds a single reference string for a credit note in the SAFT namespace.
 */
namespace SAFT
{
    public class CreditNote
    {
        string _Reference;
        public string Reference
        {
            set { _Reference = value; }
            get { return _Reference; }
        }
    }
}
