/*
 * Tests the generic TypeMock wrappers: Mock<T> registration and queries through MockManager, and
 * MockObject<T> creation of interface, abstract and concrete mocks with and without real
 * constructors. It also covers strict mocks, the type arrays of Generic.Method and the checkers
 * from Check<T>.AreSameType. Counter separates constructor effects, seen in its readonly Start
 * field, from intercepted calls, seen in its virtual Next.
 */
using System;
using TypeMock;
using TypeMock.Generic;
using Xunit;

namespace Tests
{
    public interface IShape
    {
        int Area();
    }

    public abstract class Shape
    {
        public abstract int Area();
    }

    public class Counter
    {
        public readonly int Start;

        public Counter(int start)
        {
            Start = start;
        }

        public virtual int Next()
        {
            return Start + 1;
        }
    }

    public class Widget
    {
    }

    public class UtilsTests
    {
        [Fact]
        public void MockRegistersAndReportsMocksOfTheType()
        {
            // The mock list is global and never cleared, so these asserts depend on Widget being
            // mocked by this test alone.
            TypeMock.Mock instanceMock = Mock<Widget>.MockNextInstance();
            Assert.True(Mock<Widget>.IsTypeMocked());
            Assert.False(Mock<Widget>.IsTypeMockedAll());
            Assert.Null(Mock<Widget>.GetMockAll());

            TypeMock.Mock mockAll = Mock<Widget>.MockAll();

            Assert.True(Mock<Widget>.IsTypeMockedAll());
            Assert.Same(mockAll, Mock<Widget>.GetMockAll());
            // Both mocks are returned in registration order.
            Assert.Equal(new[] { instanceMock, mockAll }, Mock<Widget>.GetMocks());
            // The all-instances mock is excluded from instance mocks.
            Assert.Equal(new[] { instanceMock }, Mock<Widget>.GetInstanceMocks());
        }

        [Fact]
        public void CreateMakesMockObjectsOfInterfacesAndClasses()
        {
            MockObject<IShape> shape = MockObject<IShape>.Create();
            Assert.Equal(0, shape.Object.Area());
            // Create registers the MockObject as an instance mock of the interface.
            Assert.Contains(shape, Mock<IShape>.GetInstanceMocks());
            // An abstract class mocked without a constructor still answers Area with 0.
            Assert.Equal(0, MockObject<Shape>.Create(Constructor.Mocked).Object.Area());

            Counter counter = MockObject<Counter>.Create(Constructor.NotMocked, 5).Object;
            Assert.Equal(5, counter.Start);
            // The real constructor set Start to 5, yet Next returns 0 rather than 6 because the
            // interceptor answers without running Counter's method.
            Assert.Equal(0, counter.Next());
        }

        [Fact]
        public void MockedConstructorDoesNotRun()
        {
            // This overload leaves the constructor unrun, so the 5 is never assigned and Start
            // stays zero from the uninitialized allocation.
            Assert.Equal(0, MockObject<Counter>.Create(5).Object.Start);
        }

        [Fact]
        public void CreateObjectMakesMockedInstances()
        {
            Assert.Equal(0, MockObject<IShape>.CreateObject().Area());
            Counter counter = MockObject<Counter>.CreateObject(Constructor.NotMocked, 7);
            Assert.Equal(7, counter.Start);
            Assert.Equal(0, counter.Next());
        }

        [Fact]
        public void StrictMockedInstanceThrowsOnEachCall()
        {
            // In strict mode the call itself throws, and no default value is returned.
            Assert.Throws<InvalidOperationException>(() => MockObject<IShape>.CreateObject(StrictFlags.InstanceMethods).Area());
            Counter counter = MockObject<Counter>.CreateObject(Constructor.NotMocked, StrictFlags.InstanceMethods, 7);
            // The real constructor ran, and field reads are not intercepted, so Start is 7 even on
            // a strict mock.
            Assert.Equal(7, counter.Start);
            Assert.Throws<InvalidOperationException>(() => counter.Next());
        }

        [Fact]
        public void MethodGivesTheTypeArguments()
        {
            // Each overload returns its type arguments in declaration order, from one up to four
            // of them.
            Assert.Equal(new[] { typeof(int) }, Generic.Method<int>());
            Assert.Equal(new[] { typeof(int), typeof(string) }, Generic.Method<int, string>());
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(Shape) }, Generic.Method<int, string, Shape>());
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(Shape), typeof(IShape) }, Generic.Method<int, string, Shape, IShape>());
        }

        [Fact]
        public void AreSameTypeChecksTheParameterType()
        {
            ParameterCheckerEx checker = Check<Shape>.AreSameType();
            // The proxy is a subclass of Shape, so it passes the check, while an unrelated Widget
            // does not.
            Assert.True(checker.IsValid(MockObject<Shape>.CreateObject()));
            Assert.False(checker.IsValid(new Widget()));
            // The default message is formatted with the type's full name.
            Assert.Equal("Parameter is not of type Tests.Shape", checker.Message);
            // The custom format has 7 substituted for {0}.
            Assert.Equal("want a shape, not 7", Check<Shape>.AreSameType("want a shape, not {0}", 7).Message);
        }
    }
}
