/*
 * Defines the records that MockManager keeps: a Mock holds the mocked type and whether it covers
 * all instances, and MockObject adds the instance that was created. MockObject instances come from
 * a static creator delegate that callers can replace.
 */
using System;

namespace TypeMock
{
	public enum Constructor
	{
		Mocked,
		NotMocked
	}

	/// <summary>
	/// ArbitraryMethodsAllowed is the zero, no-flags value, and any nonzero combination counts as
	/// strict.
	/// </summary>
	[Flags]
	public enum StrictFlags
	{
		ArbitraryMethodsAllowed = 0,
		InstanceMethods = 1
	}

	public class Mock
	{
		internal readonly Type MockedType;
		internal readonly bool IsMockAll;

		internal Mock(Type mockedType, bool isMockAll)
		{
			MockedType = mockedType;
			IsMockAll = isMockAll;
		}
	}

	public class MockObject : Mock
	{
		public delegate MockObject CreatorDelegate(Mock staticMock, Type type, Constructor mockConstructors);

		/// <summary>
		/// Default creator. After ChangeMockObjectCreation, MockManager.MockObject builds its
		/// records through the new delegate instead.
		/// </summary>
		internal static CreatorDelegate s_creator = delegate(Mock staticMock, Type type, Constructor mockConstructors) {
			return new MockObject(staticMock, type, mockConstructors);
		};

		public static void ChangeMockObjectCreation(CreatorDelegate creatorDelegate)
		{
			s_creator = creatorDelegate;
		}

		public MockObject(Mock staticMock, Type type, Constructor mockConstructors)
			: base(type, false)
		{
		}

		public object Object { get; internal set; }
	}
}
