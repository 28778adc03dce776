/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder17
    {
        internal static InstanceHolder17 Instance;
    }
}
