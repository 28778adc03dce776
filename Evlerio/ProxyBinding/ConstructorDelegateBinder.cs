using System;
using System.Reflection.Emit;
using System.Reflection;

namespace ProxyBinding
{
	/// <summary>
	/// Binds delegate fields to a constructor through newobj, so each delegate call returns a new
	/// instance.
	/// </summary>
	class ConstructorDelegateBinder
	{
		private static ModuleHandle _moduleHandle;

		static ConstructorDelegateBinder()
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
					// No leading target argument: the delegate takes exactly the constructor's
					// parameters.
					int parametersLength = parameters.Length;
					Type[] types = new Type[parametersLength];
					for (int i = 0; i < parametersLength; i++)
					{
						types[i] = parameters[i].ParameterType;
					}

					// Returns the declaring type. Owned by the field's type, with visibility
					// checks skipped.
					DynamicMethod dynamicMethod = new DynamicMethod(String.Empty, constructorInfo.DeclaringType, types, type, true);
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
					// newobj allocates, runs the constructor and leaves the instance on the stack
					// for ret.
					generator.Emit(OpCodes.Newobj, constructorInfo);
					generator.Emit(OpCodes.Ret);
					Delegate value = dynamicMethod.CreateDelegate(type);

					fieldInfo.SetValue(null, value);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
