/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder8
    {
        internal static InstanceHolder8 Instance;
    }
}
