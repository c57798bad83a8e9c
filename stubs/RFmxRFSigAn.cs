// Stand-in for the host measurement framework, which can't be had here: only what the plug-in,
// the example and the tests call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    public abstract class BaseMeasurement : IMeasurement
    {
        protected BaseMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
        {
        }

        public abstract string Name { get; }

        public abstract string ShortName { get; }

        public abstract bool SupportsCompositeMeasurement { get; }

        public abstract IDriverAttribute MeasurementEnabledAttribute { get; }

        public abstract IMeasurementSettingsPanel SettingsPanel { get; }

        public abstract IEnumerable<ITrace> DefaultVisibleTraces { get; }

        public abstract IEnumerable<IDriverAttribute> PrimaryResultsAttributes { get; }

        public abstract IEnumerable<IDriverAttribute> CreateAttributes();

        public abstract IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        public abstract IEnumerable<IDriverAttribute> CreateResults();

        public abstract IMeasurementResultsFormatter CreateResultsFormatter();

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections();

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();

        public abstract IEnumerable<ITrace> CreateTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> measurementResultCollections,
            IMarkerCollection markerCollection);
    }

    /// <summary>
    /// Prints one "Display Name: value" line for each result in force.
    /// </summary>
    public abstract class BaseMeasurementResultsFormatter : IMeasurementResultsFormatter
    {
        public string FormatResults(IEnumerable<IDriverAttribute> results, IEnumerable<IDriverAttribute> attributes)
        {
            return string.Join(
                Environment.NewLine,
                results.Where(result => result.IsInForce(attributes)).Select(result => $"{result.DisplayName}: {result.FormattedValue}"));
        }
    }

    public static class AttributeUtility
    {
        /// <summary>
        /// Gives the attribute with the tag, or null; null entries are passed over.
        /// </summary>
        public static IDriverAttribute GetAttributeFromTag(IEnumerable<IDriverAttribute> attributes, string tag)
        {
            return attributes.FirstOrDefault(attribute => attribute?.Tag == tag);
        }
    }

    public interface IStateChecker
    {
        bool IsInForce(IEnumerable<IDriverAttribute> attributes);
    }

    public sealed class DefaultStateChecker : IStateChecker
    {
        public bool IsInForce(IEnumerable<IDriverAttribute> attributes) => true;
    }

    /// <summary>
    /// In force while the attribute with the tag is true; a missing attribute counts as false.
    /// </summary>
    public sealed class MeasurementResultStateChecker : IStateChecker
    {
        private readonly string tag;

        public MeasurementResultStateChecker(string tag)
        {
            this.tag = tag;
        }

        public bool IsInForce(IEnumerable<IDriverAttribute> attributes)
        {
            return AttributeUtility.GetAttributeFromTag(attributes, tag)?.Value is true;
        }
    }

    /// <summary>
    /// In force while the attributes with both tags are true.
    /// </summary>
    public sealed class MeasurementTraceStateChecker : IStateChecker
    {
        private readonly MeasurementResultStateChecker enabledChecker;
        private readonly MeasurementResultStateChecker traceEnabledChecker;

        public MeasurementTraceStateChecker(string enabledTag, string traceEnabledTag)
        {
            enabledChecker = new MeasurementResultStateChecker(enabledTag);
            traceEnabledChecker = new MeasurementResultStateChecker(traceEnabledTag);
        }

        public bool IsInForce(IEnumerable<IDriverAttribute> attributes)
        {
            return enabledChecker.IsInForce(attributes) && traceEnabledChecker.IsInForce(attributes);
        }
    }

    public sealed class DefaultMetricUnitsChecker : IUnitsChecker
    {
        public DefaultMetricUnitsChecker(Units units)
        {
        }
    }

    /// <summary>
    /// Takes values within inclusive bounds; the unbounded range takes every value, NaN included.
    /// </summary>
    public sealed class DefaultDoubleRangeChecker
    {
        private readonly double minimum;
        private readonly double maximum;

        public DefaultDoubleRangeChecker(double minimum, double maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
        }

        public bool IsInRange(double value)
        {
            return (value >= minimum && value <= maximum) || (double.IsNegativeInfinity(minimum) && double.IsPositiveInfinity(maximum));
        }
    }

    public sealed class DefaultIntegerRangeChecker
    {
        private readonly int minimum;
        private readonly int maximum;

        public DefaultIntegerRangeChecker(int minimum, int maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
        }

        public bool IsInRange(int value) => value >= minimum && value <= maximum;
    }

    /// <summary>
    /// Writes seconds with a metric prefix: 0.001 as "1 ms", 1.5e-6 as "1.5 us".
    /// </summary>
    public sealed class SecondsFormatter
    {
        private static readonly string[] Prefixes = { string.Empty, "m", "u", "n", "p" };

        public string Format(double seconds)
        {
            if (double.IsNaN(seconds))
            {
                return "NaN";
            }

            var prefix = 0;
            while (seconds != 0 && Math.Abs(seconds) < 1 && prefix < Prefixes.Length - 1)
            {
                seconds *= 1000;
                prefix++;
            }

            return $"{seconds.ToString("G6", CultureInfo.InvariantCulture)} {Prefixes[prefix]}s";
        }
    }

    public sealed class SingleElementSelectorStringsBuilder
    {
        private readonly Dictionary<string, int> selectors;

        public SingleElementSelectorStringsBuilder(Dictionary<string, int> selectors)
        {
            this.selectors = selectors;
        }

        /// <summary>
        /// Builds the selector string of the one element that the selectors name, as "WLANSignal0/WLANResult0".
        /// </summary>
        public string Build() => string.Join("/", selectors.Select(selector => selector.Key + selector.Value));
    }

    public static class AttributeFactory
    {
        public delegate float[][] FetchWaveformArrayDelegate(string selectorString);

        public static IDriverAttribute CreateMeasurementEnabledAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, int creatorIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, bool defaultValue, string measurementName, string tag, string folder, IStateChecker stateChecker, bool isVisibleForInstrumentPanel)
        {
            return new DriverAttribute(attributeIdentifier, measurementName, tag, folder, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateDoubleAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, DefaultDoubleRangeChecker rangeChecker, SecondsFormatter formatter, bool isVisibleForInstrumentPanel)
        {
            return new DriverAttribute(attributeIdentifier, displayName, tag, folder, stateChecker, defaultValue, value => rangeChecker.IsInRange((double)value), value => formatter.Format((double)value));
        }

        public static IDriverAttribute CreateBooleanEnumAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, bool defaultValue, bool isVisibleForInstrumentPanel)
        {
            return new DriverAttribute(attributeIdentifier, displayName, tag, folder, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateIntegerAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, int defaultValue, IUnitsChecker unitsChecker, DefaultIntegerRangeChecker rangeChecker, bool isVisibleForInstrumentPanel)
        {
            return new DriverAttribute(attributeIdentifier, displayName, tag, folder, stateChecker, defaultValue, value => rangeChecker.IsInRange((int)value));
        }

        public static IDriverAttribute CreateBooleanAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, bool defaultValue, bool isVisibleForInstrumentPanel)
        {
            return new DriverAttribute(attributeIdentifier, displayName, tag, folder, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateFloatWaveformArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int attributeIdentifier, Dictionary<string, int> selectors, bool valueStoredInHardware, string displayName, string tag, string folder, IStateChecker stateChecker, SingleElementSelectorStringsBuilder selectorStringsBuilder, FetchWaveformArrayDelegate fetchWaveformArrayDelegate, IUnitsChecker unitsChecker, IEnumerable<string> plotLegendLabels)
        {
            return new FloatWaveformArrayAttribute(attributeIdentifier, displayName, tag, folder, stateChecker, selectorStringsBuilder, fetchWaveformArrayDelegate, plotLegendLabels);
        }
    }

    internal class DriverAttribute : IDriverAttribute
    {
        private readonly IStateChecker stateChecker;
        private readonly Func<object, bool> isInRange;
        private readonly Func<object, string> format;
        private object value;

        public DriverAttribute(int identifier, string displayName, string tag, string folder, IStateChecker stateChecker, object defaultValue, Func<object, bool> isInRange = null, Func<object, string> format = null)
        {
            Identifier = identifier;
            DisplayName = displayName;
            Tag = tag;
            Folder = folder;
            this.stateChecker = stateChecker;
            value = defaultValue;
            this.isInRange = isInRange ?? (_ => true);
            this.format = format ?? (current => Convert.ToString(current, CultureInfo.InvariantCulture));
        }

        public int Identifier { get; }

        public string Tag { get; }

        public string DisplayName { get; }

        public string Folder { get; }

        public object Value
        {
            get => value;
            set
            {
                if (!isInRange(value))
                {
                    throw new ArgumentOutOfRangeException(DisplayName, value, $"{DisplayName} does not take {value}.");
                }

                this.value = value;
            }
        }

        public string FormattedValue => format(value);

        public bool IsInForce(IEnumerable<IDriverAttribute> attributes) => stateChecker.IsInForce(attributes);
    }

    /// <summary>
    /// Fetches its plots through the delegate, for its selector string, and pairs them with its legend labels.
    /// </summary>
    internal sealed class FloatWaveformArrayAttribute : DriverAttribute
    {
        private readonly SingleElementSelectorStringsBuilder selectorStringsBuilder;
        private readonly AttributeFactory.FetchWaveformArrayDelegate fetchWaveformArrayDelegate;
        private readonly IEnumerable<string> plotLegendLabels;

        public FloatWaveformArrayAttribute(int identifier, string displayName, string tag, string folder, IStateChecker stateChecker, SingleElementSelectorStringsBuilder selectorStringsBuilder, AttributeFactory.FetchWaveformArrayDelegate fetchWaveformArrayDelegate, IEnumerable<string> plotLegendLabels)
            : base(identifier, displayName, tag, folder, stateChecker, null)
        {
            this.selectorStringsBuilder = selectorStringsBuilder;
            this.fetchWaveformArrayDelegate = fetchWaveformArrayDelegate;
            this.plotLegendLabels = plotLegendLabels;
        }

        public IReadOnlyList<(string Label, float[] Values)> Fetch()
        {
            return plotLegendLabels.Zip(fetchWaveformArrayDelegate(selectorStringsBuilder.Build())).ToList();
        }
    }
}
