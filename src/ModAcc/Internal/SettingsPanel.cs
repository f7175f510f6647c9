/*
 * Lays out the ModAcc settings panel in two tiers from fixed lists of attribute tags. The first
 * tier shows averaging enabled and averaging count on one row. The second tier puts those same
 * averaging settings under Averaging and puts droop compensation and all-traces-enabled under
 * Advanced, and it is offered as a single list item labeled ModAcc.
 */
using System.Collections.Generic;
using System.Linq;

using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal
{
    /// <summary>
    /// Implements the panel for the ModAcc measurement and defines the visual components displayed.
    /// </summary>
    internal sealed class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        private const string AveragingTier2GroupLabel = "Averaging";
        private const string AdvancedTier2GroupLabel = "Advanced";

        /// <summary>
        /// Each inner array is one row of the tier-one panel, so both averaging settings sit
        /// together on a single row.
        /// </summary>
        private static readonly AttributeTag[][] _tier1Tags = new AttributeTag[][]
        {
            new AttributeTag[] {AttributeTag.ModAcc_Averaging_Enabled, AttributeTag.ModAcc_Averaging_Count}
        };         

        private static readonly AttributeTag[] _tier2AveragingTags = new AttributeTag[]
        {
            AttributeTag.ModAcc_Averaging_Enabled,
            AttributeTag.ModAcc_Averaging_Count
        };

        private static readonly IEnumerable<string> _tier2AdvancedTags = new List<string>()
        {
            AttributeTag.ModAcc_DroopCompensationEnabled.ToString(),
            AttributeTag.ModAcc_AllTracesEnabled.ToString()
        };

        /// <summary>
        /// Keys are the group labels and values are the tag strings of each group;
        /// CreateGroupViewModelAttributes reads this map to build the tier-two groups.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> _tier2TagsByGroup = new Dictionary<string, IList<string>>()
        {
            { AveragingTier2GroupLabel, _tier2AveragingTags.Select(x => x.ToString()).ToList() },
            { AdvancedTier2GroupLabel, _tier2AdvancedTags.Select(x => x.ToString()).ToList() },
        };

        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Tags are turned into strings row by row, so the builder receives the same row layout
            // as _tier1Tags.
            return tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(_tier1Tags.Select(row => row.Select(column => column.ToString())), attributeDictionary);
        }

        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // The list is built inside a delegate, so the tier-two view-model attributes are
            // created only when the delegate is invoked, not when the list item is made.
            ViewModelAttributeListCreatorDelegate createViewModelAttributeList = () =>
            {
                var viewModelAttributes = new List<IViewModelAttribute>();
                viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, _tier2TagsByGroup));                 
                return viewModelAttributes;
            };

            return new IInstrumentPanelsTierTwoListItem[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(global::NationalInstruments.InstrumentFramework.RFSigAn.Resources.Strings.ModAcc, Measurement.MeasurementName, createViewModelAttributeList),
            };
        }
    }
}
