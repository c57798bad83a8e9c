using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    /// <summary>
    /// Provides functionality to format the PowerRamp scalar measurement results to a printable string.
    /// </summary>
    internal class MeasurementResultsFormatter : BaseMeasurementResultsFormatter
    {
    }
}
