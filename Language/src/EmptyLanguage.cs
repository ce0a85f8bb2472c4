/*
 * Declares a public class with no members or behavior of its own.
 */
namespace Language
{
    public class EmptyLanguage
    {
    }
}
