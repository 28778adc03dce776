/*
 * Sealed class whose one static field of its own type stays null until assigned.
 */
namespace Internal
{
    internal sealed class InstanceHolder7
    {
        protected internal static InstanceHolder7 Instance;
    }
}
