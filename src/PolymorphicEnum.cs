/*
 * Gives each subclass instance a sequential Ordinal from a counter kept per closed generic type,
 * so values registered as static fields are numbered in declaration order from 0.
 */
using System;

public class PolymorphicEnum<T> where T : PolymorphicEnum<T>, new()
{
		public int Ordinal { get; private set; }
		
		private static int current = 0;
		
		public PolymorphicEnum ()
		{
				Ordinal = current;
				current++;
		}
	
		protected static T Register ()
		{
				return Activator.CreateInstance<T> ();
		}

		protected static T Register<U> () where U : T, new()
		{
				U res = default(U);
				return res != null ? res : Activator.CreateInstance<U> ();
		}
	
		public override string ToString ()
		{
				return string.Empty;
		}
}
