/*
 * Supplies the PVT settings shown in two panel tiers. Tier one converts a table of tag rows into
 * view-model attributes through the builder. Tier two returns one list item, labelled from
 * Strings.PVT and Measurement.MeasurementName. That item's delegate builds grouped view-model
 * attributes from a map of group label to tag names. The averaging enable and count settings
 * appear in both tiers.
 */
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    internal sealed class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        public SettingsPanel()
        {
        }

        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
                                                                                Dictionary<string, IDriverAttribute> attributeDictionary,
                                                                                Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {

            // Each row of AttributeTag values is turned into a row of tag names, keeping the row
            // structure. The builder then matches those names against attributeDictionary.
            return tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(
                _tier1tags.Select(row => row.Select(column => column.ToString())),
                attributeDictionary
            );
        }

        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
                                                                                     Dictionary<string, IDriverAttribute> attributeDictionary,
                                                                                     Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {

            // The grouped attributes are created when this delegate runs, not when the method
            // returns. The builder and attributeDictionary are captured by the closure.
            ViewModelAttributeListCreatorDelegate pvtSettingsListCreator = delegate
            {
                List<IViewModelAttribute> tier2ViewModelAttributesList = new List<IViewModelAttribute>();
                tier2ViewModelAttributesList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, _tier2TagsByGroup));
                return tier2ViewModelAttributesList;
            };

            return new IInstrumentPanelsTierTwoListItem[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(Strings.PVT, Measurement.MeasurementName, pvtSettingsListCreator),
            };
        }

        private const string AveragingTier2GroupLabel = "Averaging";
        private const string AdvancedTier2GroupLabel = "Advanced";

        /// <summary>
        /// Each inner array is one row of tier-one settings; the single row here pairs averaging
        /// enable with averaging count.
        /// </summary>
        private static readonly AttributeTag[][] _tier1tags = new AttributeTag[][]
         {
             new AttributeTag[] { AttributeTag.PVT_Averaging_Enabled, AttributeTag.PVT_Averaging_Count }
         };

        /// <summary>
        /// The RBW filter bandwidth sits under the group keyed by string.Empty in
        /// _tier2TagsByGroup.
        /// </summary>
        private static readonly IEnumerable<string> _tier2TagsWithEmptyGroupName = new List<string>
        {
            AttributeTag.PVT_RBW_Filter_Bandwidth.ToString(),
        };

        private static readonly IEnumerable<string> _tier2AveragingTags = new List<string>
        {
            AttributeTag.PVT_Averaging_Enabled.ToString(),
            AttributeTag.PVT_Averaging_Count.ToString(),
            AttributeTag.PVT_Averaging_Type.ToString()
        };

        private static readonly IEnumerable<string> _tier2AdvancedTags = new List<string>
        {
            AttributeTag.PVT_AllTracesEnabled.ToString()
        };
        /// <summary>
        /// Maps group label to tag names for the empty, Averaging and Advanced groups. Static
        /// fields initialize in textual order, so this field must stay below the three lists it
        /// reads. Placed above them, it would see null and its initializer would throw.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> _tier2TagsByGroup = new Dictionary<string, IList<string>>
        {
            { string.Empty, _tier2TagsWithEmptyGroupName.Select(x => x.ToString()).ToList() },
            { AveragingTier2GroupLabel, _tier2AveragingTags.Select(x => x.ToString()).ToList() },
            { AdvancedTier2GroupLabel, _tier2AdvancedTags.Select(x => x.ToString()).ToList() }
        };
    }
}
