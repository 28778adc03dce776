/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder15
    {
        protected internal static InstanceHolder15 Instance;
    }
}
