/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder21
    {
        internal static InstanceHolder21 Instance;
    }
}
