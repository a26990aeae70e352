/*
 * Holds a single reference string.
 */
namespace SAFT
{
    public class References
    {
        public string Reference { get; set; }
    }
}
