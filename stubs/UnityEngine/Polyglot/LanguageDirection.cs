// Stand-in for Polyglot's LanguageDirection.
namespace Polyglot
{
    public enum LanguageDirection
    {
        LeftToRight,
        RightToLeft
    }
}
