/*
 * Builds the six configurable settings of the Power Ramp measurement as driver attributes, each
 * read-write, stored in hardware, filed in the "Power Ramp" folder and keyed by a single
 * WLANSignal selector index. Each identifier is an offset from
 * Measurement.MeasurementEnabledAttributeIdentifier, so the whole set moves together if that base
 * changes. Measurement.CreateAttributes calls this method and then finds the enable attribute by
 * its MeasurementEnable tag. The settings panel finds the other settings by tag, and Measurement
 * names TimeLength as the data capture setting, so a tag cannot change here without changing those
 * lookups.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using AttributeAccess = NationalInstruments.InstrumentFramework.AttributeAccess;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    /// <summary>
    /// Defines the attributes for the PowerRamp measurement.
    /// </summary>
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Folder name given to every attribute below; MeasurementResults holds its own separate
        /// copy of the same text.
        /// </summary>
        private const string MeasurementFolder = "Power Ramp";

        /// <summary>
        /// Creates Power Ramp attributes.
        /// </summary>
        /// <returns>A new instance of the <see cref="IEnumerable{IDriverAttribute}"/> type.</returns>
        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            // A new list is built on each call, so each caller gets attribute instances of its own
            // from fresh factory calls.
            var attributes = new List<IDriverAttribute>();
            // Enable switch, off by default, whose identifier is the base value itself. Its
            // creator identifier is base + 12, the same number used as the identifier of the All
            // Traces Enabled attribute below.
            attributes.Add(
                 AttributeFactory.CreateMeasurementEnabledAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier,
                    creatorIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 12,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    defaultValue: false,
                    measurementName: Measurement.MeasurementName,
                    tag: AttributeTag.MeasurementEnable.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    false));

            // Acquisition length in seconds, with a default of 0.001 s (1 ms). The range starts at
            // double.Epsilon, the smallest positive double, rather than at zero, and is open up to
            // positive infinity.
            attributes.Add(
                AttributeFactory.CreateDoubleAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 2,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    false,
                    displayName: "Acquisition Length",
                    tag: AttributeTag.TimeLength.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    defaultValue: 0.001,
                    new DefaultMetricUnitsChecker(Units.Seconds),
                    new DefaultDoubleRangeChecker(double.Epsilon, double.PositiveInfinity),
                    new SecondsFormatter(),
                    isVisibleForInstrumentPanel: true));

            // Averaging switch, off by default; the settings panel lists it with the averaging
            // count in its "Averaging" group.
            attributes.Add(
                AttributeFactory.CreateBooleanEnumAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 10,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    false,
                    displayName: "Averaging Enabled",
                    tag: AttributeTag.AveragingEnable.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    defaultValue: false,
                    isVisibleForInstrumentPanel: true));

            // Number of acquisitions to average, with a default of 10, bounded from 1 to
            // int.MaxValue so that zero or a negative count lies outside the range.
            attributes.Add(
                AttributeFactory.CreateIntegerAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 11,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    false,
                    displayName: "Averaging Count",
                    tag: AttributeTag.AveragingCount.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    defaultValue: 10,
                    new DefaultMetricUnitsChecker(Units.None),
                    new DefaultIntegerRangeChecker(1, int.MaxValue),
                    isVisibleForInstrumentPanel: true));

            // Trace switch, on by default. MeasurementTraces looks it up by its AllTracesEnable
            // tag and pairs it with the enable switch to decide whether each trace is available.
            attributes.Add(
                AttributeFactory.CreateBooleanAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 12,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    false,
                    displayName: "All Traces Enabled",
                    tag: AttributeTag.AllTracesEnable.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    defaultValue: true,
                    isVisibleForInstrumentPanel: true));

            // Analysis thread count, with a default of 1 and bounded from 1 to 10; unlike the
            // other settings, no settings panel tier lists it.
            attributes.Add(
                AttributeFactory.CreateIntegerAttribute(
                    AttributeAccess.ReadWrite,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 13,
                    new Dictionary<string, int> { { "WLANSignal", 0 } },
                    valueStoredInHardware: true,
                    false,
                    displayName: "Number of Analysis Threads",
                    tag: AttributeTag.NumberOfAnalysisThreads.ToString(),
                    folder: MeasurementFolder,
                    new DefaultStateChecker(),
                    defaultValue: 1,
                    new DefaultMetricUnitsChecker(Units.None),
                    new DefaultIntegerRangeChecker(1, 10),
                    isVisibleForInstrumentPanel: true));

            // The order is enable, length, averaging enable, averaging count, traces enable and
            // then threads, but every lookup elsewhere goes by tag, not by position.
            return attributes;
        }
    }
}
