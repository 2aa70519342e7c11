/*
 * Creates mocked instances with Castle DynamicProxy, each wired to its own interceptor that
 * answers every intercepted call without running the real member. Interfaces get a proxy with no
 * target. Classes get a generated subclass, whose constructor runs with the given args when
 * constructors are not mocked and is skipped entirely when they are. A non-strict interceptor
 * returns the default of the return type, and a strict one throws.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Castle.DynamicProxy;

namespace TypeMock
{
	public static class RecorderManager
	{
		private static readonly ProxyGenerator s_generator = new ProxyGenerator();

		public static object CreateMockedObject(Type type, Constructor mockConstructors, params object[] args)
		{
			return CreateMockedObject(type, mockConstructors, StrictFlags.ArbitraryMethodsAllowed, args);
		}

		public static object CreateMockedObject(Type type, StrictFlags strictFlags, params object[] args)
		{
			return CreateMockedObject(type, Constructor.Mocked, strictFlags, args);
		}

		public static object CreateMockedObject(Type type, Constructor mockConstructors, StrictFlags strictFlags, params object[] args)
		{
			IInterceptor interceptor = new MockedCallInterceptor(strictFlags);
			if (type.IsInterface) {
				return s_generator.CreateInterfaceProxyWithoutTarget(type, interceptor);
			}
			if (mockConstructors != Constructor.Mocked) {
				return s_generator.CreateClassProxy(type, args, interceptor);
			}
			// no constructor runs: an uninitialized proxy is given its interceptors
			Type proxyType = s_generator.ProxyBuilder.CreateClassProxyType(type, Type.EmptyTypes, ProxyGenerationOptions.Default);
			// The instance is allocated with every field zeroed and no constructor run. This is
			// why a mocked Counter reports Start as 0.
			object mockedObject = FormatterServices.GetUninitializedObject(proxyType);
			// Without a constructor the proxy's interceptor array would stay null, so it is set
			// through reflection on the generated field.
			proxyType.GetField("__interceptors", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mockedObject, new IInterceptor[1]{interceptor});
			return mockedObject;
		}

		private class MockedCallInterceptor : IInterceptor
		{
			private readonly StrictFlags m_strictFlags;

			public MockedCallInterceptor(StrictFlags strictFlags)
			{
				m_strictFlags = strictFlags;
			}

			public void Intercept(IInvocation invocation)
			{
				// Any nonzero flag makes every intercepted call throw, naming the method.
				if (m_strictFlags != StrictFlags.ArbitraryMethodsAllowed) {
					throw new InvalidOperationException("Unexpected call to " + invocation.Method);
				}
				Type returnType = invocation.Method.ReturnType;
				// Proceed is never called, so base methods never run. Value-type results get their
				// default (an int gives 0), while reference and void results keep a null
				// ReturnValue.
				if (returnType.IsValueType && returnType != typeof(void)) {
					invocation.ReturnValue = Activator.CreateInstance(returnType);
				}
			}
		}
	}
}
