/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder13
    {
        internal static InstanceHolder13 Instance;
    }
}
