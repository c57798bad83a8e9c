/*
 * Builds the rise and fall power ramp traces, each from a float waveform array attribute that
 * fetches data through a StaticModeOperations delegate, plots in percent units and carries four
 * legend labels. Each trace also receives the mode's enable and all-traces-enable attributes,
 * found by tag among the mode attributes, as the attributes that decide whether it is available.
 * Measurement.CreateTraces calls this method and shows the first trace by default, so the rise
 * trace has to stay first.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    /// <summary>
    /// Defines the traces for the PowerRamp measurement.
    /// </summary>
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Used both in each trace's state checker and to pick the availability attribute out of
        /// the mode attributes.
        /// </summary>
        private static readonly string MeasurementTraceEnabledtag = AttributeTag.AllTracesEnable.ToString();
        /// <summary>
        /// Serves the same two purposes for the measurement enable switch.
        /// </summary>
        private static readonly string MeasurementEnabledtag = AttributeTag.MeasurementEnable.ToString();
        /// <summary>
        /// A single units checker instance is shared by both traces, since both plot in percent.
        /// </summary>
        private static readonly DefaultMetricUnitsChecker PercentUnitsChecker = new DefaultMetricUnitsChecker(Units.Percent);

        /// <summary>
        /// Creates PowerRamp traces.
        /// </summary>
        /// <param name="modeAttributes">A collection of mode attributes.</param>
        /// <param name="modeRepeatedAttributesCollections">A collection of mode repeated attributes.</param>
        /// <param name="modeMarkerCollection">The Wlan mode marker collection.</param>
        /// <returns>A new instance of the <see cref="IEnumerable{ITrace}"/> type.</returns>
        public static IEnumerable<ITrace> CreateMeasurementTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections,
            IMarkerCollection modeMarkerCollection)
        {
            // A new list per call; each trace also gets its own waveform and availability
            // attributes.
            var traces = new List<ITrace>();
            // Rise trace, whose four legend labels name the raw, processed, threshold and power
            // reference plots.
            traces.Add(
                TraceFactory.CreatePowerRampTrace(
                        CreateWaveformTraceAttributes(
                        Resources.Strings.PowerRampRiseTracelabel,
                        AttributeTag.PowerRampRiseTraceXYResult.ToString(),
                        StaticModeOperations.FetchPowerRampRiseTrace,
                        PercentUnitsChecker,
                        new[] { Resources.Strings.PowerRampRawPlotLabel, Resources.Strings.PowerRampProcessedPlotLabel, Resources.Strings.PowerRampThresholdPlotLabel, Resources.Strings.PowerRampPowerReferencePlotLabel }),
                        CreateAttributesDeterminingTraceAvailability(modeAttributes),
                        Resources.Strings.PowerRampRiseTracelabel,
                        ConfigurationLexicon.PowerRampRiseTrace));
            // The fall trace differs from the rise trace only in its label, result tag, fetch
            // delegate and lexicon entry.
            traces.Add(
                TraceFactory.CreatePowerRampTrace(
                        CreateWaveformTraceAttributes(
                        Resources.Strings.PowerRampFallTracelabel,
                        AttributeTag.PowerRampFallTraceXYResult.ToString(),
                        StaticModeOperations.FetchPowerRampFallTrace,
                        PercentUnitsChecker,
                        new[] { Resources.Strings.PowerRampRawPlotLabel, Resources.Strings.PowerRampProcessedPlotLabel, Resources.Strings.PowerRampThresholdPlotLabel, Resources.Strings.PowerRampPowerReferencePlotLabel }),
                        CreateAttributesDeterminingTraceAvailability(modeAttributes),
                        Resources.Strings.PowerRampFallTracelabel,
                        ConfigurationLexicon.PowerRampFallTrace));
            // Rise comes first and fall second; Measurement takes the first element as the default
            // visible trace.
            return traces;
        }

        /// <summary>
        /// Holds the arguments both traces share in one place; only the label, tag, fetch delegate,
        /// units checker and legend labels vary.
        /// </summary>
        private static IDriverAttribute CreateWaveformTraceAttributes(
            string label,
            string traceTag,
            AttributeFactory.FetchWaveformArrayDelegate fetchWaveformArrayDelegate,
            IUnitsChecker unitsChecker,
            IEnumerable<string> plotLegendLabels)
        {
            // Uses identifier 0 and an empty folder, unlike the numbered result attributes. The
            // state checker receives both the enable tag and the all-traces tag, and the selector
            // builder uses the same WLANSignal and WLANResult indices as the scalar results.
            return AttributeFactory.CreateFloatWaveformArrayAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.ImmediateIfApplicationSettingsFlag,
                attributeIdentifier: 0,
                new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } },
                valueStoredInHardware: true,
                label,
                traceTag,
                folder: string.Empty,
                new MeasurementTraceStateChecker(MeasurementEnabledtag, MeasurementTraceEnabledtag),
                new SingleElementSelectorStringsBuilder(new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } }),
                fetchWaveformArrayDelegate,
                unitsChecker,
                plotLegendLabels);
        }

        /// <summary>
        /// Picks the two switches out of the mode attributes by tag; each trace gets a new list.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            // The order is the enable switch first, then the all-traces switch.
            return new List<IDriverAttribute>
            {
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementEnabledtag),
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementTraceEnabledtag)
            };
        }
    }
}
