// Stand-in for the host measurement framework, which can't be had here: only what the plug-in,
// the example and the tests call.
using System;
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Mode
{
    /// <summary>
    /// Marks the measurement factory that the host loads for a measurement of a mode.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportMeasurementFactoryAttribute : Attribute
    {
        public ExportMeasurementFactoryAttribute(string measurementName, string modeName)
        {
            MeasurementName = measurementName;
            ModeName = modeName;
        }

        public string MeasurementName { get; }

        public string ModeName { get; }
    }

    /// <summary>
    /// Creates the measurement that the host runs.
    /// </summary>
    public interface IMeasurementFactory
    {
        string MeasurementName { get; }

        int MeasurementEnabledAttributeIdentifier { get; }

        IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection);
    }
}
