using System;
using System.Reflection.Emit;
using System.Reflection;

namespace ProxyBinding
{
	/// <summary>
	/// Binds delegate fields to a constructor that runs on existing storage passed by reference,
	/// instead of allocating.
	/// </summary>
	class ByRefConstructorDelegateBinder
	{
		private static ModuleHandle _moduleHandle;

		static ByRefConstructorDelegateBinder()
		{
			if (typeof(MulticastDelegate) != null)
			{
				_moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
			}
		}
		public static void Bind(int typeToken, int methodToken, int declaringTypeToken)
		{
			Type type;
			ConstructorInfo constructorInfo;

			try
			{
				type = Type.GetTypeFromHandle(_moduleHandle.ResolveTypeHandle(typeToken));

				if (declaringTypeToken == 16777215)
					constructorInfo = (ConstructorInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken));
				else
					constructorInfo = (ConstructorInfo)MethodBase.GetMethodFromHandle(_moduleHandle.ResolveMethodHandle(methodToken), _moduleHandle.ResolveTypeHandle(declaringTypeToken));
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
					ParameterInfo[] parameters = constructorInfo.GetParameters();
					int parametersLength = parameters.Length + 1;
					Type[] types = new Type[parametersLength];
					// The first argument is a reference to the storage the constructor
					// initializes.
					types[0] = constructorInfo.DeclaringType.MakeByRefType();
					for (int i = 1; i < parametersLength; i++)
					{
						types[i] = parameters[i - 1].ParameterType;
					}

					// Returns void; the result is seen only through the by-reference argument.
					DynamicMethod dynamicMethod = new DynamicMethod(String.Empty, null, types, type, true);
					ILGenerator generator = dynamicMethod.GetILGenerator();

					if (parametersLength > 0)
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
					// call rather than newobj, so no new object is allocated.
					generator.Emit(OpCodes.Call, constructorInfo);
					generator.Emit(OpCodes.Ret);
					Delegate value = dynamicMethod.CreateDelegate(type);

					// If a field fails to bind, it is left unchanged and the rest are still tried.
					fieldInfo.SetValue(null, value);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
