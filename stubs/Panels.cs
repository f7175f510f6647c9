// Stand-in for the host application's settings-panel layer (NationalInstruments.InstrumentFramework
// .Plugin, .Plugin.Attributes, .RFmx.Plugin, .RFmx.RFSigAn.Builders and .Extensions): the mode
// panel contracts and base class, and the item builder that a trigger section adds to. The host's
// own instrument-level groups (frequency reference, LO, settling, bandwidth, start and advance
// triggers) are the host's and stay empty here.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.Plugin.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Builders;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.Plugin.Attributes
{
    public interface IEnumAttribute<T>
    {
        T CurrentValue { get; set; }

        IDictionary<T, string> DisplayValues { get; }
    }
}

namespace NationalInstruments.InstrumentFramework.Plugin
{
    public interface IModeSettingsPanelMultipleMeasurements
    {
        string PersonalityTier2PanelIdentifier { get; }

        IEnumerable<IViewModelAttribute> CreatePersonalityTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary);

        ViewModelAttributeListCreatorDelegate CreateFrequencyTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);

        ViewModelAttributeListCreatorDelegate CreateAmplitudeTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);

        ViewModelAttributeListCreatorDelegate CreateBandwidthTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Builders
{
    public interface ISettingsPanelViewModelAttributeBuilder
    {
        void AddItem(IViewModelAttribute viewModelAttribute);
    }

    public sealed class SettingsPanelViewModelAttributeBuilder : ISettingsPanelViewModelAttributeBuilder
    {
        public List<IViewModelAttribute> Items { get; } = new List<IViewModelAttribute>();

        public void AddItem(IViewModelAttribute viewModelAttribute) => Items.Add(viewModelAttribute);
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Extensions
{
    public static class SettingsPanelBuilderExtensions
    {
        public static IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(this ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary, IEnumerable<string> tags)
        {
            return ((ISettingsPanelBuilder)tierTwoSettingsPanelBuilder).CreateViewModelAttributesFromCollection(indexTag, attributeCollectionDictionary, tags);
        }
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.Plugin
{
    /// <summary>The host's base of a signal-analyzer mode panel.</summary>
    public abstract class BaseRFSigAnModeSettingsPanel : IModeSettingsPanel
    {
        protected BaseRFSigAnModeSettingsPanel(RFmxAttributeInfo selectedPortAttributeInfo, RFmxAttributeInfo deembeddingAttributeInfo)
        {
            SelectedPortAttributeInfo = selectedPortAttributeInfo;
            DeembeddingAttributeInfo = deembeddingAttributeInfo;
        }

        public abstract string ModeName { get; }

        public RFmxAttributeInfo SelectedPortAttributeInfo { get; }

        public RFmxAttributeInfo DeembeddingAttributeInfo { get; }

        public abstract void CreateTriggerSection(ISettingsPanelViewModelAttributeBuilder builder, ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Func<IEnumAttribute<long>, IBooleanAttribute, IDisposable> createTriggerHeaderSectionAction);

        public abstract ViewModelAttributeListCreatorDelegate CreateTriggerTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary);

        public abstract IEnumerable<IInstrumentPanelsTierTwoListItem> CreateAdditionalModeTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2FrequencyReferenceGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2LOGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2RepeatedLOGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2FrequencySettlingGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2BandwidthGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, string advancedBlock) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2StartTriggerGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary) => Enumerable.Empty<IViewModelAttribute>();

        protected IEnumerable<IViewModelAttribute> CreateInstrumentTier2AdvanceTriggerGroup(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary) => Enumerable.Empty<IViewModelAttribute>();

        /// <summary>The de-embedding file path, under its own heading.</summary>
        protected IEnumerable<IViewModelAttribute> CreateDeembeddingViewModelAttributeList(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return tierTwoSettingsPanelBuilder.CreateGroupWithAttributes("De-embedding", tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(new[] { DeembeddingAttributeInfo.Tag }, attributeDictionary));
        }

        /// <summary>The amplitude settings that the host adds under "Advanced": the selected port.</summary>
        protected IEnumerable<IViewModelAttribute> GetAmplitudeTier2Attributes(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(new[] { SelectedPortAttributeInfo.Tag }, attributeDictionary);
        }
    }
}
