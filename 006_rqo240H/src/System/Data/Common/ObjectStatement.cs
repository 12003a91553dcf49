/*
 * Wraps a single schema object as a SchemaObject-kind DDL statement, exposed through GetObject.
 */
namespace System.Data.Common
{
	internal class ObjectStatement : DdlStatement
	{
		public ObjectStatement(SchemaObject obj) : base(StatementKind.SchemaObject)
		{
			this._obj = obj;
		}

		public SchemaObject GetObject()
		{
			SchemaObject result = this._obj;
			return result;
		}

		private readonly SchemaObject _obj;
	}
}
