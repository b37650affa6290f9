// Stand-in for the SmartLocalization package. The game's scripts only import its namespace
// (`using SmartLocalization;`) and use none of its types; this one type makes the namespace exist.
namespace SmartLocalization
{
    public static class LanguageManager
    {
    }
}
