/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder4
    {
        internal static InstanceHolder4 Instance;
    }
}
