/*
 * Exception for a type the container could not build, carrying that type; the second constructor
 * keeps the underlying failure as InnerException.
 */
using System;

namespace Infrastructure.IoC.Impl
{
	[Serializable]
	public class TypeConstructionException : Exception
	{
		public Type InstanceType { get; private set; }

		public TypeConstructionException(Type instanceType, string message)
			: base(message)
		{
			InstanceType = instanceType;
		}

		public TypeConstructionException(Type instanceType, string message, Exception exc)
			: base(message, exc)
		{
			InstanceType = instanceType;
		}
	}
}
