/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder12
    {
        internal static InstanceHolder12 Instance;
    }
}
