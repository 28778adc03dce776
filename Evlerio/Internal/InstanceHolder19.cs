/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder19
    {
        protected internal static InstanceHolder19 Instance;
    }
}
