/*
 * Keeps one process-wide list of registered mocks and answers queries about it by exact type. Mock
 * and MockAll only record a Mock and differ in the all-instances flag. MockObject also builds the
 * mocked instance through RecorderManager before registering it. Nothing removes entries, so
 * registrations pile up for the life of the process.
 */
using System;
using System.Collections.Generic;

namespace TypeMock
{
	public static class MockManager
	{
		private static readonly List<Mock> s_mocks = new List<Mock>();

		// Without the Isolator profiler, new instances are not intercepted: these register and report
		public static Mock Mock(Type type, Constructor mockConstructors)
		{
			return Register(new Mock(type, false));
		}

		public static Mock MockAll(Type type, Constructor mockConstructors)
		{
			return Register(new Mock(type, true));
		}

		public static MockObject MockObject(Type type, Constructor mockConstructors, params object[] args)
		{
			// The creator receives no static mock, and the Object it returns is filled in here and
			// not by the creator.
			MockObject mockObject = TypeMock.MockObject.s_creator(null, type, mockConstructors);
			mockObject.Object = RecorderManager.CreateMockedObject(type, mockConstructors, args);
			Register(mockObject);
			return mockObject;
		}

		public static Mock[] GetMocks(Type type)
		{
			// Matching uses type equality, so mocks of a base class or interface are not returned
			// for a derived type. FindAll keeps registration order.
			return s_mocks.FindAll(mock => mock.MockedType == type).ToArray();
		}

		public static Mock[] GetInstanceMocks(Type type)
		{
			return s_mocks.FindAll(mock => mock.MockedType == type && !mock.IsMockAll).ToArray();
		}

		public static Mock GetMockAll(Type type)
		{
			// Returns the first all-instances mock registered for the type, or null when there is
			// none. IsTypeMockedAll relies on that null.
			return s_mocks.Find(mock => mock.MockedType == type && mock.IsMockAll);
		}

		public static bool IsTypeMocked(Type type)
		{
			return s_mocks.Exists(mock => mock.MockedType == type);
		}

		public static bool IsTypeMockedAll(Type type)
		{
			return GetMockAll(type) != null;
		}

		private static Mock Register(Mock mock)
		{
			s_mocks.Add(mock);
			return mock;
		}
	}
}
