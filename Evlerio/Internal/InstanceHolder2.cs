/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder2
    {
        internal static InstanceHolder2 Instance;
    }
}
