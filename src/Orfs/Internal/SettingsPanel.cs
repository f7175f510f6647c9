/*
 * Builds the ORFS settings panel in two tiers from fixed tag lists. Tier one passes a nested table
 * of tag names (measurement type, then averaging enable and count) to the builder. Tier two
 * returns one list item whose attributes are built only when its delegate runs. The delegate adds
 * the groups before the repeated blocks, then a Modulation and a Switching group, then the groups
 * after. Each of the two middle groups pairs a carrier RBW attribute with the repeated per-offset
 * settings. All tag lists are static and shared.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Strings = NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    internal sealed class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// Group headings used as dictionary keys or passed straight to CreateGroupWithAttributes.
        /// </summary>
        private const string AveragingBlock = "Averaging";
        private const string ModulationBlock = "Modulation";
        private const string SwitchingBlock = "Switching";
        private const string EvaluationSymbolBlock = "Evaluation Symbols";
        private const string AdvancedBlock = "Advanced";

        /// <summary>
        /// Each inner array becomes one inner sequence of tag names for the builder: the first
        /// holds only the measurement type, the second the averaging enable and count.
        /// </summary>
        private static readonly AttributeTag[][] _tier1tags = new[]
  {
            new[]
            {
                AttributeTag.ORFS_MeasurementType,
            },
            new[]
            {
                AttributeTag.ORFS_Averaging_Enabled,
                AttributeTag.ORFS_Averaging_Count
            }
        };

        /// <summary>
        /// Measurement type and offset frequency mode go under the empty-string key; measurement
        /// type thus appears in both tiers.
        /// </summary>
        private static readonly IEnumerable<string> _tier2TagsWithEmptyHeaders = new List<string>()
        {
            AttributeTag.ORFS_MeasurementType.ToString(),
            AttributeTag.ORFS_OffsetFrequencyMode.ToString()
        };

        /// <summary>
        /// Tier two adds the averaging type to the two averaging tags shown in tier one.
        /// </summary>
        private static readonly IEnumerable<string> _tier2AveragingTags = new List<string>()
        {
                AttributeTag.ORFS_Averaging_Enabled.ToString(),
                AttributeTag.ORFS_Averaging_Count.ToString(),
                AttributeTag.ORFS_Averaging_Type.ToString(),
        };

        /// <summary>
        /// A single attribute placed at the top of the Modulation group, ahead of the repeated
        /// offset settings.
        /// </summary>
        private static readonly IEnumerable<string> _tier2ModulationSettingsTags = new List<string>()
        {
            AttributeTag.ORFS_Modulation_CarrierRBW.ToString()
        };

        /// <summary>
        /// Per-offset settings, passed to the collection builder together with the offset-index
        /// tag; the switching list below mirrors these names.
        /// </summary>
        private static readonly IEnumerable<string> _tier2RepeatedModulationSettingsTags = new List<string>()
        {
            AttributeTag.ORFS_Modulation_NumberofOffsets.ToString(),
            AttributeTag.ORFS_Modulation_OffsetIndex.ToString(),
            AttributeTag.ORFS_Modulation_OffsetFrequency.ToString(),
            AttributeTag.ORFS_Modulation_OffsetRBW.ToString(),
        };

        /// <summary>
        /// Switching counterpart of the modulation carrier RBW list.
        /// </summary>
        private static readonly IEnumerable<string> _tier2SwitchingSettingsTags = new List<string>()
        {
            AttributeTag.ORFS_Switching_CarrierRBW.ToString()
        };

        /// <summary>
        /// The same four per-offset settings, for the switching part.
        /// </summary>
        private static readonly IEnumerable<string> _tier2RepeatedSwitchingSettingsTags = new List<string>()
        {
            AttributeTag.ORFS_Switching_NumberofOffsets.ToString(),
            AttributeTag.ORFS_Switching_OffsetIndex.ToString(),
            AttributeTag.ORFS_Switching_OffsetFrequency.ToString(),
            AttributeTag.ORFS_Switching_OffsetRBW.ToString(),
        };

        /// <summary>
        /// Start, include-TSC flag, stop and scope, shown under the Evaluation Symbols heading.
        /// </summary>
        private static readonly IEnumerable<string> _tier2EvaluationSymbolTags = new List<string>()
        {
            AttributeTag.ORFS_EvaluationSymbols_Start.ToString(),
            AttributeTag.ORFS_EvaluationSymbols_IncludeTSC.ToString(),
            AttributeTag.ORFS_EvaluationSymbols_Stop.ToString(),
            AttributeTag.ORFS_EvaluationSymbols_Scope.ToString()
        };

        /// <summary>
        /// Includes the all-traces-enabled tag that MeasurementTraces reads for trace visibility.
        /// </summary>
        private static readonly IEnumerable<string> _tier2AdvancedTags = new List<string>()
        {
            AttributeTag.ORFS_NoiseCompensationEnabled.ToString(),
            AttributeTag.ORFS_AllTracesEnabled.ToString()
        };

        /// <summary>
        /// Groups placed before the Modulation and Switching blocks; ToList gives each entry its
        /// own list of the same names.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> _tier2TagsByGroupBeforeRepeated =
            new Dictionary<string, IList<string>>
        {
            {
                string.Empty,
                _tier2TagsWithEmptyHeaders.Select(x=> x.ToString()).ToList()
            },
            {
                EvaluationSymbolBlock,
                _tier2EvaluationSymbolTags.Select(x=> x.ToString()).ToList()
            },
        };

        /// <summary>
        /// Groups placed after the Modulation and Switching blocks; the split into two dictionaries
        /// is what puts the repeated blocks in the middle.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> _tier2TagsByGroupAfterRepeated =
          new Dictionary<string, IList<string>>
        {
            {
                AveragingBlock,
                _tier2AveragingTags.Select(x=> x.ToString()).ToList()
            },
            {
                AdvancedBlock,
                _tier2AdvancedTags.Select(x=> x.ToString()).ToList()
            }
        };

        /// <summary>
        /// Each enum tag is converted to its name, keeping the nesting of _tier1tags, and the
        /// result is passed to the builder with attributeDictionary.
        /// </summary>
        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(
            ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary,
            Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return tierOneSettingsPanelBuilder
                .CreateViewModelAttributesFromTags(
                    _tier1tags.Select(row => row.Select(column => column.ToString())),
                    attributeDictionary);
        }

        /// <summary>
        /// Creates tier 2 list items
        /// </summary>
        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(
            ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary,
            Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Nothing in this lambda runs until the list item invokes it, and each invocation
            // builds a fresh list. The builder and both dictionaries are captured, so their
            // contents at invocation time are used.
            ViewModelAttributeListCreatorDelegate viewModelAttributeListCreatorDelegate = () =>
            {
                var viewModelAttributes = new List<IViewModelAttribute>();

                // Adds the groups that come before the repeated blocks.
                viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(
                                                                                attributeDictionary,
                                                                                _tier2TagsByGroupBeforeRepeated));

                // Both helpers append to viewModelAttributes, so calling them in this order puts
                // Modulation before Switching.
                CreateTierTwoModulationSettingsListItems(viewModelAttributes, tierTwoSettingsPanelBuilder, attributeDictionary, attributeCollectionDictionary);

                CreateTierTwoSwitchingSettingsListItems(viewModelAttributes, tierTwoSettingsPanelBuilder, attributeDictionary, attributeCollectionDictionary);

                // Averaging and advanced groups come last.
                viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(
                                                                                attributeDictionary,
                                                                                _tier2TagsByGroupAfterRepeated));
                return viewModelAttributes;
            };
            // Always exactly one list item, titled from Strings.Orfs and
            // Measurement.MeasurementName and carrying the deferred creator.
            return new[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(
                    Strings.Orfs,
                    Measurement.MeasurementName,
                    viewModelAttributeListCreatorDelegate)
            };
        }

        /// <summary>
        /// Creates ViewModelAttributes from CollectionAttributes and GroupsViewModelItems
        /// </summary>
        /// <param name="viewModelAttributes">ViewModelAttributes to add tier 2 attributes to</param>
        /// <param name="tierTwoSettingsPanelBuilder">ISettingsPanelBuilder.</param>
        /// <param name="attributeDictionary">collection of attributes used for data binding</param>
        /// <param name="attributeCollectionDictionary">Collection of repeated attributes</param>
        private void CreateTierTwoModulationSettingsListItems(List<IViewModelAttribute> viewModelAttributes,
                                                   ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
                                                   Dictionary<string, IDriverAttribute> attributeDictionary,
                                                   Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Collected first so that the group receives the carrier RBW ahead of the offset
            // settings.
            var minorBlockViewModelAttributes = new List<IViewModelAttribute>();

            minorBlockViewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(
                                                                                        _tier2ModulationSettingsTags,
                                                                                        attributeDictionary));

            // Reached through ISettingsPanelBuilder; the explicit cast throws InvalidCastException
            // if the builder passed in does not implement it.
            minorBlockViewModelAttributes.AddRange(((ISettingsPanelBuilder)tierTwoSettingsPanelBuilder).CreateViewModelAttributesFromCollection(AttributeTag.ORFS_Modulation_OffsetIndex.ToString(),
                                                                                        attributeCollectionDictionary,
                                                                                        _tier2RepeatedModulationSettingsTags));

            // The finished Modulation group is appended to the caller's list, which is how it
            // reaches CreateTierTwoListItems.
            viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(
                ModulationBlock,
                minorBlockViewModelAttributes));
        }

        /// <summary>
        /// Creates ViewModelAttributes from CollectionAttributes and GroupsViewModelItems
        /// </summary>
        /// <param name="viewModelAttributes">ViewModelAttributes to add tier 2 attributes to</param>
        /// <param name="tierTwoSettingsPanelBuilder">ISettingsPanelBuilder.</param>
        /// <param name="attributeDictionary">collection of attributes used for data binding</param>
        /// <param name="attributeCollectionDictionary">Collection of repeated attributes</param>
        private void CreateTierTwoSwitchingSettingsListItems(List<IViewModelAttribute> viewModelAttributes,
                                                   ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
                                                   Dictionary<string, IDriverAttribute> attributeDictionary,
                                                   Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Mirrors the modulation helper, using the switching tags and the Switching heading.
            var minorBlockViewModelAttributes = new List<IViewModelAttribute>();

            minorBlockViewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(
                                                                                        _tier2SwitchingSettingsTags,
                                                                                        attributeDictionary));

            // Same cast and InvalidCastException case as the modulation helper, with the switching
            // offset-index tag.
            minorBlockViewModelAttributes.AddRange(((ISettingsPanelBuilder)tierTwoSettingsPanelBuilder).CreateViewModelAttributesFromCollection(AttributeTag.ORFS_Switching_OffsetIndex.ToString(),
                                                                                        attributeCollectionDictionary,
                                                                                        _tier2RepeatedSwitchingSettingsTags));

            // Appends the Switching group to the caller's list.
            viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(
                SwitchingBlock,
                minorBlockViewModelAttributes));
        }
    }
}
