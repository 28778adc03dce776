/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder14
    {
        internal static InstanceHolder14 Instance;
    }
}
