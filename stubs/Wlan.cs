// Stand-in for the WLAN mode of the host measurement framework and for its instrument driver,
// which can't be had here: only what the plug-in, the example and the tests call.
using System;
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan
{
    public enum AttributeTag
    {
        MeasurementEnable,
        TimeLength,
        AveragingEnable,
        AveragingCount,
        AllTracesEnable,
        NumberOfAnalysisThreads,
        PowerRampRiseTimeMean,
        PowerRampFallTimeMean,
        PowerRampRiseTraceXYResult,
        PowerRampFallTraceXYResult
    }

    public static class ConfigurationLexicon
    {
        public const string PowerRampRiseTrace = "PowerRampRiseTrace";
        public const string PowerRampFallTrace = "PowerRampFallTrace";
    }

    /// <summary>
    /// Answers a fetch with the plots last acquired for the selector string.
    /// </summary>
    public static class StaticModeOperations
    {
        private static readonly Dictionary<string, (float[][] Rise, float[][] Fall)> Acquired = new Dictionary<string, (float[][] Rise, float[][] Fall)>();

        /// <summary>
        /// Loads the plots of an acquired record, as the instrument would hold them.
        /// </summary>
        public static void LoadAcquisition(string selectorString, float[][] risePlots, float[][] fallPlots)
        {
            Acquired[selectorString] = (risePlots, fallPlots);
        }

        public static float[][] FetchPowerRampRiseTrace(string selectorString) => Fetch(selectorString).Rise;

        public static float[][] FetchPowerRampFallTrace(string selectorString) => Fetch(selectorString).Fall;

        private static (float[][] Rise, float[][] Fall) Fetch(string selectorString)
        {
            return Acquired.TryGetValue(selectorString, out var acquired)
                ? acquired
                : throw new InvalidOperationException($"Nothing has been acquired for '{selectorString}'.");
        }
    }

    public static class TraceFactory
    {
        public static ITrace CreatePowerRampTrace(IDriverAttribute waveformAttribute, IEnumerable<IDriverAttribute> attributesDeterminingAvailability, string label, string configurationName)
        {
            return new Trace((FloatWaveformArrayAttribute)waveformAttribute, attributesDeterminingAvailability, label, configurationName);
        }

        private sealed record Trace(FloatWaveformArrayAttribute WaveformAttribute, IEnumerable<IDriverAttribute> AttributesDeterminingAvailability, string Label, string ConfigurationName) : ITrace
        {
            public bool IsAvailable => WaveformAttribute.IsInForce(AttributesDeterminingAvailability);

            public IReadOnlyList<(string Label, float[] Values)> Fetch() => WaveformAttribute.Fetch();
        }
    }
}
