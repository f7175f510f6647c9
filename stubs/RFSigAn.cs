// Stand-in for the host application's signal-analyzer layer (NationalInstruments.InstrumentFramework
// .RFSigAn, .Resources and .ViewModels): the attribute, measurement, trace and repeated-collection
// contracts, the measurement base class, and the settings-panel builders. Plain: it keeps what the
// plug-in creates, evaluates state checkers and lays out one view-model item per tag found.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    public interface IDriverAttribute
    {
        int Id { get; }

        string Tag { get; }

        string DisplayName { get; }

        string FolderName { get; }

        AttributeAccess Access { get; }

        IDictionary<string, int> SelectorDictionary { get; }

        IStateChecker StateChecker { get; }

        IUnitsChecker UnitsChecker { get; }

        object DefaultValue { get; }

        /// <summary>The current value; setting it refuses a value that the attribute does not allow.</summary>
        object Value { get; set; }

        /// <summary>The value as shown; setting it parses the text, or takes a display value by name.</summary>
        string ValueText { get; set; }

        event EventHandler ValueChanged;

        /// <summary>Writes a settable value to the driver by id at the attribute's selector string.</summary>
        void Write(IDriverOperations driverOperations);

        /// <summary>Reads the value from the driver (or through its converter or fetch delegate).</summary>
        void Update(IDriverOperations driverOperations);
    }

    public interface IBooleanAttribute
    {
        bool CurrentValue { get; set; }
    }

    public interface IDoubleAttribute
    {
        double CurrentValue { get; set; }
    }

    public interface IMarkerCollection
    {
    }

    public interface IResult
    {
        bool Available { get; }
    }

    public interface ITrace
    {
        string Label { get; }

        string SignalName { get; }

        IReadOnlyList<IDriverAttribute> Attributes { get; }

        IDriverAttribute ReferenceLevelAttribute { get; }

        /// <summary>Fetches the waveforms that the trace's state allows, from the current result.</summary>
        void Update(IDriverOperations driverOperations, IEnumerable<IDriverAttribute> context);
    }

    public interface IResultsTablesGrouping
    {
        string Heading { get; }

        IReadOnlyList<IDriverAttribute> Results { get; }
    }

    public interface IRepeatedAttributeGroup
    {
        IReadOnlyList<IDriverAttribute> Attributes { get; }

        IReadOnlyList<IRepeatedAttributesCollection> Collections { get; }
    }

    public interface IRepeatedAttributesCollection
    {
        IDriverAttribute CountAttribute { get; }

        IDriverAttribute IndexAttribute { get; }

        IReadOnlyList<IRepeatedAttributeGroup> Groups { get; }

        /// <summary>The count and index attributes and every attribute of every group.</summary>
        IEnumerable<IDriverAttribute> AllAttributes { get; }
    }

    public interface IViewModelAttribute
    {
        string Tag { get; }

        string Label { get; }

        string Value { get; }

        bool Visible { get; }

        bool Enabled { get; }

        /// <summary>The tier-1 row that the item sits in.</summary>
        int Row { get; }

        /// <summary>The items of a group; empty for a single attribute.</summary>
        IReadOnlyList<IViewModelAttribute> Children { get; }
    }

    public interface IInstrumentPanelsTierTwoListItem
    {
        string Identifier { get; }

        string Label { get; }

        IEnumerable<IViewModelAttribute> CreateViewModelAttributes();
    }

    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    public interface ITierOneSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> tags, Dictionary<string, IDriverAttribute> attributeDictionary);
    }

    public interface ITierTwoSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, IDriverAttribute> attributeDictionary);

        IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> tagsByGroup);

        IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string heading, IEnumerable<IViewModelAttribute> viewModelAttributes);

        IInstrumentPanelsTierTwoListItem CreateRepeatedCapabilityUI(string identifier, string label, IEnumerable<IRepeatedAttributesCollection> collections, ViewModelAttributeListCreatorDelegate viewModelAttributeListCreator);
    }

    public interface ISettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary, IEnumerable<string> tags);
    }

    public interface IMeasurementSettingsPanel
    {
    }

    public interface IMeasurementSettingsPanelMultipleMeasurements : IMeasurementSettingsPanel
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);

        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface IModeSettingsPanel
    {
        string ModeName { get; }

        void CreateTriggerSection(RFmx.RFSigAn.Builders.ISettingsPanelViewModelAttributeBuilder builder, ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Func<Plugin.Attributes.IEnumAttribute<long>, IBooleanAttribute, IDisposable> createTriggerHeaderSectionAction);

        ViewModelAttributeListCreatorDelegate CreateTriggerTier2ViewModelAttributeListCreatorDelegate(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary);

        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateAdditionalModeTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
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

        IReadOnlyList<IDriverAttribute> Attributes { get; }

        IReadOnlyList<IDriverAttribute> Results { get; }

        IReadOnlyList<IRepeatedAttributesCollection> AttributeCollections { get; }

        IReadOnlyList<IRepeatedAttributesCollection> ResultCollections { get; }

        IReadOnlyList<ITrace> Traces { get; }

        IReadOnlyList<IResultsTablesGrouping> ResultsTablesGroupings { get; }

        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        /// <summary>Creates the attributes, results, collections, traces and result tables, once.</summary>
        void Initialize();

        /// <summary>Writes the measurement's settings to the driver.</summary>
        void Write(IDriverOperations driverOperations);

        /// <summary>Reads the results and traces of an enabled measurement from the current result.</summary>
        void Update(IDriverOperations driverOperations, IEnumerable<IDriverAttribute> context);
    }

    /// <summary>What the host passes to attribute creation; the plug-in only hands it on.</summary>
    public sealed class AttributeCreationInfo
    {
    }

    public sealed class GenericWaveform<T>
    {
        public GenericWaveform(string label, T[] data)
        {
            Label = label;
            Data = data;
        }

        public string Label { get; }

        public T[] Data { get; }
    }

    public sealed class PointWaveform
    {
        public PointWaveform(string label, System.Windows.Point[] points)
        {
            Label = label;
            Points = points;
        }

        public string Label { get; }

        public System.Windows.Point[] Points { get; }
    }

    public abstract class BaseMeasurement : IMeasurement
    {
        private readonly IReadOnlyList<IDriverAttribute> _modeAttributes;
        private readonly IMarkerCollection _modeMarkerCollection;
        private readonly AttributeCreationInfo _attributeCreationInfo;

        protected BaseMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
            _modeAttributes = modeAttributes.ToList();
            _modeMarkerCollection = modeMarkerCollection;
            _attributeCreationInfo = attributeCreationInfo;
        }

        public abstract string Name { get; }

        public abstract string ShortName { get; }

        public abstract bool SupportsCompositeMeasurement { get; }

        public abstract IDriverAttribute MeasurementEnabledAttribute { get; }

        public abstract IMeasurementSettingsPanel SettingsPanel { get; }

        public abstract IEnumerable<ITrace> DefaultVisibleTraces { get; }

        public abstract IEnumerable<IDriverAttribute> PrimaryResultsAttributes { get; }

        public IReadOnlyList<IDriverAttribute> Attributes { get; private set; }

        public IReadOnlyList<IDriverAttribute> Results { get; private set; }

        public IReadOnlyList<IRepeatedAttributesCollection> AttributeCollections { get; private set; }

        public IReadOnlyList<IRepeatedAttributesCollection> ResultCollections { get; private set; }

        public IReadOnlyList<ITrace> Traces { get; private set; }

        public IReadOnlyList<IResultsTablesGrouping> ResultsTablesGroupings { get; private set; }

        public abstract IEnumerable<IDriverAttribute> CreateAttributes();

        public abstract IEnumerable<IDriverAttribute> CreateResults();

        public abstract IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo);

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();

        public abstract IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection);

        public void Initialize()
        {
            if (Attributes != null)
            {
                return;
            }

            Attributes = CreateAttributes().ToList();
            Results = CreateResults().ToList();
            AttributeCollections = CreateAttributeCollections(_attributeCreationInfo).ToList();
            ResultCollections = CreateResultCollections().ToList();
            Traces = CreateTraces(_modeAttributes.Concat(Attributes).ToList(), ResultCollections, _modeMarkerCollection).ToList();
            ResultsTablesGroupings = CreateResultsTablesGroupings().ToList();
        }

        public void Write(IDriverOperations driverOperations)
        {
            Attributes.Concat(AttributeCollections.SelectMany(collection => collection.AllAttributes)).ForEach(attribute => attribute.Write(driverOperations));
        }

        public void Update(IDriverOperations driverOperations, IEnumerable<IDriverAttribute> context)
        {
            if (MeasurementEnabledAttribute.Value is not true)
            {
                return;
            }

            Results.ForEach(result => result.Update(driverOperations));
            foreach (var collection in ResultCollections)
            {
                collection.CountAttribute.Update(driverOperations);
                collection.Groups.SelectMany(group => group.Attributes).ForEach(result => result.Update(driverOperations));
            }

            Traces.ForEach(trace => trace.Update(driverOperations, context));
        }

        /// <summary>Without a formatter, all results go in one table with no heading.</summary>
        protected virtual IEnumerable<IResultsTablesGrouping> CreateResultsTablesGroupings()
        {
            return new[] { new ResultsTablesGrouping(string.Empty, Results) };
        }

        protected IEnumerable<IResultsTablesGrouping> CreateDefaultResultsTablesGroupings(BaseMeasurementResultsFormatter formatter)
        {
            return formatter.GetResultGroupings()
                .Select(grouping => new ResultsTablesGrouping(grouping.Key, grouping.Value.Select(tag => Results.GetAttributeFromTag(tag)).Where(result => result != null).ToList()))
                .ToList();
        }

        private sealed class ResultsTablesGrouping : IResultsTablesGrouping
        {
            public ResultsTablesGrouping(string heading, IReadOnlyList<IDriverAttribute> results)
            {
                Heading = heading;
                Results = results;
            }

            public string Heading { get; }

            public IReadOnlyList<IDriverAttribute> Results { get; }
        }
    }

    public static class MarkerCollectionFactory
    {
        public static IMarkerCollection CreateDefaultMarkerCollection() => new MarkerCollection();

        private sealed class MarkerCollection : IMarkerCollection
        {
        }
    }

    public static class RepeatedAttributesCollectionFactory
    {
        public delegate IRepeatedAttributeGroup CreateInstanceDelegate(IRepeatedAttributesCollection parent, int index);

        public static IRepeatedAttributesCollection CreateRepeatedAttributesCollection(IDriverAttribute countAttribute, IDriverAttribute indexAttribute, CreateInstanceDelegate createInstance)
        {
            return new RepeatedAttributesCollection(countAttribute, indexAttribute, createInstance);
        }

        /// <summary>
        /// Holds one group per index, 0 .. count-1, from the count attribute's current value; a
        /// change of that value creates the missing groups or drops the ones past the new count.
        /// </summary>
        private sealed class RepeatedAttributesCollection : IRepeatedAttributesCollection
        {
            private readonly CreateInstanceDelegate _createInstance;
            private readonly List<IRepeatedAttributeGroup> _groups = new List<IRepeatedAttributeGroup>();

            public RepeatedAttributesCollection(IDriverAttribute countAttribute, IDriverAttribute indexAttribute, CreateInstanceDelegate createInstance)
            {
                CountAttribute = countAttribute;
                IndexAttribute = indexAttribute;
                _createInstance = createInstance;
                CountAttribute.ValueChanged += (sender, args) => Resize();
                Resize();
            }

            public IDriverAttribute CountAttribute { get; }

            public IDriverAttribute IndexAttribute { get; }

            public IReadOnlyList<IRepeatedAttributeGroup> Groups => _groups;

            public IEnumerable<IDriverAttribute> AllAttributes => new[] { CountAttribute, IndexAttribute }
                .Concat(_groups.SelectMany(group => group.Attributes.Concat(group.Collections.SelectMany(collection => collection.AllAttributes))));

            private void Resize()
            {
                var count = Math.Max(0, Convert.ToInt32(CountAttribute.Value));
                _groups.RemoveRange(Math.Min(count, _groups.Count), _groups.Count - Math.Min(count, _groups.Count));
                while (_groups.Count < count)
                {
                    _groups.Add(_createInstance(this, _groups.Count));
                }
            }
        }
    }

    public static class RepeatedAttributeGroupFactory
    {
        public static IRepeatedAttributeGroup CreateRepeatedAttributeGroup(IEnumerable<IDriverAttribute> attributes, IEnumerable<IRepeatedAttributesCollection> collections)
        {
            return new RepeatedAttributeGroup(attributes.ToList(), collections.ToList());
        }

        private sealed class RepeatedAttributeGroup : IRepeatedAttributeGroup
        {
            public RepeatedAttributeGroup(IReadOnlyList<IDriverAttribute> attributes, IReadOnlyList<IRepeatedAttributesCollection> collections)
            {
                Attributes = attributes;
                Collections = collections;
            }

            public IReadOnlyList<IDriverAttribute> Attributes { get; }

            public IReadOnlyList<IRepeatedAttributesCollection> Collections { get; }
        }
    }

    public static class InstrumentPanelsTierTwoListItemFactory
    {
        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string identifier, string label, ViewModelAttributeListCreatorDelegate viewModelAttributeListCreator)
        {
            return new TierTwoListItem(identifier, label, viewModelAttributeListCreator);
        }

        private sealed class TierTwoListItem : IInstrumentPanelsTierTwoListItem
        {
            private readonly ViewModelAttributeListCreatorDelegate _creator;

            public TierTwoListItem(string identifier, string label, ViewModelAttributeListCreatorDelegate creator)
            {
                Identifier = identifier;
                Label = label;
                _creator = creator;
            }

            public string Identifier { get; }

            public string Label { get; }

            public IEnumerable<IViewModelAttribute> CreateViewModelAttributes() => _creator();
        }
    }

    public sealed class ViewModelAttribute : IViewModelAttribute
    {
        public ViewModelAttribute(string tag, string label, string value, bool visible, bool enabled, int row, IReadOnlyList<IViewModelAttribute> children)
        {
            Tag = tag;
            Label = label;
            Value = value;
            Visible = visible;
            Enabled = enabled;
            Row = row;
            Children = children;
        }

        public string Tag { get; }

        public string Label { get; }

        public string Value { get; }

        public bool Visible { get; }

        public bool Enabled { get; }

        public int Row { get; }

        public IReadOnlyList<IViewModelAttribute> Children { get; }
    }

    /// <summary>
    /// The host's panel builder: one view-model item per tag found in the dictionary, with the
    /// visible and enabled state that the attribute's state checker gives over the host's
    /// attributes (the context), and groups that carry a heading.
    /// </summary>
    public sealed class SettingsPanelBuilder : ITierOneSettingsPanelBuilder, ITierTwoSettingsPanelBuilder, ISettingsPanelBuilder
    {
        private readonly IReadOnlyList<IDriverAttribute> _context;

        public SettingsPanelBuilder(IEnumerable<IDriverAttribute> context)
        {
            _context = context.ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> tags, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return tags.SelectMany((row, index) => FromTags(row, attributeDictionary, index)).ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return FromTags(tags, attributeDictionary, 0).ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> tagsByGroup)
        {
            return tagsByGroup.SelectMany(group => CreateGroupWithAttributes(group.Key, FromTags(group.Value, attributeDictionary, 0))).ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string heading, IEnumerable<IViewModelAttribute> viewModelAttributes)
        {
            var children = viewModelAttributes.ToList();
            return children.Count == 0 ? Enumerable.Empty<IViewModelAttribute>() : new[] { new ViewModelAttribute(null, heading, null, true, true, 0, children) };
        }

        public IInstrumentPanelsTierTwoListItem CreateRepeatedCapabilityUI(string identifier, string label, IEnumerable<IRepeatedAttributesCollection> collections, ViewModelAttributeListCreatorDelegate viewModelAttributeListCreator)
        {
            return InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(identifier, label, viewModelAttributeListCreator);
        }

        /// <summary>
        /// The listed tags that name the collection's count or index attribute, then every
        /// attribute of every group, labelled with its index.
        /// </summary>
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary, IEnumerable<string> tags)
        {
            var collection = attributeCollectionDictionary[indexTag];
            var items = tags.Select(tag => new[] { collection.CountAttribute, collection.IndexAttribute }.FirstOrDefault(attribute => attribute.Tag == tag))
                .Where(attribute => attribute != null)
                .Select(attribute => Create(attribute, attribute.DisplayName, 0))
                .ToList();
            for (var index = 0; index < collection.Groups.Count; index++)
            {
                items.AddRange(collection.Groups[index].Attributes.Select(attribute => Create(attribute, $"{attribute.DisplayName} [{index}]", 0)));
            }

            return items;
        }

        private IEnumerable<IViewModelAttribute> FromTags(IEnumerable<string> tags, Dictionary<string, IDriverAttribute> attributeDictionary, int row)
        {
            return tags.Where(attributeDictionary.ContainsKey).Select(tag => Create(attributeDictionary[tag], attributeDictionary[tag].DisplayName, row));
        }

        private IViewModelAttribute Create(IDriverAttribute attribute, string label, int row)
        {
            attribute.StateChecker.CheckState(_context, null, out var visible, out var enabled);
            return new ViewModelAttribute(attribute.Tag, label, attribute.ValueText, visible, enabled, row, Array.Empty<IViewModelAttribute>());
        }
    }
}

namespace NationalInstruments.InstrumentFramework.RFSigAn.Resources
{
    public static class Strings
    {
        public static string SpectrumDataNotSupported => "Spectrum data is not supported by this mode.";

        public static string PVT => "PvT";

        public static string PowerVsTime => "Power vs Time";

        public static string ModAcc => "ModAcc";

        public static string ModulationAccuracy => "Modulation Accuracy";

        public static string TraceLabel => "Power vs Time Trace";
    }
}

namespace NationalInstruments.InstrumentFramework.RFSigAn.ViewModels
{
    public enum AxisType
    {
        Linear,
        Logarithmic,
    }

    public enum PlotType
    {
        Line,
        Points,
    }
}
