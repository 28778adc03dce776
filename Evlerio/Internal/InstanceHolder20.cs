/*
 * Sealed class with two static fields of its own type, each null until set.
 */
namespace Internal
{
    internal sealed class InstanceHolder20
    {
        internal static InstanceHolder20 Instance;
        protected internal static InstanceHolder20 SecondInstance;
    }
}
