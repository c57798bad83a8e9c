// Stand-in for the host measurement framework, which can't be had here: only what the plug-in,
// the example and the tests call.
namespace NationalInstruments.InstrumentFramework
{
    /// <summary>
    /// Whether the host may write an attribute.
    /// </summary>
    public enum AttributeAccess
    {
        ReadOnly,
        ReadWrite
    }
}
