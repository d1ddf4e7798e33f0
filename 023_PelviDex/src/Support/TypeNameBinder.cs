/*
 * Serialization binder whose BindToType returns null for every assembly and type name.
 */
using System;
using System.Runtime.Serialization;

namespace Support
{
	public sealed class TypeNameBinder : SerializationBinder
	{
		public TypeNameBinder()
		{
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			return null;
		}
	}
}
