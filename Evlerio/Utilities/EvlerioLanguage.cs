/*
 * Enumerates three languages; ENGLISH is 0, so it is the default value.
 */
namespace Evlerio.Utilities
{
    public enum EvlerioLanguage
    {
        ENGLISH,
        SIMPLIFY_CHINESE,
        TRADITIONAL_CHINESE
    }
}
