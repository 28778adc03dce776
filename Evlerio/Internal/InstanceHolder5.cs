/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder5
    {
        protected internal static InstanceHolder5 Instance;
    }
}
