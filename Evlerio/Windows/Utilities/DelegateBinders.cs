namespace Evlerio.Windows.Utilities
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;

    /// <summary>
    /// Resolves metadata tokens against the first module of this assembly to a type and a method.
    /// It then assigns each static non-public field of that type a delegate that calls the method.
    /// </summary>
    internal class MethodDelegateBinder
    {
        private static System.ModuleHandle _moduleHandle;
        static MethodDelegateBinder()
        {
            if (typeof(MulticastDelegate) != null)
                MethodDelegateBinder._moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MethodDelegateBinder"/> class.
        /// </summary>
        public MethodDelegateBinder()
        {
        }

        /// <summary>
        /// Calls the method.
        /// </summary>
        /// <param name="DeclaringType">Type of the declaring.</param>
        /// <param name="methodToken">The method token.</param>
        /// <param name="hostClassToken">The host class token.</param>
        public static void CallMethod(int DeclaringType, int methodToken, int hostClassToken)
        {
            Type t;
            MethodInfo mi;
            try
            {
                t = Type.GetTypeFromHandle(_moduleHandle.ResolveTypeHandle(DeclaringType));
                // 0x00FFFFFF means no host type. Any other value is resolved as a type handle and
                // passed as the declaring type for the method lookup.
                if (hostClassToken == 0x00FFFFFF)
                {
                    mi = (MethodInfo)System.Reflection.MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    mi = (MethodInfo)System.Reflection.MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), _moduleHandle.ResolveTypeHandle(hostClassToken));
                }
            }
            catch (Exception)
            {
                // Token resolution failures reach the caller. Failures for a single field below
                // are swallowed and leave that field unassigned.
                throw;
            }

            foreach (FieldInfo fi in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField))
            {
                try
                {
                    // A static method binds directly to the field's delegate type.
                    if (mi.IsStatic == true) { fi.SetValue(null, Delegate.CreateDelegate(fi.FieldType, mi)); }
                    else
                    {
                        // For an instance method, the wrapper takes the receiver as an extra first
                        // parameter. A method with 2 parameters gets a 3-parameter wrapper.
                        ParameterInfo[] pi = mi.GetParameters();
                        int cParams = pi.Length + 1;
                        Type[] parameterWithOutHost = new Type[cParams];
                        // An instance call on a value type needs the receiver's address, so it is
                        // passed by reference. Reference types are passed as object.
                        if (mi.DeclaringType.IsValueType == true) { parameterWithOutHost[0] = mi.DeclaringType.MakeByRefType(); }
                        else { parameterWithOutHost[0] = typeof(object); }
                        for (int j = 1; j < cParams; j++) { parameterWithOutHost[j] = pi[j - 1].ParameterType; }
                        // The wrapper is owned by t and skips visibility checks, so it can call
                        // t's non-public members.
                        DynamicMethod dm = new DynamicMethod(String.Empty, mi.ReturnType, parameterWithOutHost, t, true);
                        ILGenerator il = dm.GetILGenerator();
                        // Arguments are pushed in declaration order. Indices 0 to 3 use their
                        // short opcodes, and later ones use Ldarg_S.
                        il.Emit(OpCodes.Ldarg_0);
                        if (cParams > 1) { il.Emit(OpCodes.Ldarg_1); }
                        if (cParams > 2) { il.Emit(OpCodes.Ldarg_2); }
                        if (cParams > 3) { il.Emit(OpCodes.Ldarg_3); }
                        if (cParams > 4) { for (int p = 4; p < cParams; p++) { il.Emit(OpCodes.Ldarg_S, p); } }
                        // Protected-internal fields get callvirt; all others get a direct call.
                        il.Emit((fi.IsFamilyOrAssembly == true) ? OpCodes.Callvirt : OpCodes.Call, mi);
                        il.Emit(OpCodes.Ret);
                        // The delegate type is t itself, so t must be a delegate type whose
                        // signature matches the wrapper.
                        fi.SetValue(null, dm.CreateDelegate(t));
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Same resolution as MethodDelegateBinder, but the token names a constructor. Each field
    /// receives a delegate that builds and returns a new instance.
    /// </summary>
    internal class ConstructorDelegateBinder
    {
        private static System.ModuleHandle _moduleHandle;
        static ConstructorDelegateBinder()
        {
            if (typeof(MulticastDelegate) != null)
                ConstructorDelegateBinder._moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ConstructorDelegateBinder"/> class.
        /// </summary>
        public ConstructorDelegateBinder()
        {
        }

        /// <summary>
        /// Calls the method.
        /// </summary>
        /// <param name="DeclaringType">Type of the declaring.</param>
        /// <param name="methodToken">The method token.</param>
        /// <param name="hostClassToken">The host class token.</param>
        public static void CallMethod(int DeclaringType, int methodToken, int hostClassToken)
        {
            Type t;
            System.Reflection.ConstructorInfo ci;
            try
            {
                t = Type.GetTypeFromHandle(_moduleHandle.ResolveTypeHandle(DeclaringType));
                if (hostClassToken == 0x00FFFFFF)
                {
                    ci = (System.Reflection.ConstructorInfo)System.Reflection.MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    ci = (System.Reflection.ConstructorInfo)System.Reflection.MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), _moduleHandle.ResolveTypeHandle(hostClassToken));
                }
            }
            catch (Exception)
            {
                throw;
            }


            foreach (FieldInfo fi in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField))
            {
                try
                {
                    ParameterInfo[] pi = ci.GetParameters();
                    // There is no receiver parameter here, so a parameterless constructor gives a
                    // wrapper that pushes nothing before Newobj.
                    int cParams = pi.Length;
                    Type[] parameterWithOutHost = new Type[cParams];
                    for (int j = 0; j < cParams; j++) { parameterWithOutHost[j] = pi[j].ParameterType; }

                    DynamicMethod dm = new DynamicMethod(String.Empty, ci.DeclaringType, parameterWithOutHost, t, true);
                    ILGenerator il = dm.GetILGenerator();
                    if (cParams > 0) { il.Emit(OpCodes.Ldarg_0); }
                    if (cParams > 1) { il.Emit(OpCodes.Ldarg_1); }
                    if (cParams > 2) { il.Emit(OpCodes.Ldarg_2); }
                    if (cParams > 3) { il.Emit(OpCodes.Ldarg_3); }
                    if (cParams > 4) { for (int p = 4; p < cParams; p++) { il.Emit(OpCodes.Ldarg_S, p); } }
                    il.Emit(OpCodes.Newobj, ci);
                    il.Emit(OpCodes.Ret);
                    fi.SetValue(null, dm.CreateDelegate(t));
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Same resolution, but the wrapper calls a constructor on existing storage passed by reference
    /// as the first argument. Nothing is allocated and it returns void.
    /// </summary>
    internal class ByRefConstructorDelegateBinder
    {
        private static System.ModuleHandle _moduleHandle;
        static ByRefConstructorDelegateBinder()
        {
            if (typeof(MulticastDelegate) != null) { ByRefConstructorDelegateBinder._moduleHandle = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ByRefConstructorDelegateBinder"/> class.
        /// </summary>
        public ByRefConstructorDelegateBinder()
        {
        }

        /// <summary>
        /// Calls the method.
        /// </summary>
        /// <param name="DeclaringType">Type of the declaring.</param>
        /// <param name="methodToken">The method token.</param>
        /// <param name="hostClassToken">The host class token.</param>
        public static void CallMethod(int DeclaringType, int methodToken, int hostClassToken)
        {
            Type t;
            System.Reflection.ConstructorInfo mi;
            try
            {
                t = Type.GetTypeFromHandle(_moduleHandle.ResolveTypeHandle(DeclaringType));
                if (hostClassToken == 0x00FFFFFF)
                {
                    mi = (System.Reflection.ConstructorInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    mi = (System.Reflection.ConstructorInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), _moduleHandle.ResolveTypeHandle(hostClassToken));
                }
            }
            catch (Exception)
            {
                throw;
            }

            foreach (FieldInfo fi in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField))
            {
                try
                {
                    ParameterInfo[] pi = mi.GetParameters();
                    int cParams = pi.Length + 1;
                    Type[] parameterWithOutHost = new Type[cParams];
                    // The receiver is always by-ref, whether the declaring type is a value or
                    // reference type.
                    parameterWithOutHost[0] = mi.DeclaringType.MakeByRefType();
                    for (int j = 1; j < cParams; j++) { parameterWithOutHost[j] = pi[j - 1].ParameterType; }
                    DynamicMethod dm = new DynamicMethod(String.Empty, typeof(void), parameterWithOutHost, t, true);
                    ILGenerator il = dm.GetILGenerator();
                    if (cParams > 0) { il.Emit(OpCodes.Ldarg_0); }
                    if (cParams > 1) { il.Emit(OpCodes.Ldarg_1); }
                    if (cParams > 2) { il.Emit(OpCodes.Ldarg_2); }
                    if (cParams > 3) { il.Emit(OpCodes.Ldarg_3); }
                    if (cParams > 4) { for (int p = 4; p < cParams; p++) { il.Emit(OpCodes.Ldarg_S, p); } }
                    il.Emit(OpCodes.Call, mi);
                    il.Emit(OpCodes.Ret);
                    fi.SetValue(null, dm.CreateDelegate(t));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
