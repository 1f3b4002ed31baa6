/*
 * Wraps one ColumnInfo so MetaTable can key and return columns by name.
 */
namespace Ralvolio.Core.DataAccess;

public class MetaColumn
{
    public readonly ColumnInfo Info;

    public MetaColumn(ColumnInfo info)
    {
        Info = info;
    }
}
