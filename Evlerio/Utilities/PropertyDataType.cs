/*
 * Enumerates twelve data kinds numbered 0 to 11; UNKNOWN is 0, so an unset field of this type
 * reads UNKNOWN.
 */
namespace Evlerio.Utilities
{
    public enum PropertyDataType
    {
        UNKNOWN,
        UINT16DATA,
        INT16DATA,
        UINT32DATA,
        INT32DATA,
        UINT64DATA,
        DOUBLEDATA,
        BOOLEANDATA,
        STRINGDATA,
        UINT16ARRAYDATA,
        STRINGARRAYDATA,
        DATEDATA
    }
}
