/*
 * Lets a test name the mocked type as a type argument and forwards each call to
 * TypeMock.MockManager with typeof(TMockedType), returning its result unchanged. Before any of
 * these methods runs, the static constructor registers the generic mock-object creator from
 * MockObject<TMockedType>.
 */
namespace TypeMock.Generic
{
    public static class Mock<TMockedType>
    {
        /// <summary>
        /// The runtime runs this once per closed type, before the first call to any method below.
        /// </summary>
        static Mock()
        {
            TypeMock.Generic.MockObject<TMockedType>.InitGenericMockCreator();
        }

		public static TypeMock.Mock MockNextInstance()
		{
            return TypeMock.MockManager.Mock(typeof(TMockedType), Constructor.Mocked);
		}
		public static TypeMock.Mock MockAll()
		{
            return TypeMock.MockManager.MockAll(typeof(TMockedType), Constructor.Mocked);
		}
		public static TypeMock.Mock[] GetMocks()
		{
			return TypeMock.MockManager.GetMocks(typeof(TMockedType));
		}
		public static TypeMock.Mock[] GetInstanceMocks()
		{
			return TypeMock.MockManager.GetInstanceMocks(typeof(TMockedType));
		}
		public static TypeMock.Mock GetMockAll()
		{
			return TypeMock.MockManager.GetMockAll(typeof(TMockedType));
		}
		public static bool IsTypeMocked()
		{
			return TypeMock.MockManager.IsTypeMocked(typeof(TMockedType));
		}
		public static bool IsTypeMockedAll()
		{
			return TypeMock.MockManager.IsTypeMockedAll(typeof(TMockedType));
		}
    }
}
