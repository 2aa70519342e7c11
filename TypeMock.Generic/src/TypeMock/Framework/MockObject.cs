/*
 * Typed wrapper over the base MockObject: the Create methods call MockManager.MockObject and the
 * CreateObject methods call RecorderManager.CreateMockedObject, each with typeof(TMockedType),
 * then cast the result. For the cast in Create to succeed, the object returned must be a
 * MockObject<TMockedType>. InitGenericMockCreator registers a delegate that closes MockObject<>
 * over the requested Type and calls the private constructor through reflection. Registration runs
 * from this class's static constructor and from Mock<TMockedType>'s.
 */
#region Using

using System;
using System.Reflection;

#endregion

namespace TypeMock.Generic
{
	public class MockObject <TMockedType> : MockObject
	{
		/// <summary>
		/// Static per closed generic type, so each MockObject&lt;X&gt; keeps its own delegate,
		/// though the delegate builds from the Type it is passed rather than from TMockedType.
		/// </summary>
		private static MockObject.CreatorDelegate s_creatorDelegate;

		static MockObject()
		{
            InitGenericMockCreator();
		}
		
		/// <summary>
		/// The null check builds the delegate only once per closed type, but
		/// ChangeMockObjectCreation is called on every call.
		/// </summary>
		internal static void InitGenericMockCreator()
		{
			if (s_creatorDelegate == null) {
				s_creatorDelegate = delegate(TypeMock.Mock staticMock, Type type,
				                             Constructor mockConstructors) {
					// Example: for typeof(string) this gives MockObject<string>, whose private
					// constructor the NonPublic binding flag lets Activator reach.
					Type mockObjectType = typeof(MockObject<>).MakeGenericType(
													new Type[1]{type});
					return (MockObject) Activator.CreateInstance(mockObjectType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
					                                             new object[2]{staticMock, mockConstructors},
					                                             null);
				};
			}
			ChangeMockObjectCreation(s_creatorDelegate);
		}
		
		public static MockObject<TMockedType> Create()
		{
			// The cast succeeds only if MockManager returns an instance of
			// MockObject<TMockedType>.
			return (MockObject<TMockedType>)MockManager.MockObject(typeof(TMockedType), Constructor.Mocked);
		}

		public static MockObject<TMockedType> Create(Constructor mockConstructors)
		{
			return (MockObject<TMockedType>)MockManager.MockObject(typeof(TMockedType), mockConstructors);
		}

		public static MockObject<TMockedType> Create(params object[] args)
		{
			return (MockObject<TMockedType>)MockManager.MockObject(typeof(TMockedType), Constructor.Mocked, args);
		}

		public static MockObject<TMockedType> Create(Constructor mockConstructors, params object[] args)
		{
			return (MockObject<TMockedType>)MockManager.MockObject(typeof(TMockedType), mockConstructors, args);
		}

		/// <summary>
		/// These return the mocked instance itself, cast to TMockedType, with no MockObject
		/// wrapper.
		/// </summary>
		public static TMockedType CreateObject()
		{
			return (TMockedType)RecorderManager.CreateMockedObject(typeof(TMockedType), Constructor.Mocked);
		}

		public static TMockedType CreateObject(Constructor mockConstructors, params object[] args)
		{
			return (TMockedType)RecorderManager.CreateMockedObject(typeof(TMockedType), mockConstructors, args);
		}

		public static TMockedType CreateObject(Constructor mockConstructors, StrictFlags strictFlags, params object[] args)
		{
			return (TMockedType)RecorderManager.CreateMockedObject(typeof(TMockedType), mockConstructors, strictFlags, args);
		}

		public static TMockedType CreateObject(StrictFlags strictFlags, params object[] args)
		{
			return (TMockedType)RecorderManager.CreateMockedObject(typeof(TMockedType), strictFlags, args);
		}
		
		/// <summary>
		/// Private, so it is reached only through the reflective call in the creator delegate.
		/// </summary>
		private MockObject(TypeMock.Mock staticMock, Constructor mockConstructors)
			: base(staticMock, typeof(TMockedType), mockConstructors)
		{
			
		}

		public TMockedType Object {
			// Casts the base Object so callers get TMockedType without a cast of their own.
			get { return (TMockedType) base.Object; }
		}
	}
}
