/*
 * Enumerates database column data types with fixed explicit codes; ctNone is zero, so a default
 * value means no type.
 */
namespace EvroLia.DataStores
{
    public enum DBTableColumnType
    {
        ctNone = 0,
        ctBoolean = 1,
        ctByte = 2,
        ctInt16 = 3,
        ctInt32 = 4,
        ctInt64 = 5,
        ctDouble = 6,
        ctGuid = 7,
        ctVarchar = 8,
        ctDateTime = 9,
        ctTextASCII = 10,
        ctTextUnicode = 11,
        ctBinary = 12
    }
}
