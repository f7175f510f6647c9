/*
 * Lays out the GSM mode's settings panel. Static tag lists arrange attributes into tier-one rows
 * and tier-two groups, and each Create method turns them into view-model attributes through a
 * builder and the shared attribute dictionary. The tier-two methods return delegates, so their
 * lists are built only when the delegate is invoked. The additional tier-two item builds a
 * repeated-capability UI over the slot collection, keyed by the SlotIndex tag, with the timeslot
 * count and common GSM tags. Every lookup uses AttributeTag.ToString() as the key. A missing key
 * makes the Dictionary indexer throw KeyNotFoundException.
 */
using NationalInstruments.InstrumentFramework.Plugin.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.Plugin;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Builders;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Extensions;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.Plugin;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal
{
    /// <summary>
    /// Sits on the shared RFSigAn base panel and also implements the multiple-measurement mode
    /// interface. The frequency and LO group helpers are called here without being defined in this
    /// class.
    /// </summary>
    internal sealed class ModeSettingsPanel : BaseRFSigAnModeSettingsPanel, IModeSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// Tier-one personality layout, one inner array per row: center frequency with link
        /// direction, reference level with the auto-level button, and the first slot's modulation
        /// and burst type. The tags are converted to strings where they are used.
        /// </summary>
        private static readonly AttributeTag[][] _personalitySectionTier1Tags = new[]
        {
            new[] { AttributeTag.CenterFrequency, AttributeTag.LinkDirection },
            new[] { AttributeTag.ReferenceLevel, AttributeTag.AutoLevel_ActionButton },
            new[] { AttributeTag.ModulationType_ForFirstSlot, AttributeTag.BurstType_ForFirstSlot }
        };

        /// <summary>
        /// A single row of four trigger tags, already stored as strings, so it is passed to the
        /// builder unchanged.
        /// </summary>
        private static readonly string[][] _triggerSectionTier1Tags = new[]
        {
            new[]
            {
                AttributeTag.Trigger_IQPowerEdge_Level.ToString(),
                AttributeTag.Trigger_Delay.ToString(),
                AttributeTag.Trigger_MinimumQuietTime_Duration.ToString(),
                AttributeTag.Trigger_DigitalEdge_Source.ToString()
            },
        };

        /// <summary>
        /// Group titles passed to the builder. AutoLevelBlock is also a key in the amplitude group
        /// dictionary.
        /// </summary>
        private const string AdvancedBlock = "Advanced";
        private const string AutoLevelBlock = "Auto Level";

        /// <summary>
        /// Amplitude tags shown ahead of the auto-level group, with no group title.
        /// </summary>
        private static readonly IEnumerable<string> _amplitudeTier2TagsBeforeAutoLevel = new List<string>
        {
            AttributeTag.ReferenceLevel.ToString(),
            AttributeTag.ExternalAttenuation.ToString(),
            AttributeTag.ReferenceLevelHeadroom.ToString()
        };

        private static readonly IEnumerable<string> _autoLevelTier2Tags = new List<string>
        {
            AttributeTag.AutoLevel_ActionButton.ToString(),
            AttributeTag.AutoLevel_Measurement_Interval.ToString(),
            AttributeTag.Advanced_AutoLevelInitialReferenceLevel.ToString()
        };

        /// <summary>
        /// Tier-two trigger list in display order. Its last entry comes from the RFSigAn
        /// InstrAttributeTag enum rather than the GSM AttributeTag enum.
        /// </summary>
        private static readonly IEnumerable<string> _triggerTier2Tags = new List<string>
        {
            AttributeTag.Trigger_Type.ToString(),
            AttributeTag.Trigger_IQPowerEdge_Source.ToString(),
            AttributeTag.Trigger_IQPowerEdge_LevelType.ToString(),
            AttributeTag.Trigger_IQPowerEdge_Level.ToString(),
            AttributeTag.Trigger_IQPowerEdge_Slope.ToString(),
            AttributeTag.Trigger_DigitalEdge_Source.ToString(),
            AttributeTag.Trigger_DigitalEdge_Edge.ToString(),
            AttributeTag.Trigger_Delay.ToString(),
            AttributeTag.Trigger_MinimumQuietTime_Mode.ToString(),
            AttributeTag.Trigger_MinimumQuietTime_Duration.ToString(),
            NationalInstruments.InstrumentFramework.RFmx.RFSigAn.InstrAttributeTag.Trigger_Hysteresis.ToString()
        };

        private static readonly IEnumerable<string> _frequencyTier2Tags = new List<string>
        {
            AttributeTag.CenterFrequency.ToString(),
            NationalInstruments.InstrumentFramework.RFmx.RFSigAn.InstrAttributeTag.FrequencyOffset.ToString()
        };

        /// <summary>
        /// Signal-wide GSM tags shown after the per-slot attributes in the GSM tier-two item.
        /// </summary>
        private static readonly AttributeTag[] _commonTier2Tags = new[]
        {
            AttributeTag.LinkDirection,
            AttributeTag.Band,
            AttributeTag.SignalStructure,
            AttributeTag.BurstSynchronizationType,
            AttributeTag.AutoTSCDetectionEnabled
        };

        /// <summary>
        /// Maps group titles to tag lists: string.Empty holds the untitled leading amplitude tags
        /// and "Auto Level" holds the auto-level tags. Static fields initialize in textual order,
        /// so this field must stay below the two lists it reads. Placed above them, Select would
        /// see null and type initialization would throw.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> _amplitudeTier2TagsBeforeAutoLevelAndAutoLevel = new Dictionary<string, IList<string>>
        {
            { string.Empty, _amplitudeTier2TagsBeforeAutoLevel.Select(x => x.ToString()).ToList() },
            { AutoLevelBlock, _autoLevelTier2Tags.Select(x => x.ToString()).ToList() }
        };

        /// <summary>
        /// Forwards the selected-port and de-embedding file path attribute info to the base panel
        /// unchanged.
        /// </summary>
        public ModeSettingsPanel(RFmxAttributeInfo selectedPortAttributeInfo, RFmxAttributeInfo deembeddingFilePathAttributeInfo)
            : base(selectedPortAttributeInfo, deembeddingFilePathAttributeInfo)
        {
        }

        public override string ModeName => "GSM";

        /// <summary>
        /// Uses the same resource label that CreateAdditionalModeTierTwoListItems uses for the GSM
        /// repeated-capability UI.
        /// </summary>
        public string PersonalityTier2PanelIdentifier => Strings.GsmLabel;

        public IEnumerable<IViewModelAttribute> CreatePersonalityTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            var ret = new List<IViewModelAttribute>();
            // Each row of enum tags is projected to a row of strings, keeping the row structure
            // the tier-one builder consumes.
            ret.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(_personalitySectionTier1Tags.Select(row => row.Select(column => column.ToString())), attributeDictionary));
            return ret;
        }

        /// <summary>
        /// The tier-one trigger items are built first. The trigger-type and force-trigger
        /// attributes are then fetched by key and passed to the header action. The `as` casts yield
        /// null if an attribute is not of the expected type.
        /// </summary>
        public override void CreateTriggerSection(ISettingsPanelViewModelAttributeBuilder builder, ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Func<IEnumAttribute<long>, IBooleanAttribute, IDisposable> createTriggerHeaderSectionAction)
        {
            var tiersViewModelAttributes = new List<IViewModelAttribute>();
            tiersViewModelAttributes.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(_triggerSectionTier1Tags, attributeDictionary));

            using (createTriggerHeaderSectionAction((attributeDictionary[AttributeTag.Trigger_Type.ToString()] as IEnumAttribute<long>), attributeDictionary[NationalInstruments.InstrumentFramework.RFmx.RFSigAn.ForceTriggerAttribute.ForceTriggerAttributeTag] as IBooleanAttribute))
            {
                // Items are added inside the using block, that is, before the object returned by
                // the header action is disposed.
                foreach (var viewModelAttribute in tiersViewModelAttributes)
                {
                    builder.AddItem(viewModelAttribute);
                }
            }
        }

        /// <summary>
        /// Frequency list order: the frequency tags, then the reference, LO, repeated LO, and
        /// settling groups. Only the repeated LO group reads the collection dictionary.
        /// </summary>
        public ViewModelAttributeListCreatorDelegate CreateFrequencyTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return new ViewModelAttributeListCreatorDelegate(() =>
            {
                var listOfViewModelAttributes = new List<IViewModelAttribute>();
                listOfViewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(_frequencyTier2Tags.Select(x => x.ToString()), attributeDictionary));
                listOfViewModelAttributes.AddRange(CreateInstrumentTier2FrequencyReferenceGroup(tierTwoSettingsPanelBuilder, attributeDictionary));
                listOfViewModelAttributes.AddRange(CreateInstrumentTier2LOGroup(tierTwoSettingsPanelBuilder, attributeDictionary));
                listOfViewModelAttributes.AddRange(CreateInstrumentTier2RepeatedLOGroup(tierTwoSettingsPanelBuilder, attributeCollectionDictionary));
                listOfViewModelAttributes.AddRange(CreateInstrumentTier2FrequencySettlingGroup(tierTwoSettingsPanelBuilder, attributeDictionary));
                return listOfViewModelAttributes;
            });
        }

        public ViewModelAttributeListCreatorDelegate CreateAmplitudeTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return new ViewModelAttributeListCreatorDelegate(() =>
            {
                var listware = new List<IViewModelAttribute>();
                // The untitled amplitude tags come first, then the "Auto Level" group, both from
                // the dictionary field. De-embedding and the "Advanced" group follow.
                listware.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, _amplitudeTier2TagsBeforeAutoLevelAndAutoLevel));
                listware.AddRange(CreateDeembeddingViewModelAttributeList(tierTwoSettingsPanelBuilder, attributeDictionary));
                listware.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(AdvancedBlock, GetAmplitudeTier2Attributes(tierTwoSettingsPanelBuilder, attributeDictionary)));
                return listware;
            });
        }

        public ViewModelAttributeListCreatorDelegate CreateBandwidthTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return new ViewModelAttributeListCreatorDelegate(() =>
            {
                // Bandwidth content comes entirely from the base-class helper, placed under the
                // "Advanced" block title.
                return CreateInstrumentTier2BandwidthGroup(tierTwoSettingsPanelBuilder, attributeDictionary, AdvancedBlock);
            });
        }

        public override ViewModelAttributeListCreatorDelegate CreateTriggerTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return new ViewModelAttributeListCreatorDelegate(() =>
            {
                var listware = new List<IViewModelAttribute>();
                // Tier-two trigger tags come first, followed by the start-trigger and
                // advance-trigger groups.
                listware.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(_triggerTier2Tags.Select(x => x.ToString()), attributeDictionary));
                listware.AddRange(CreateInstrumentTier2StartTriggerGroup(tierTwoSettingsPanelBuilder, attributeDictionary));
                listware.AddRange(CreateInstrumentTier2AdvanceTriggerGroup(tierTwoSettingsPanelBuilder, attributeDictionary));
                return listware;
            });
        }

        public override IEnumerable<IInstrumentPanelsTierTwoListItem> CreateAdditionalModeTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // The slot collection is looked up when this method runs, not inside the delegate, so
            // a missing SlotIndex entry throws here rather than later.
            var instrumentalSlotCollection = attributeCollectionDictionary[AttributeTag.SlotIndex.ToString()];
            var gsmTier2CreatorDelegate = new ViewModelAttributeListCreatorDelegate(() =>
            {
                var tier2ViewModelAttributes = new List<IViewModelAttribute>();
                // NumberofTimeslots is passed as a forcing tag to the builder alongside the slot
                // collection.
                var forcingTags = new List<string>
                {
                    AttributeTag.NumberofTimeslots.ToString()
                };
                tier2ViewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromCollection(AttributeTag.SlotIndex.ToString(), attributeCollectionDictionary, forcingTags).ToList());
                tier2ViewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(_commonTier2Tags.Select(x => x.ToString()), attributeDictionary));
                return tier2ViewModelAttributes;
            });

            // Returns a single item that uses the GSM label for both name arguments and is backed
            // by just the slot collection and the delegate above.
            return new[] { tierTwoSettingsPanelBuilder.CreateRepeatedCapabilityUI(Strings.GsmLabel, Strings.GsmLabel, new[] { instrumentalSlotCollection }, gsmTier2CreatorDelegate) };
        }
    }
}
