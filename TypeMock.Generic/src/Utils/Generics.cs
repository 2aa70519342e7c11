/*
 * Returns the type arguments of each overload, in the order written, as a new Type array of one to
 * four entries.
 */
using System;

namespace TypeMock.Generic
{
    public static class Generic
    {
        public static Type[] Method<TArg0>()
        {
            Type[] toReturn = new Type[1];
            toReturn[0] = typeof(TArg0);
            return toReturn;
        }
        public static Type[] Method<TArg0, TArg1>()
        {
            Type[] toReturn = new Type[2];
            toReturn[0] = typeof(TArg0);
            toReturn[1] = typeof(TArg1);
            return toReturn;
        }
        /// <summary>
        /// Example: Method&lt;int, string, bool&gt;() returns { typeof(int), typeof(string),
        /// typeof(bool) }. Each call allocates a fresh array, so a caller that changes it affects
        /// no other caller.
        /// </summary>
        public static Type[] Method<TArg0, TArg1, TArg2>()
        {
            Type[] toReturn = new Type[3];
            toReturn[0] = typeof(TArg0);
            toReturn[1] = typeof(TArg1);
            toReturn[2] = typeof(TArg2);
            return toReturn;
        }
        public static Type[] Method<TArg0, TArg1, TArg2, TArg3>()
        {
            Type[] toReturn = new Type[4];
            toReturn[0] = typeof(TArg0);
            toReturn[1] = typeof(TArg1);
            toReturn[2] = typeof(TArg2);
            toReturn[3] = typeof(TArg3);
            return toReturn;
        }
    }
}
