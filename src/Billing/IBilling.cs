/*
 * Declares an empty billing interface with nothing to implement.
 */
namespace SOLMEREN.Billing
{
    public interface IBilling
    {
    }
}
