/*
 * Declares an empty base type with no state, which export options derive from.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public class GenericMetaDataValue
    {
        public GenericMetaDataValue()
        {
        }
    }
}
