// Stand-in for the host measurement framework, which can't be had here: only what the plug-in,
// the example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    public enum UpdateBehavior
    {
        ImmediateIfApplicationSettingsFlag
    }

    public enum Units
    {
        None,
        Seconds,
        Percent
    }

    /// <summary>
    /// A setting or result that the host shows and, where it may, writes.
    /// </summary>
    public interface IDriverAttribute
    {
        int Identifier { get; }

        string Tag { get; }

        string DisplayName { get; }

        string Folder { get; }

        /// <summary>
        /// Gets or sets the current value; a value out of range is refused with an
        /// <see cref="System.ArgumentOutOfRangeException"/> and the value stays.
        /// </summary>
        object Value { get; set; }

        string FormattedValue { get; }

        /// <summary>
        /// Tells whether the attribute is in force, given the attributes that decide it.
        /// </summary>
        bool IsInForce(IEnumerable<IDriverAttribute> attributes);
    }

    public interface IMarkerCollection
    {
    }

    public interface IRepeatedAttributesCollection
    {
    }

    public interface IUnitsChecker
    {
    }

    public interface ITrace
    {
        string Label { get; }

        string ConfigurationName { get; }

        bool IsAvailable { get; }

        /// <summary>
        /// Fetches the trace's plots, each paired with its legend label.
        /// </summary>
        IReadOnlyList<(string Label, float[] Values)> Fetch();
    }

    public interface IMeasurement
    {
        string Name { get; }

        string ShortName { get; }

        bool SupportsCompositeMeasurement { get; }

        IDriverAttribute MeasurementEnabledAttribute { get; }

        IMeasurementSettingsPanel SettingsPanel { get; }

        IEnumerable<ITrace> DefaultVisibleTraces { get; }

        IEnumerable<IDriverAttribute> PrimaryResultsAttributes { get; }

        IEnumerable<IDriverAttribute> CreateAttributes();

        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        IEnumerable<IDriverAttribute> CreateResults();

        IMeasurementResultsFormatter CreateResultsFormatter();

        IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections();

        IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();

        IEnumerable<ITrace> CreateTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> measurementResultCollections,
            IMarkerCollection markerCollection);
    }

    public interface IMeasurementResultsFormatter
    {
        /// <summary>
        /// Gives the results that are in force, given the measurement's attributes, as printable text.
        /// </summary>
        string FormatResults(IEnumerable<IDriverAttribute> results, IEnumerable<IDriverAttribute> attributes);
    }

    public interface IMeasurementSettingsPanel
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface IMeasurementSettingsPanelMultipleMeasurements : IMeasurementSettingsPanel
    {
        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface IViewModelAttribute
    {
        IDriverAttribute Attribute { get; }

        string Group { get; }
    }

    public interface ITierOneSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(string[][] tags, Dictionary<string, IDriverAttribute> attributeDictionary);
    }

    public interface ITierTwoSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> groupAttributesDictionary);
    }

    public interface IInstrumentPanelsTierTwoListItem
    {
        string DisplayName { get; }

        string MeasurementName { get; }

        IEnumerable<IViewModelAttribute> CreateViewModelAttributes();
    }

    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    public static class InstrumentPanelsTierTwoListItemFactory
    {
        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string displayName, string measurementName, ViewModelAttributeListCreatorDelegate viewModelAttributeListCreator)
        {
            return new TierTwoListItem(displayName, measurementName, viewModelAttributeListCreator);
        }

        private sealed record TierTwoListItem(string DisplayName, string MeasurementName, ViewModelAttributeListCreatorDelegate Creator) : IInstrumentPanelsTierTwoListItem
        {
            public IEnumerable<IViewModelAttribute> CreateViewModelAttributes() => Creator();
        }
    }

    /// <summary>
    /// The builders that the host hands to a settings panel.
    /// </summary>
    public sealed class SettingsPanelBuilder : ITierOneSettingsPanelBuilder, ITierTwoSettingsPanelBuilder
    {
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(string[][] tags, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return tags.SelectMany(row => row)
                .Where(tag => tag.Length > 0)
                .Select(tag => new ViewModelAttribute(attributeDictionary[tag], string.Empty))
                .ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> groupAttributesDictionary)
        {
            return groupAttributesDictionary
                .SelectMany(group => group.Value.Select(tag => new ViewModelAttribute(attributeDictionary[tag], group.Key)))
                .ToList();
        }

        private sealed record ViewModelAttribute(IDriverAttribute Attribute, string Group) : IViewModelAttribute;
    }
}
