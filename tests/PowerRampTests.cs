/*
 * These xUnit tests fix the plug-in's behavior as seen through the host interfaces. They cover the
 * factory export and the identities it gives, the six settings with their identifiers and
 * defaults, and range refusal. They also cover results printed only while the measurement is
 * enabled, trace order and availability, pairing of fetched plots with legend labels, and the
 * settings-panel tiers. Each test builds a fresh measurement. The enable attribute and the default
 * trace are cached only by CreateAttributes and CreateTraces, so tests call those before reading
 * them. Plots are loaded into the static StaticModeOperations store, keyed by selector string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Wlan;
using NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace PowerRamp.Tests
{
    public class PowerRampTests
    {
        /// <summary>
        /// The order must match the plot order of a fetch, because Fetch pairs labels and plots by
        /// position.
        /// </summary>
        private static readonly string[] LegendLabels = { "Raw", "Processed", "Threshold", "Power Reference" };

        private static IMeasurement CreateMeasurement() =>
            new MeasurementFactory().CreateMeasurement(Enumerable.Empty<IDriverAttribute>(), null);

        /// <summary>
        /// ToList fixes index 0 as the rise trace and index 1 as the fall trace. It also keeps the
        /// same trace objects for the Assert.Same and availability checks.
        /// </summary>
        private static List<ITrace> CreateTraces(IMeasurement measurement, IEnumerable<IDriverAttribute> attributes) =>
            measurement.CreateTraces(attributes, Enumerable.Empty<IRepeatedAttributesCollection>(), null).ToList();

        /// <summary>
        /// Single fails the test if the tag is missing or appears twice.
        /// </summary>
        private static IDriverAttribute Find(IEnumerable<IDriverAttribute> attributes, string tag) =>
            attributes.Single(attribute => attribute.Tag == tag);

        [Fact]
        public void FactoryIsExportedForWlanAndCreatesANewPowerRampMeasurementEachCall()
        {
            // This is the same export that the host's reflection search matches on ModeName.
            var export = typeof(MeasurementFactory).GetCustomAttribute<ExportMeasurementFactoryAttribute>();
            Assert.Equal(("Power Ramp", "Wlan"), (export.MeasurementName, export.ModeName));

            IMeasurementFactory factory = new MeasurementFactory();
            // 10493962 is also the identifier of the MeasurementEnable attribute checked below.
            Assert.Equal(("Power Ramp", 10493962), (factory.MeasurementName, factory.MeasurementEnabledAttributeIdentifier));
            var measurement = factory.CreateMeasurement(Enumerable.Empty<IDriverAttribute>(), null);
            Assert.Equal(("Power Ramp", "Power Ramp"), (measurement.Name, measurement.ShortName));
            // Each call gives a new measurement, so cached state is not shared between tests.
            Assert.NotSame(measurement, factory.CreateMeasurement(Enumerable.Empty<IDriverAttribute>(), null));
        }

        [Fact]
        public void CreateAttributesGivesTheSixSettingsAndCachesTheEnableAttribute()
        {
            var measurement = CreateMeasurement();
            Assert.Null(measurement.MeasurementEnabledAttribute);

            var attributes = measurement.CreateAttributes().ToList();
            // The values are compared as boxed objects, so TimeLength must hold a double and
            // AveragingCount and NumberOfAnalysisThreads must hold ints.
            Assert.Equal(
                new (string, int, object)[]
                {
                    ("MeasurementEnable", 10493962, false),
                    ("TimeLength", 10493964, 0.001),
                    ("AveragingEnable", 10493972, false),
                    ("AveragingCount", 10493973, 10),
                    ("AllTracesEnable", 10493974, true),
                    ("NumberOfAnalysisThreads", 10493975, 1),
                },
                attributes.Select(attribute => (attribute.Tag, attribute.Identifier, attribute.Value)));
            // The enable attribute is cached as the very object that CreateAttributes returned
            // first.
            Assert.Same(attributes[0], measurement.MeasurementEnabledAttribute);
            Assert.Equal("Power Ramp", attributes[0].DisplayName);
            Assert.All(attributes, attribute => Assert.Equal("Power Ramp", attribute.Folder));
            Assert.Equal(new[] { "TimeLength" }, measurement.GetDataCaptureConfigurationAttributesTag());
        }

        [Fact]
        public void SettingsRefuseValuesOutsideTheirRangesAndKeepTheirValue()
        {
            var attributes = CreateMeasurement().CreateAttributes().ToList();
            var length = Find(attributes, "TimeLength");
            // The refused write leaves 0.001 in place, and the message names the display name
            // "Acquisition Length".
            var error = Assert.Throws<ArgumentOutOfRangeException>(() => length.Value = 0.0);
            Assert.Contains("Acquisition Length", error.Message);
            Assert.Equal(0.001, length.Value);

            // Zero is refused, so the lower bound of the averaging count is above zero.
            Assert.Throws<ArgumentOutOfRangeException>(() => Find(attributes, "AveragingCount").Value = 0);

            var threads = Find(attributes, "NumberOfAnalysisThreads");
            // The upper bound is inclusive: 11 is refused and 10 is taken.
            Assert.Throws<ArgumentOutOfRangeException>(() => threads.Value = 11);
            threads.Value = 10;
            Assert.Equal(10, threads.Value);
        }

        [Fact]
        public void FormatterPrintsTheMeansWithUnitsOnlyWhileTheMeasurementIsEnabled()
        {
            var measurement = CreateMeasurement();
            var attributes = measurement.CreateAttributes();
            var results = measurement.CreateResults().ToList();
            Assert.Equal(
                new[] { ("PowerRampRiseTimeMean", 10493976), ("PowerRampFallTimeMean", 10493977) },
                results.Select(result => (result.Tag, result.Identifier)));
            // Results start as NaN until something writes them.
            Assert.All(results, result => Assert.True(double.IsNaN((double)result.Value)));

            results[0].Value = 1.5e-6;
            results[1].Value = 0.001;
            var formatter = measurement.CreateResultsFormatter();
            // The measurement is not yet enabled, so no result is in force and the text is empty.
            Assert.Equal(string.Empty, formatter.FormatResults(results, attributes));

            measurement.MeasurementEnabledAttribute.Value = true;
            // 0.001 times 1000 is 1, which is no longer below 1, so it prints as "1 ms". 1.5e-6
            // needs two steps and prints as "1.5 us".
            Assert.Equal($"Rise Time Mean: 1.5 us{Environment.NewLine}Fall Time Mean: 1 ms", formatter.FormatResults(results, attributes));

            results[1].Value = double.NaN;
            // The formatter writes NaN without a unit.
            Assert.EndsWith("Fall Time Mean: NaN", formatter.FormatResults(results, attributes));
        }

        [Fact]
        public void TracesAreRiseThenFallAndAvailableOnlyWhileTheMeasurementAndAllTracesAreEnabled()
        {
            var measurement = CreateMeasurement();
            var attributes = measurement.CreateAttributes().ToList();
            Assert.Null(measurement.DefaultVisibleTraces);

            var traces = CreateTraces(measurement, attributes);
            Assert.Equal(
                new[] { ("Power Ramp Rise Trace", "PowerRampRiseTrace"), ("Power Ramp Fall Trace", "PowerRampFallTrace") },
                traces.Select(trace => (trace.Label, trace.ConfigurationName)));
            Assert.Same(traces[0], Assert.Single(measurement.DefaultVisibleTraces));

            // Availability needs both flags true. With the enable flag off, neither trace is
            // available. Switching it on with AllTracesEnable at its default of true makes both
            // available, and clearing AllTracesEnable takes both away again.
            Assert.All(traces, trace => Assert.False(trace.IsAvailable));
            measurement.MeasurementEnabledAttribute.Value = true;
            Assert.All(traces, trace => Assert.True(trace.IsAvailable));
            Find(attributes, "AllTracesEnable").Value = false;
            Assert.All(traces, trace => Assert.False(trace.IsAvailable));

            // With no attributes to look in, both tags are missing and count as false.
            Assert.All(CreateTraces(measurement, Enumerable.Empty<IDriverAttribute>()), trace => Assert.False(trace.IsAvailable));
        }

        [Fact]
        public void FetchPairsEachAcquiredPlotWithItsLegendLabelInOrder()
        {
            // This must match the selector string the trace's waveform attribute builds, or the
            // fetch finds no acquisition.
            var selectorString = new SingleElementSelectorStringsBuilder(new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } }).Build();
            float[][] rise = { new[] { 0f, 1f }, new[] { 0f, 0.9f }, new[] { 0.1f, 0.9f }, new[] { 1f, 1f } };
            float[][] fall = { new[] { 1f, 0f }, new[] { 0.9f, 0f }, new[] { 0.9f, 0.1f }, new[] { 1f, 1f } };
            // The store is static and keyed by selector string, so a later load for the same
            // string replaces this one.
            StaticModeOperations.LoadAcquisition(selectorString, rise, fall);

            var measurement = CreateMeasurement();
            var traces = CreateTraces(measurement, measurement.CreateAttributes());
            // The fetched arrays come back paired with the labels in legend order, with the rise
            // plots for the first trace.
            Assert.Equal(LegendLabels.Zip(rise), traces[0].Fetch());
            Assert.Equal(LegendLabels.Zip(fall), traces[1].Fetch());
        }

        [Fact]
        public void SettingsPanelGivesAcquisitionLengthInTierOneAndBuildsTheTierTwoGroupsWhenAsked()
        {
            var measurement = CreateMeasurement();
            var dictionary = measurement.CreateAttributes().ToDictionary(attribute => attribute.Tag);
            var collections = new Dictionary<string, IRepeatedAttributesCollection>();
            var builder = new SettingsPanelBuilder();
            var panel = (IMeasurementSettingsPanelMultipleMeasurements)measurement.SettingsPanel;

            // Tier one holds only the acquisition length.
            Assert.Equal(
                new[] { dictionary["TimeLength"] },
                panel.CreateTier1ViewModelAttributes(builder, dictionary, collections).Select(viewModel => viewModel.Attribute));

            var item = Assert.Single(panel.CreateTierTwoListItems(builder, dictionary, collections));
            Assert.Equal(("Power Ramp", "Power Ramp"), (item.DisplayName, item.MeasurementName));

            // A second CreateAttributes gives new objects. Putting them into the dictionary after
            // the item exists shows that the item reads the dictionary when
            // CreateViewModelAttributes runs, not when the item is created.
            var later = measurement.CreateAttributes().ToDictionary(attribute => attribute.Tag);
            foreach (var pair in later)
            {
                dictionary[pair.Key] = pair.Value;
            }

            // The expected groups are TimeLength with no heading, the two averaging settings under
            // "Averaging", and AllTracesEnable under "Advanced". MeasurementEnable and
            // NumberOfAnalysisThreads are not shown in tier two.
            Assert.Equal(
                new[]
                {
                    (string.Empty, later["TimeLength"]),
                    ("Averaging", later["AveragingEnable"]),
                    ("Averaging", later["AveragingCount"]),
                    ("Advanced", later["AllTracesEnable"]),
                },
                item.CreateViewModelAttributes().Select(viewModel => (viewModel.Group, viewModel.Attribute)));
        }
    }
}
