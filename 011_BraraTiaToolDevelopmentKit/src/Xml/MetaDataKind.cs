/*
 * Lists the metadata kinds: none, or a set of ints, floats, strings, colors or Vector3 values.
 */
namespace BraraTia.ToolDevelopmentKit.Xml
{
    public enum MetaDataKind
    {
        None,
        IntSet,
        FloatSet,
        StringSet,
        ColorSet,
        Vector3Set,
    }
}
