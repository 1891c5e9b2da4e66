/*
 * Declares an empty public class with only a default constructor.
 */
namespace RaltaLia.Instruments.LVGraph
{
    public class NAMESPACE
    {
        public NAMESPACE()
        {
        }
    }
}
