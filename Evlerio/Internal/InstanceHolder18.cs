/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder18
    {
        protected internal static InstanceHolder18 Instance;
    }
}
