using System;
using System.Reflection.Emit;
using System.Reflection;

namespace ProxyBinding
{
	/// <summary>
	/// Fills a type's static non-public delegate fields with delegates to a method found by
	/// metadata tokens.
	/// </summary>
	class MethodDelegateBinder
	{
		private static ModuleHandle _moduleHandle;

		static MethodDelegateBinder()
		{
			if (typeof(MulticastDelegate) != null)
			{
				// All tokens are resolved against the first module of the executing assembly.
				_moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
			}
		}
		public static void Bind(int typeToken, int methodToken, int declaringTypeToken)
		{
			Type type;
			MethodInfo methodInfo;

			try
			{
				type = Type.GetTypeFromHandle(_moduleHandle.ResolveTypeHandle(typeToken));

				// At 16777215 the method is resolved alone. Otherwise the declaring type handle is
				// passed as well, as members of generic types need.
				if (declaringTypeToken == 16777215)
					methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
				else
					methodInfo = (MethodInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), _moduleHandle.ResolveTypeHandle(declaringTypeToken));
			}
			catch (Exception)
			{
				throw;
			}
			FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
			foreach (FieldInfo fieldInfo in fields)
			{
				try
				{
					Delegate value;
					if (methodInfo.IsStatic)
					{
						value = Delegate.CreateDelegate(fieldInfo.FieldType, methodInfo);
					}
					else
					{
						ParameterInfo[] parameters = methodInfo.GetParameters();
						int parametersLength = parameters.Length + 1;
						Type[] types = new Type[parametersLength];
						// An instance call takes its target first: by reference for a struct so
						// the call acts on the caller's value, as object otherwise.
						if (methodInfo.DeclaringType.IsValueType)
							types[0] = methodInfo.DeclaringType.MakeByRefType(); //by ref for the ability to load a method related to struct
						else
							types[0] = typeof(Object);
						for (int i = 1; i < parametersLength; i++)
						{
							types[i] = parameters[i - 1].ParameterType;
						}
						// Owned by the field's type. The last argument skips visibility checks so
						// non-public members can be called.
						DynamicMethod dynamicMethod = new DynamicMethod(String.Empty, methodInfo.ReturnType, types, type, true);
						ILGenerator generator = dynamicMethod.GetILGenerator();

						generator.Emit(OpCodes.Ldarg_0);
						if (parametersLength > 1)
							generator.Emit(OpCodes.Ldarg_1);
						if (parametersLength > 2)
							generator.Emit(OpCodes.Ldarg_2);
						if (parametersLength > 3)
							generator.Emit(OpCodes.Ldarg_3);
						if (parametersLength > 4)
							for (int i = 4; i < parametersLength; i++)
								generator.Emit(OpCodes.Ldarg_S, i);
						// The field's accessibility picks virtual or direct dispatch.
						generator.Emit(fieldInfo.IsFamilyOrAssembly ? OpCodes.Callvirt : OpCodes.Call, methodInfo);
						generator.Emit(OpCodes.Ret);
						value = dynamicMethod.CreateDelegate(type);
					}
					// If a field's delegate type cannot be bound, that field is left unchanged and
					// the rest are still tried.
					fieldInfo.SetValue(null, value);
				}
				catch (Exception)
				{
				}

			}
		}
	}
}
