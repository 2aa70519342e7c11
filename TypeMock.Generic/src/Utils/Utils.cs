/*
 * Lets a parameter check name the expected type as a type argument by passing
 * typeof(TExpectedType) to TypeMock.Check.IsTypeOf.
 */
namespace TypeMock.Generic
{
    public static class Check<TExpectedType>
    {
        public static TypeMock.ParameterCheckerEx AreSameType()
        {
            return TypeMock.Check.IsTypeOf(typeof(TExpectedType));
        }
        /// <summary>
        /// The message and args go through unchanged.
        /// </summary>
        public static TypeMock.ParameterCheckerEx AreSameType(string message, params object[] args)
        {
            return TypeMock.Check.IsTypeOf(typeof(TExpectedType), message, args);
        }
    }
}
