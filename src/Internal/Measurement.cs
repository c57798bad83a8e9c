using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    /// <summary>
    /// Provides functionality to perform a PowerRamp Measurement.
    /// </summary>
    internal class Measurement : BaseMeasurement
    {
        /// <summary>
        /// Only the acquisition length is reported as affecting data capture; the averaging, trace
        /// and thread settings are left out of that list.
        /// </summary>
        private static readonly AttributeTag[] AttributesForDataCaptureConfiguration =
        {
            AttributeTag.TimeLength
        };

        /// <summary>
        /// Cached as a string because attribute lookups match on the tag's text form, not on the
        /// enum value.
        /// </summary>
        private readonly string measurementEnabledTag = AttributeTag.MeasurementEnable.ToString();
        private readonly IMeasurementSettingsPanel settingsPanel;
        /// <summary>
        /// Stays null until CreateAttributes runs, so MeasurementEnabledAttribute reports null
        /// before that call.
        /// </summary>
        private IDriverAttribute measurementEnabledAttribute;
        /// <summary>
        /// Stays null until CreateTraces runs, so DefaultVisibleTraces reports null before that
        /// call.
        /// </summary>
        private IEnumerable<ITrace> defaultVisibleTraces;

        /// <summary>
        /// Initializes a new instance of the <see cref="Measurement" /> class.
        /// </summary>
        /// <param name="modeAttributes">A collection of mode attributes.</param>
        /// <param name="modeMarkerCollection">The Wlan mode marker collection.</param>
        public Measurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
            : base(modeAttributes, modeMarkerCollection)
        {
            settingsPanel = new SettingsPanel();
        }

        /// <summary>
        /// Gets a region-independent name of this measurement.
        /// </summary>
        public static string MeasurementName => Resources.Strings.PowerRamp;

        /// <summary>
        /// Gets the measurement enable attribute identifier.
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier => 10493962;

        /// <inheritdoc cref="IMeasurement.Name"/>
        public override string Name => MeasurementName;

        /// <inheritdoc cref="IMeasurement.ShortName"/>
        public override string ShortName => MeasurementName;

        /// <inheritdoc cref="IMeasurement.SupportsCompositeMeasurement"/>
        public override bool SupportsCompositeMeasurement => true;

        /// <inheritdoc cref="IMeasurement.MeasurementEnabledAttribute"/>
        public override IDriverAttribute MeasurementEnabledAttribute => measurementEnabledAttribute;

        /// <inheritdoc cref="IMeasurement.SettingsPanel"/>
        public override IMeasurementSettingsPanel SettingsPanel => settingsPanel;

        /// <inheritdoc cref="IMeasurement.DefaultVisibleTraces"/>
        public override IEnumerable<ITrace> DefaultVisibleTraces => defaultVisibleTraces;

        /// <inheritdoc cref="IMeasurement.PrimaryResultsAttributes"/>
        /// PowerRamp doesn't have scalar measurement results, so return an empty list.
        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes => Enumerable.Empty<IDriverAttribute>();

        /// <inheritdoc cref="IMeasurement.CreateAttributes"/>
        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            // Each call builds new attribute objects and replaces the cached enable attribute, so
            // that cache always points at the most recent set.
            var attributes = MeasurementAttributes.CreateMeasurementAttributes();
            measurementEnabledAttribute = AttributeUtility.GetAttributeFromTag(attributes, measurementEnabledTag);
            return attributes;
        }

        /// <inheritdoc cref="IMeasurement.GetDataCaptureConfigurationAttributesTag"/>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            return AttributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <inheritdoc cref="IMeasurement.CreateResults"/>
        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            return MeasurementResults.CreateMeasurementResults();
        }

        /// <inheritdoc cref="IMeasurement.CreateResultsFormatter"/>
        public override IMeasurementResultsFormatter CreateResultsFormatter()
        {
            return new MeasurementResultsFormatter();
        }

        /// <inheritdoc cref="IMeasurement.CreateAttributeCollections"/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections()
        {
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <inheritdoc cref="IMeasurement.CreateResultCollections"/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <inheritdoc cref="IMeasurement.CreateTraces"/>
        public override IEnumerable<ITrace> CreateTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> measurementResultCollections,
            IMarkerCollection markerCollection)
        {
            // Rise is listed before fall, so the single default visible trace is the rise trace.
            IEnumerable<ITrace> traces = MeasurementTraces.CreateMeasurementTraces(
                modeAttributes,
                measurementResultCollections,
                markerCollection);

            // Choose the first trace as the default trace.
            defaultVisibleTraces = traces.Take(1);
            return traces;
        }
    }
}
