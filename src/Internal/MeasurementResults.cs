/*
 * Builds the two scalar results of the Power Ramp measurement, mean rise time and mean fall time,
 * as read-only double attributes in seconds. Unlike the settings, they are keyed by both a
 * WLANSignal and a WLANResult selector index, and each one's state checker is built from the
 * measurement enable tag. Measurement.CreateResults returns this list, while
 * Measurement.PrimaryResultsAttributes stays empty.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using AttributeAccess = NationalInstruments.InstrumentFramework.AttributeAccess;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    /// <summary>
    /// Defines the results for the PowerRamp measurement.
    /// </summary>
    internal sealed class MeasurementResults
    {
        /// <summary>
        /// Same folder text as the settings in MeasurementAttributes, held here as a separate copy.
        /// </summary>
        private static readonly string MeasurementFolder = "Power Ramp";
        /// <summary>
        /// Enable switch tag, handed to each result's state checker.
        /// </summary>
        private static readonly string MeasurementEnabledTag = AttributeTag.MeasurementEnable.ToString();

        /// <summary>
        /// Creates Power Ramp results.
        /// </summary>
        /// <returns>A new instance of the <see cref="IEnumerable{IDriverAttribute}"/> type.</returns>
        public static IEnumerable<IDriverAttribute> CreateMeasurementResults()
        {
            // A new list per call, so each caller receives new result attribute instances.
            var primaryResultsList = new List<IDriverAttribute>();
            // Identifier base + 14 follows the settings' offsets, whose highest is + 13, without
            // overlap. The default is NaN rather than a number, and both range bounds are
            // infinite, so any finite value is in range.
            primaryResultsList.Add(
                AttributeFactory.CreateDoubleAttribute(
                    AttributeAccess.ReadOnly,
                    UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                    attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 14,
                    new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } },
                    valueStoredInHardware: true,
                    true,
                    displayName: "Rise Time Mean",
                    tag: AttributeTag.PowerRampRiseTimeMean.ToString(),
                    folder: MeasurementFolder,
                    new MeasurementResultStateChecker(MeasurementEnabledTag),
                    defaultValue: double.NaN,
                    new DefaultMetricUnitsChecker(Units.Seconds),
                    new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                    new SecondsFormatter(),
                    isVisibleForInstrumentPanel: true));
            // Fall time matches rise time in every argument except its identifier (base + 15),
            // display name and tag.
            primaryResultsList.Add(
                    AttributeFactory.CreateDoubleAttribute(
                        AttributeAccess.ReadOnly,
                        UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                        attributeIdentifier: Measurement.MeasurementEnabledAttributeIdentifier + 15,
                        new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } },
                        valueStoredInHardware: true,
                        true,
                        displayName: "Fall Time Mean",
                        tag: AttributeTag.PowerRampFallTimeMean.ToString(),
                        folder: MeasurementFolder,
                        new MeasurementResultStateChecker(MeasurementEnabledTag),
                        defaultValue: double.NaN,
                        new DefaultMetricUnitsChecker(Units.Seconds),
                        new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                        new SecondsFormatter(),
                        isVisibleForInstrumentPanel: true));
            // Rise time comes before fall time in the returned list.
            return primaryResultsList;
        }
    }
}
