/*
 * Lays out the Power Ramp settings for the instrument panels: tier one shows only the acquisition
 * length, and tier two shows one list item whose attributes are grouped by name. Both tiers find
 * attributes by tag in the dictionary passed to them, so the tags here must match the ones
 * MeasurementAttributes creates.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Wlan.PowerRamp.Internal
{
    internal class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// These group names are keys in Tier2GroupAttributesDictionary, next to an entry keyed by
        /// an empty name.
        /// </summary>
        private const string AveragingGroup = "Averaging";
        private const string AdvancedGroup = "Advanced";
        /// <summary>
        /// Each row pairs a tag with a second, empty entry and goes to the tier-one builder as it
        /// stands.
        /// </summary>
        private static readonly string[][] Tier1Tags = new[]
        {
            new[] { AttributeTag.TimeLength.ToString(), string.Empty },
        };

        private static readonly AttributeTag[] Tier2Tags =
        {
            AttributeTag.TimeLength
        };

        private static readonly AttributeTag[] Tier2AveragingTags =
        {
            AttributeTag.AveragingEnable,
            AttributeTag.AveragingCount
        };

        private static readonly AttributeTag[] Tier2AdvancedTags =
        {
            AttributeTag.AllTracesEnable
        };

        /// <summary>
        /// Built once, when the type is first used, from the tag arrays. It maps each group name to
        /// its tag strings, e.g. "Averaging" to AveragingEnable and AveragingCount.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> Tier2GroupAttributesDictionary = new Dictionary<string, IList<string>>
        {
            { string.Empty, Tier2Tags.Select(x => x.ToString()).ToList() },
            { AveragingGroup, Tier2AveragingTags.Select(x => x.ToString()).ToList() },
            { AdvancedGroup, Tier2AdvancedTags.Select(x => x.ToString()).ToList() }
        };

        /// <inheritdoc />
        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(Tier1Tags, attributeDictionary);
        }

        /// <inheritdoc />
        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Deferred: the attribute list is built only when the panel calls this delegate, using
            // the builder and dictionary captured from this call.
            ViewModelAttributeListCreatorDelegate tier2AttributeListCreator = () =>
            {
                var tier2ModelAttributes = new List<IViewModelAttribute>();
                tier2ModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, Tier2GroupAttributesDictionary));
                return tier2ModelAttributes;
            };

            // A single tier-two item; both of its strings resolve to Resources.Strings.PowerRamp,
            // since that is what MeasurementName returns.
            return new[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(
                    Resources.Strings.PowerRamp,
                    Measurement.MeasurementName,
                    tier2AttributeListCreator),
            };
        }
    }
}
