/*
 * Wraps column definitions as a CreateTable DDL statement, forwarding isStartMetaOnly to the base.
 */
namespace System.Data.Common
{
	internal sealed class CreateTableStatement : DdlStatement
	{
		public CreateTableStatement(ElementList<ColumnDefinition> goodCols, bool isStartMetaOnly) : base(StatementKind.CreateTable, goodCols, false, true, isStartMetaOnly)
		{
		}
	}
}
