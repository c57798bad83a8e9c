/*
 * Runs the plug-in the way a host would: it loads PowerRamp.dll from the executable's folder,
 * picks the type whose export names the Wlan mode, creates its measurement and prints each stage
 * to the console. The stages are settings, refused writes, results, traces, fetched plots and the
 * two settings-panel tiers. Every stage works on the same attribute objects created once at the
 * start. A write through the dictionary is therefore seen by the formatter and by trace
 * availability later on. The plots are loaded into StaticModeOperations for the trace's selector
 * string before the first fetch, because a fetch reads what was loaded for that string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Wlan;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace PowerRamp.Example
{
    /// <summary>
    /// Does the host's part: loads the plug-in, finds its factory by its export and runs each job.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var plugIn = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "PowerRamp.dll"));
            // Single fails unless exactly one type carries an export whose ModeName is "Wlan". On
            // types without the attribute, GetCustomAttribute gives null, and the ?. turns that
            // into a non-match.
            var factoryType = plugIn.GetTypes().Single(type => type.GetCustomAttribute<ExportMeasurementFactoryAttribute>()?.ModeName == "Wlan");
            // Activator.CreateInstance needs a public parameterless constructor on the factory
            // type.
            var factory = (IMeasurementFactory)Activator.CreateInstance(factoryType);
            var measurement = factory.CreateMeasurement(Enumerable.Empty<IDriverAttribute>(), null);
            Console.WriteLine($"Factory: {factory.MeasurementName}; measurement: {measurement.Name}; enable identifier: {factory.MeasurementEnabledAttributeIdentifier}");

            // The list is built once so that the list and the dictionary share the same objects. A
            // second call to CreateAttributes gives new ones.
            var attributes = measurement.CreateAttributes().ToList();
            // ToDictionary throws if two attributes share a tag.
            var attributeDictionary = attributes.ToDictionary(attribute => attribute.Tag);
            // MeasurementEnabledAttribute stays null until CreateAttributes has run, so this write
            // must follow it. Turning it on puts the results and traces in force.
            measurement.MeasurementEnabledAttribute.Value = true;
            attributeDictionary["TimeLength"].Value = 0.002;
            Console.WriteLine("Settings:");
            foreach (var attribute in attributes)
            {
                Console.WriteLine($"  {attribute.DisplayName} ({attribute.Tag}, {attribute.Identifier}): {attribute.FormattedValue}");
            }

            // Both writes below are out of range and are expected to be refused, so TimeLength
            // keeps 0.002 and AveragingCount keeps 10.
            TrySet(attributeDictionary["TimeLength"], 0.0);
            TrySet(attributeDictionary["AveragingCount"], 0);
            Console.WriteLine($"Capture-configuration tags: {string.Join(", ", measurement.GetDataCaptureConfigurationAttributesTag())}");

            var results = measurement.CreateResults().ToDictionary(result => result.Tag);
            // These results start as NaN. The formatter writes 1.5e-6 as "1.5 us" and 0.8e-6 as
            // "800 ns", multiplying by 1000 three times.
            results["PowerRampRiseTimeMean"].Value = 1.5e-6;
            results["PowerRampFallTimeMean"].Value = 0.8e-6;
            Console.WriteLine("Results:");
            Console.WriteLine(measurement.CreateResultsFormatter().FormatResults(results.Values, attributes));

            // CreateTraces gives the rise trace and then the fall trace. Their availability is
            // judged against this same attribute list.
            var traces = measurement.CreateTraces(attributes, Enumerable.Empty<IRepeatedAttributesCollection>(), null).ToList();
            // DefaultVisibleTraces is null until CreateTraces has run. After that it holds only
            // the rise trace.
            Console.WriteLine($"Default visible trace: {measurement.DefaultVisibleTraces.Single().Label}");
            foreach (var allTracesEnabled in new[] { true, false })
            {
                // A trace is available only while both MeasurementEnable and AllTracesEnable are
                // true, so this prints True and then False.
                attributeDictionary["AllTracesEnable"].Value = allTracesEnabled;
                Console.WriteLine($"All Traces Enabled {allTracesEnabled}: " + string.Join("; ", traces.Select(trace => $"{trace.Label} available {trace.IsAvailable}")));
            }

            // Four plots go in per ramp, in legend order: raw, processed, threshold, power
            // reference. Threshold is 90 at each sample, and the reference repeats the maximum,
            // 100.
            float[] raw = { 1, 8, 35, 72, 94, 100 };
            var fallRaw = raw.Reverse().ToArray();
            var threshold = raw.Select(_ => 90f).ToArray();
            var reference = raw.Select(_ => raw.Max()).ToArray();
            // The dictionary is the same one the test uses to build its selector string. A
            // selector string that differs from the one the trace builds would find nothing
            // loaded.
            var selectorString = new SingleElementSelectorStringsBuilder(new Dictionary<string, int> { { "WLANSignal", 0 }, { "WLANResult", 0 } }).Build();
            StaticModeOperations.LoadAcquisition(
                selectorString,
                new[] { raw, Smooth(raw), threshold, reference },
                new[] { fallRaw, Smooth(fallRaw), threshold, reference });
            Console.WriteLine($"{traces[0].Label} fetched for {selectorString}:");
            // Fetch pairs labels with plots by position, and each pair is deconstructed here.
            foreach (var (label, values) in traces[0].Fetch())
            {
                Console.WriteLine($"  {label}: {string.Join(" ", values)}");
            }

            var builder = new SettingsPanelBuilder();
            var collections = new Dictionary<string, IRepeatedAttributesCollection>();
            var panel = (IMeasurementSettingsPanelMultipleMeasurements)measurement.SettingsPanel;
            // Tier one lists only TimeLength. The cast above throws if the panel does not
            // implement the multiple-measurement interface.
            Console.WriteLine("Tier one: " + string.Join(", ", panel.CreateTier1ViewModelAttributes(builder, attributeDictionary, collections).Select(viewModel => viewModel.Attribute.DisplayName)));
            foreach (var item in panel.CreateTierTwoListItems(builder, attributeDictionary, collections))
            {
                Console.WriteLine($"Tier two: {item.DisplayName} ({item.MeasurementName})");
                // GroupBy keeps the order in which each group first appears. TimeLength's group is
                // the empty string, so it prints as "(no heading)".
                foreach (var group in item.CreateViewModelAttributes().GroupBy(viewModel => viewModel.Group))
                {
                    Console.WriteLine($"  {(group.Key.Length > 0 ? group.Key : "(no heading)")}: " + string.Join(", ", group.Select(viewModel => viewModel.Attribute.DisplayName)));
                }
            }
        }

        /// <summary>
        /// Averages each sample with the one before it.
        /// </summary>
        private static float[] Smooth(float[] plot)
        {
            // The first sample is averaged with itself because Math.Max clamps the index at 0. For
            // raw {1, 8, 35, …} this gives 1, 4.5, 21.5, ….
            return plot.Select((value, index) => (value + plot[Math.Max(index - 1, 0)]) / 2).ToArray();
        }

        /// <summary>
        /// Only ArgumentOutOfRangeException is caught. Any other failure, such as a value of the
        /// wrong type, propagates to the caller.
        /// </summary>
        private static void TrySet(IDriverAttribute attribute, object value)
        {
            try
            {
                attribute.Value = value;
                Console.WriteLine($"{attribute.DisplayName} took {value}");
            }
            catch (ArgumentOutOfRangeException error)
            {
                // DriverAttribute raises the error with the attribute's display name as ParamName,
                // and the old value is left in place.
                Console.WriteLine($"Refused {value} for {error.ParamName}; it stays {attribute.FormattedValue}");
            }
        }
    }
}
