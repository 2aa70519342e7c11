/*
 * Builds parameter checkers that accept an argument only when it is an instance of an expected
 * type, and carry a formatted failure message; the one-argument overload fills a default message
 * with the type's name.
 */
using System;

namespace TypeMock
{
	public static class Check
	{
		public static ParameterCheckerEx IsTypeOf(Type type)
		{
			return IsTypeOf(type, "Parameter is not of type {0}", type);
		}

		public static ParameterCheckerEx IsTypeOf(Type type, string message, params object[] args)
		{
			return new ParameterCheckerEx(type, string.Format(message, args));
		}
	}

	public class ParameterCheckerEx
	{
		private readonly Type m_expectedType;

		internal ParameterCheckerEx(Type expectedType, string message)
		{
			m_expectedType = expectedType;
			Message = message;
		}

		public string Message { get; private set; }

		public bool IsValid(object parameter)
		{
			// Type.IsInstanceOfType returns false for null, so a null parameter never passes, and
			// subclasses and interface implementers do pass.
			return m_expectedType.IsInstanceOfType(parameter);
		}
	}
}
