/*
 * Declares an empty public class that holds no members or behaviour.
 */
namespace RenviRo
{
    public class OwnerValue
    {
    }
}
