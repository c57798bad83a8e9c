using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp
{
    /// <summary>
    /// Provides functionality to create a PowerRamp measurement.
    /// </summary>
    [ExportMeasurementFactory("Power Ramp", "Wlan")]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        /// <inheritdoc cref="IMeasurementFactory.MeasurementName"/>
        public string MeasurementName => Measurement.MeasurementName;

        /// <inheritdoc cref="IMeasurementFactory.MeasurementEnabledAttributeIdentifier"/>
        public int MeasurementEnabledAttributeIdentifier => Measurement.MeasurementEnabledAttributeIdentifier;

        /// <summary>
        /// Creates a Power Ramp measurement.
        /// </summary>
        /// <param name="modeAttributes">The Wlan mode attributes.</param>
        /// <param name="modeMarkerCollection">The Wlan mode marker collection.</param>
        /// <returns>
        /// <see cref="IMeasurement"/> - a concrete object implementing the <see cref="IMeasurement"/> interface that represents a PowerRamp measurement.
        /// </returns>
        public IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
        {
            // The factory holds no state, so each call builds a fresh measurement with its own
            // settings panel and its own cached enable attribute and default traces.
            return new Measurement(modeAttributes, modeMarkerCollection);
        }
    }
}
