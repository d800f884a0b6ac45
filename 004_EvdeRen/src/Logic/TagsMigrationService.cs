/*
 * Declares an empty class with no members or behavior.
 */
namespace Logic
{
    public class TagsMigrationService
    {
    }
}
