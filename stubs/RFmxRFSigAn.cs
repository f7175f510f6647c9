// Stand-in for the host application's RFmx signal-analyzer layer
// (NationalInstruments.InstrumentFramework.RFmx.RFSigAn): the attribute classes and their factory,
// state, units and range checkers, formatters, selector-string helpers, results and traces. An
// attribute writes and reads through the driver session by id at the selector string that the
// mode operations build from its selector dictionary; a converter or fetch delegate takes the
// place of the plain read. The host itself cannot be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.Plugin.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.ViewModels;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    [Flags]
    public enum UpdateBehavior
    {
        Unknown = 0,
        NoUpdate = 1 << 0,
        Immediate = 1 << 1,
        Immediately = 1 << 2,
        Resettable = 1 << 3,
        ConfigurePersists = 1 << 4,
        InvalidateConfigurationSignature = 1 << 5,
        IsConfigured = 1 << 6,
        OnDriverCall = 1 << 7,
        OnInitialization = 1 << 8,
        OnInitializationResults = 1 << 9,
        RefreshOnCreate = 1 << 10,
        RefreshBeforeSet = 1 << 11,
        RefreshOnGet = 1 << 12,
        UpdateAfterCommit = 1 << 13,
        UpdateBetweenConfigurations = 1 << 14,
        UpdateDuringAcquisition = 1 << 15,
        WhenRequiredByAcquisition = 1 << 16,
    }

    /// <summary>Trigger type values as the driver's trigger type property holds them.</summary>
    public enum RFmxTriggerType
    {
        None = 0,
        DigitalEdge = 1,
        IqPowerEdge = 2,
        Software = 3,
    }

    public enum InstrAttributeTag
    {
        FrequencyOffset,
        Trigger_Hysteresis,
    }

    public enum ResultType
    {
        DefaultResult,
        Result,
        Snapshot,
    }

    public enum DoubleFormattingMode
    {
        SignificantDigits,
        FixedFigures,
    }

    public interface IRFmxAttribute : IDriverAttribute
    {
    }

    public interface IAttributeDataConverter<T>
    {
        void SetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, T value);

        void GetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref T value);

        void GetDesiredAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref T value);
    }

    public interface IDeviceCapabilities
    {
    }

    public interface IStateChecker
    {
        void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled);

        IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes);

        bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities);
    }

    public interface IUnitsChecker
    {
        Units GetUnits(IEnumerable<IDriverAttribute> attributes);
    }

    public interface IRangeChecker<T>
    {
        bool IsInRange(T value);
    }

    public interface IDoubleFormatter
    {
        string Format(double value);
    }

    public interface ISelectorStringBuilder
    {
        IDictionary<string, int> SelectorDictionary { get; }

        string Build(IModeOperations modeOperations);
    }

    public interface ISelectorStringsBuilder
    {
        string[] Build(IModeOperations modeOperations);
    }

    public sealed class DefaultSelectorStringBuilder : ISelectorStringBuilder
    {
        public DefaultSelectorStringBuilder(IDictionary<string, int> selectorDictionary) => SelectorDictionary = selectorDictionary;

        public IDictionary<string, int> SelectorDictionary { get; }

        public string Build(IModeOperations modeOperations)
        {
            modeOperations.GetSelectorString(SelectorDictionary, out var selectorString);
            return selectorString;
        }
    }

    public sealed class SingleElementSelectorStringsBuilder : ISelectorStringsBuilder
    {
        private readonly DefaultSelectorStringBuilder _builder;

        public SingleElementSelectorStringsBuilder(IDictionary<string, int> selectorDictionary) => _builder = new DefaultSelectorStringBuilder(selectorDictionary);

        public string[] Build(IModeOperations modeOperations) => new[] { _builder.Build(modeOperations) };
    }

    /// <summary>Array values are kept as given.</summary>
    public sealed class NoCoercionStrategy
    {
    }

    public static class SelectorStringUtility
    {
        public static string BuildSignalString(string signalName)
        {
            return string.IsNullOrEmpty(signalName) ? string.Empty : "signal::" + signalName;
        }

        public static string AppendSelectorString(string selectorString, string appendString)
        {
            return string.IsNullOrEmpty(selectorString) ? appendString ?? string.Empty : string.IsNullOrEmpty(appendString) ? selectorString : selectorString + "/" + appendString;
        }

        public static string RemoveSignalSpecifierFromSelectorString(string selectorString)
        {
            return string.Join("/", (selectorString ?? string.Empty).Split('/').Where(part => part.Length > 0 && !part.StartsWith("signal::", StringComparison.Ordinal)));
        }
    }

    public class SelectorStringActionBuilder
    {
        public delegate void ModeSelectorStringBuilderDelegate(IModeOperations modeOperations, IDictionary<string, int> selectorStringDictionary, ref string selectorString);

        public List<ModeSelectorStringBuilderDelegate> ModeSelectorStringAppendActions { get; } = new List<ModeSelectorStringBuilderDelegate>();
    }

    public class Result
    {
        public Result(string resultName, ResultType resultType)
            : this(resultName, resultName, resultType)
        {
        }

        /// <summary>A result with the name it is shown under; for a snapshot, that is its snapshot name.</summary>
        public Result(string resultName, string displayName, ResultType resultType)
        {
            ResultName = resultName;
            DisplayName = displayName;
            ResultType = resultType;
        }

        public string ResultName { get; }

        public string DisplayName { get; }

        public string SnapshotResultName => DisplayName;

        public ResultType ResultType { get; }

        public bool IsSnapshot() => ResultType == ResultType.Snapshot;
    }

    public class RFmxAttributeInfo
    {
        public RFmxAttributeInfo(int id, string selectorName, string tag)
        {
            Id = id;
            SelectorName = selectorName;
            Tag = tag;
        }

        public RFmxAttributeInfo(string selectorName, string tag)
            : this(0, selectorName, tag)
        {
        }

        public int Id { get; }

        public string SelectorName { get; }

        public string Tag { get; }
    }

    public class RFmxEnumAttributeInfo : RFmxAttributeInfo
    {
        public RFmxEnumAttributeInfo(int id, string selectorName, string tag, IDictionary<long, string> displayValues)
            : base(id, selectorName, tag)
        {
            DisplayValues = displayValues;
        }

        public IDictionary<long, string> DisplayValues { get; }
    }

    public static class Constants
    {
        public static IDictionary<long, string> DefaultLimitedConfigurationChangeAttributeSupportedEnumValuePairs { get; } = new Dictionary<long, string>
        {
            { 0, "Disabled" },
            { 1, "No Change" },
            { 2, "Frequency" },
            { 3, "Reference Level" },
            { 4, "Frequency and Reference Level" },
        };
    }

    public static class AttributeUtility
    {
        public static IDriverAttribute GetAttributeFromTag(this IEnumerable<IDriverAttribute> attributes, string tag)
        {
            return attributes.FirstOrDefault(attribute => attribute?.Tag == tag);
        }

        public static IDriverAttribute GetAttributeFromTagAndSelectorString(this IEnumerable<IDriverAttribute> attributes, string tag, IDictionary<string, int> selectorDictionary)
        {
            return attributes.FirstOrDefault(attribute => attribute?.Tag == tag
                && attribute.SelectorDictionary.Count == selectorDictionary.Count
                && selectorDictionary.All(pair => attribute.SelectorDictionary.TryGetValue(pair.Key, out var value) && value == pair.Value));
        }

        internal static bool IsTrue(IEnumerable<IDriverAttribute> attributes, string tag) => attributes.GetAttributeFromTag(tag)?.Value is true;

        internal static long LongValue(IEnumerable<IDriverAttribute> attributes, string tag) => Convert.ToInt64(attributes.GetAttributeFromTag(tag)?.Value ?? 0L);
    }

    /// <summary>The base of every host attribute: identity, selector, state, value and driver I/O.</summary>
    public abstract class RFmxAttribute<T> : IRFmxAttribute
    {
        private T _currentValue;

        protected RFmxAttribute(AttributeAccess access, int id, ISelectorStringBuilder selectorStringBuilder, string displayName, string tag, string folderName, IStateChecker stateChecker, T defaultValue, IUnitsChecker unitsChecker)
        {
            Access = access;
            Id = id;
            SelectorStringBuilder = selectorStringBuilder;
            DisplayName = displayName;
            Tag = tag;
            FolderName = folderName;
            StateChecker = stateChecker;
            DefaultValue = defaultValue;
            UnitsChecker = unitsChecker;
            _currentValue = defaultValue;
        }

        public event EventHandler ValueChanged;

        public int Id { get; }

        public string Tag { get; }

        public string DisplayName { get; }

        public string FolderName { get; }

        public AttributeAccess Access { get; }

        public ISelectorStringBuilder SelectorStringBuilder { get; }

        public IDictionary<string, int> SelectorDictionary => SelectorStringBuilder?.SelectorDictionary ?? new Dictionary<string, int>();

        public IStateChecker StateChecker { get; }

        public IUnitsChecker UnitsChecker { get; }

        public T DefaultValue { get; }

        object IDriverAttribute.DefaultValue => DefaultValue;

        public IAttributeDataConverter<T> AttributeDataConverter { get; set; }

        public T CurrentValue
        {
            get => _currentValue;
            set
            {
                var coerced = Coerce(value);
                Assign(IsAllowed(coerced) ? coerced : throw new ArgumentException($"{DisplayName}: {coerced} is out of its range or values."));
            }
        }

        object IDriverAttribute.Value
        {
            get => CurrentValue;
            set => CurrentValue = ConvertValue(value);
        }

        public virtual string ValueText
        {
            get => Convert.ToString(CurrentValue, CultureInfo.InvariantCulture);
            set => CurrentValue = Parse(string.IsNullOrWhiteSpace(value) ? throw new ArgumentException($"{Tag}: the value is empty.") : value.Trim());
        }

        protected bool IsWritable => Access is AttributeAccess.ReadWrite or AttributeAccess.Configurable or AttributeAccess.OutputOnly or AttributeAccess.OutputAndMonitor;

        public virtual void Write(IDriverOperations driverOperations)
        {
            if (!IsWritable || (Id == 0 && AttributeDataConverter is null))
            {
                return;
            }

            var selectorString = SelectorStringBuilder.Build(driverOperations.ModeOperations);
            if (AttributeDataConverter != null)
            {
                AttributeDataConverter.SetAttributeValue(driverOperations, selectorString, Id, CurrentValue);
            }
            else
            {
                driverOperations.Session.SetAttribute(selectorString, Id, CurrentValue);
            }
        }

        public virtual void Update(IDriverOperations driverOperations)
        {
            if (Id == 0 && AttributeDataConverter is null)
            {
                return;
            }

            var selectorString = SelectorStringBuilder.Build(driverOperations.ModeOperations);
            var value = CurrentValue;
            if (AttributeDataConverter != null)
            {
                AttributeDataConverter.GetAttributeValue(driverOperations, selectorString, Id, ref value);
            }
            else
            {
                value = driverOperations.Session.TryGetAttribute(selectorString, Id, out var read) ? ConvertValue(read) : DefaultValue;
            }

            Assign(value);
        }

        protected virtual T Coerce(T value) => value;

        /// <summary>Whether a value may be set; a value read from the driver is not refused.</summary>
        protected virtual bool IsAllowed(T value) => true;

        protected virtual T Parse(string text) => ConvertValue(text);

        protected void Assign(T value)
        {
            if (!EqualityComparer<T>.Default.Equals(_currentValue, value))
            {
                _currentValue = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected static T ConvertValue(object value)
        {
            return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class DoubleAttribute : RFmxAttribute<double>, IDoubleAttribute
    {
        private readonly IRangeChecker<double> _rangeChecker;
        private readonly IDoubleFormatter _formatter;

        public DoubleAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, ISelectorStringBuilder selectorStringBuilder, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, bool immediatelyPropagateValues)
            : base(access, id, selectorStringBuilder, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker)
        {
            _rangeChecker = rangeChecker;
            _formatter = doubleFormatter;
        }

        public override string ValueText
        {
            get => _formatter.Format(CurrentValue);
            set => base.ValueText = value;
        }

        protected override bool IsAllowed(double value) => _rangeChecker.IsInRange(value);
    }

    public class DoubleArrayAttribute : RFmxAttribute<double[]>
    {
        private readonly IDoubleFormatter _formatter;

        public DoubleArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int id, ISelectorStringBuilder selectorStringBuilder, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double[] defaultValue, double defaultElementValue, NoCoercionStrategy coercionStrategy, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, int precision, DoubleFormattingMode formattingMode, bool immediatelyPropagateValues)
            : this(access, id, selectorStringBuilder, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, new PrecisionFormatter(precision, formattingMode))
        {
        }

        internal DoubleArrayAttribute(AttributeAccess access, int id, ISelectorStringBuilder selectorStringBuilder, string displayName, string tag, string folderName, IStateChecker stateChecker, double[] defaultValue, IUnitsChecker unitsChecker, IDoubleFormatter formatter)
            : base(access, id, selectorStringBuilder, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker)
        {
            _formatter = formatter;
        }

        public override string ValueText
        {
            get => "[" + string.Join(", ", (CurrentValue ?? Array.Empty<double>()).Select(_formatter.Format)) + "]";
            set => CurrentValue = value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(item => double.Parse(item, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    public class IntegerAttribute : RFmxAttribute<long>
    {
        private readonly IRangeChecker<long> _rangeChecker;
        private readonly Range _deviceRange;

        internal IntegerAttribute(AttributeAccess access, int id, IDictionary<string, int> selectorDictionary, string displayName, string tag, string folderName, IStateChecker stateChecker, long defaultValue, IUnitsChecker unitsChecker, IRangeChecker<long> rangeChecker, Range deviceRange)
            : base(access, id, new DefaultSelectorStringBuilder(selectorDictionary), displayName, tag, folderName, stateChecker, defaultValue, unitsChecker)
        {
            _rangeChecker = rangeChecker;
            _deviceRange = deviceRange;
        }

        /// <summary>A coercible attribute keeps its value within its device range.</summary>
        protected override long Coerce(long value) => _deviceRange?.Coerce(value) ?? value;

        protected override bool IsAllowed(long value) => _rangeChecker?.IsInRange(value) ?? true;
    }

    public class EnumAttribute<T> : RFmxAttribute<T>, IEnumAttribute<T>
    {
        private readonly bool _isValueSettable;

        internal EnumAttribute(AttributeAccess access, int id, IDictionary<string, int> selectorDictionary, string displayName, string tag, string folderName, IStateChecker stateChecker, IDictionary<T, string> displayValues, T defaultValue, bool isValueSettable)
            : base(access, id, new DefaultSelectorStringBuilder(selectorDictionary), displayName, tag, folderName, stateChecker, defaultValue, null)
        {
            DisplayValues = displayValues;
            _isValueSettable = isValueSettable;
        }

        public IDictionary<T, string> DisplayValues { get; }

        public override string ValueText
        {
            get => DisplayValues.TryGetValue(CurrentValue, out var name) ? name : base.ValueText;
            set => base.ValueText = value;
        }

        protected override T Parse(string text)
        {
            var match = DisplayValues.FirstOrDefault(pair => pair.Value == text);
            return match.Value == text ? match.Key : base.Parse(text);
        }

        /// <summary>Only a display value may be set, unless the attribute takes any value.</summary>
        protected override bool IsAllowed(T value) => _isValueSettable || DisplayValues.ContainsKey(value);
    }

    public class BooleanAttribute : RFmxAttribute<bool>, IBooleanAttribute
    {
        internal BooleanAttribute(AttributeAccess access, int id, IDictionary<string, int> selectorDictionary, string displayName, string tag, string folderName, IStateChecker stateChecker, bool defaultValue)
            : base(access, id, new DefaultSelectorStringBuilder(selectorDictionary), displayName, tag, folderName, stateChecker, defaultValue, null)
        {
        }
    }

    public class StringAttribute : RFmxAttribute<string>
    {
        internal StringAttribute(AttributeAccess access, int id, IDictionary<string, int> selectorDictionary, string displayName, string tag, string folderName, IStateChecker stateChecker, string defaultValue)
            : base(access, id, new DefaultSelectorStringBuilder(selectorDictionary), displayName, tag, folderName, stateChecker, defaultValue, null)
        {
        }
    }

    public interface IWaveformAttribute
    {
        int PointCount { get; }
    }

    /// <summary>A trace waveform: read through its fetch delegate, never written.</summary>
    public class WaveformAttribute<T> : RFmxAttribute<T>, IWaveformAttribute
    {
        private readonly Func<IDriverOperations, string, T> _fetch;
        private readonly Func<T, int> _pointCount;

        internal WaveformAttribute(int id, IDictionary<string, int> selectorDictionary, string displayName, string tag, string folderName, IStateChecker stateChecker, IUnitsChecker unitsChecker, Func<IDriverOperations, string, T> fetch, Func<T, int> pointCount)
            : base(AttributeAccess.ReadOnly, id, new DefaultSelectorStringBuilder(selectorDictionary), displayName, tag, folderName, stateChecker, default, unitsChecker)
        {
            _fetch = fetch;
            _pointCount = pointCount;
        }

        public int PointCount => CurrentValue is null ? 0 : _pointCount(CurrentValue);

        public override string ValueText
        {
            get => $"{PointCount} points";
            set => throw new InvalidOperationException($"{DisplayName} is a trace and takes no value.");
        }

        public override void Update(IDriverOperations driverOperations)
        {
            Assign(_fetch(driverOperations, SelectorStringBuilder.Build(driverOperations.ModeOperations)));
        }
    }

    /// <summary>Runs an action, such as the auto-level button.</summary>
    public sealed class ActionAttribute : RFmxAttribute<bool>
    {
        private readonly Action _action;

        internal ActionAttribute(string tag, string displayName, Action action)
            : base(AttributeAccess.Configurable, 0, null, displayName, tag, string.Empty, new DefaultStateChecker(), false, null)
        {
            _action = action;
        }

        public void Invoke() => _action();
    }

    /// <summary>When set, the host runs auto level over the measurement interval on the next write.</summary>
    public sealed class AutoLevelAttribute : BooleanAttribute
    {
        private readonly IDoubleAttribute _measurementInterval;

        internal AutoLevelAttribute(string tag, IStateChecker stateChecker, IDoubleAttribute measurementInterval)
            : base(AttributeAccess.Configurable, 0, new Dictionary<string, int>(), "Auto Level", tag, string.Empty, stateChecker, false)
        {
            _measurementInterval = measurementInterval;
        }

        public override void Write(IDriverOperations driverOperations)
        {
            if (CurrentValue)
            {
                driverOperations.ModeOperations.AutoLevel(_measurementInterval.CurrentValue, 0);
                CurrentValue = false;
            }
        }
    }

    public sealed class ForceTriggerAttribute : BooleanAttribute
    {
        public const string ForceTriggerAttributeTag = "ForceTrigger";

        public ForceTriggerAttribute(string triggerTypeTag)
            : base(AttributeAccess.Configurable, 0, new Dictionary<string, int>(), "Force Trigger", ForceTriggerAttributeTag, string.Empty, new TriggerEnabledStateChecker(triggerTypeTag), false)
        {
        }
    }

    public static class LimitedConfigurationChangeAttribute
    {
        public const string LimitedConfigurationChangeAttributeTag = "Advanced_LimitedConfigurationChange";
    }

    /// <summary>Reads a per-offset setting of a repeated collection as one array.</summary>
    internal sealed class RepeatedToArrayConverter : IAttributeDataConverter<double[]>
    {
        private readonly IDictionary<string, int> _selectorDictionary;
        private readonly string _repeatedSelectorName;
        private readonly int _countAttributeId;
        private readonly IDictionary<string, int> _countSelectorDictionary;

        public RepeatedToArrayConverter(IDictionary<string, int> selectorDictionary, string repeatedSelectorName, int countAttributeId, IDictionary<string, int> countSelectorDictionary)
        {
            _selectorDictionary = selectorDictionary;
            _repeatedSelectorName = repeatedSelectorName;
            _countAttributeId = countAttributeId;
            _countSelectorDictionary = countSelectorDictionary;
        }

        public void SetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, double[] value)
        {
            driverOperations.Session.SetAttribute(new DefaultSelectorStringBuilder(_countSelectorDictionary).Build(driverOperations.ModeOperations), _countAttributeId, (long)value.Length);
            for (var index = 0; index < value.Length; index++)
            {
                driverOperations.Session.SetAttribute(ElementSelector(driverOperations, index), attributeID, value[index]);
            }
        }

        public void GetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double[] value)
        {
            var countSelector = new DefaultSelectorStringBuilder(_countSelectorDictionary).Build(driverOperations.ModeOperations);
            var count = driverOperations.Session.TryGetAttribute(countSelector, _countAttributeId, out var read) ? Convert.ToInt32(read) : 0;
            var values = new double[Math.Max(0, count)];
            for (var index = 0; index < values.Length; index++)
            {
                values[index] = driverOperations.Session.TryGetAttribute(ElementSelector(driverOperations, index), attributeID, out var element) ? Convert.ToDouble(element) : double.NaN;
            }

            value = values;
        }

        public void GetDesiredAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double[] value)
        {
            GetAttributeValue(driverOperations, selectorString, attributeID, ref value);
        }

        private string ElementSelector(IDriverOperations driverOperations, int index)
        {
            var dictionary = new Dictionary<string, int>(_selectorDictionary) { [_repeatedSelectorName] = index };
            return new DefaultSelectorStringBuilder(dictionary).Build(driverOperations.ModeOperations);
        }
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Internal;

    /// <summary>The host's attribute factory; the plug-in's own factory derives from it.</summary>
    public class AttributeFactory
    {
        private const double FetchTimeout = 10.0;

        protected AttributeFactory()
        {
        }

        public delegate int FetchAnalogWaveformDelegate(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> waveform);

        public delegate int FetchComplexTraceArrayDelegate(IDriverOperations driverOperations, string[] selectorStrings, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> waveforms);

        public delegate int FetchPointTraceDelegate(IDriverOperations driverOperations, string selectorString, double timeout, ref PointWaveform waveform);

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, bool immediatelyPropagateValues)
        {
            return new DoubleAttribute(accessBehavior, updateBehavior, id, new DefaultSelectorStringBuilder(signalNameDictionary), remapLegacyAttribute, isLockable, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, rangeChecker, doubleFormatter, immediatelyPropagateValues);
        }

        public static IRFmxAttribute CreateDoubleAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, int precision, DoubleFormattingMode formattingMode, bool immediatelyPropagateValues)
        {
            return CreateDoubleAttribute(accessBehavior, updateBehavior, id, signalNameDictionary, remapLegacyAttribute, isLockable, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, rangeChecker, new PrecisionFormatter(precision, formattingMode), immediatelyPropagateValues);
        }

        public static IRFmxAttribute CreateFloatAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double defaultValue, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, bool immediatelyPropagateValues)
        {
            return CreateDoubleAttribute(accessBehavior, updateBehavior, id, signalNameDictionary, remapLegacyAttribute, isLockable, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, rangeChecker, doubleFormatter, immediatelyPropagateValues);
        }

        public static IRFmxAttribute CreateStringAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, string defaultValue, bool immediatelyPropagateValues)
        {
            return new StringAttribute(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateBooleanAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, bool defaultValue, bool immediatelyPropagateValues)
        {
            return new BooleanAttribute(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, defaultValue);
        }

        public static IRFmxAttribute CreateBooleanEnumAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, bool defaultValue, bool immediatelyPropagateValues)
        {
            return new BooleanAttribute(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, defaultValue);
        }

        /// <summary>A measurement's enabled switch; a measurement starts disabled until the host enables it.</summary>
        public static IRFmxAttribute CreateMeasurementEnabledAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int measurementEnabledAttributeIdentifier, int allTracesId, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, bool immediatelyPropagateValues)
        {
            return new BooleanAttribute(accessBehavior, measurementEnabledAttributeIdentifier, signalNameDictionary, displayName, tag, folderName, stateChecker, false);
        }

        public static IRFmxAttribute CreateIntegerAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool isGlobal, bool isPrivate, string displayName, string tag, string folderName, IStateChecker stateChecker, long defaultValue, IUnitsChecker unitsChecker, IRangeChecker<long> rangeChecker, bool isInUse)
        {
            return new IntegerAttribute(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, rangeChecker, null);
        }

        public static IRFmxAttribute CreateIntegerCoercibleAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool isGlobal, bool isPrivate, string displayName, string tag, string folderName, IStateChecker stateChecker, long defaultValue, IUnitsChecker unitsChecker, Range deviceRangeChecker, bool isInUse)
        {
            return new IntegerAttribute(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, null, deviceRangeChecker);
        }

        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool isGlobal, bool isPrivate, string displayName, string tag, string folderName, IStateChecker stateChecker, IDictionary<T, string> displayValues, T defaultValue, bool isInUse, bool isPrivateData)
        {
            return new EnumAttribute<T>(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, displayValues, defaultValue, false);
        }

        /// <summary>An enum attribute that is read-only in monitor mode; here it is read-only.</summary>
        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccessBehavior accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool isGlobal, bool isPrivate, string displayName, string tag, string folderName, IStateChecker stateChecker, IDictionary<T, string> displayValues, T defaultValue, bool isInUse, bool isPrivateData)
        {
            return new EnumAttribute<T>(AttributeAccess.ReadOnly, id, signalNameDictionary, displayName, tag, folderName, stateChecker, displayValues, defaultValue, false);
        }

        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, Dictionary<T, string> displayValues, T defaultValue, bool immediatelyPropagateValues = false, bool isValueSettable = false)
        {
            return new EnumAttribute<T>(accessBehavior, id, signalNameDictionary, displayName, tag, folderName, stateChecker, displayValues, defaultValue, isValueSettable);
        }

        public static IRFmxAttribute CreateFloatRepeatedToDoubleArrayAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, bool isLockable, string displayName, string tag, string folderName, IStateChecker stateChecker, double[] defaultValue, double defaultElementValue, IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, string repeatedSelectorName, int countAttributeId, IDictionary<string, int> countSelectorDictionary, bool immediatelyPropagateValues)
        {
            return new DoubleArrayAttribute(accessBehavior, id, new DefaultSelectorStringBuilder(signalNameDictionary), displayName, tag, folderName, stateChecker, defaultValue, unitsChecker, doubleFormatter)
            {
                AttributeDataConverter = new RepeatedToArrayConverter(signalNameDictionary, repeatedSelectorName, countAttributeId, countSelectorDictionary),
            };
        }

        public static IRFmxAttribute CreateFloatWaveformAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, string displayName, string tag, string folderName, IStateChecker stateChecker, FetchAnalogWaveformDelegate fetchAnalogWaveform, IUnitsChecker unitsChecker, Units xUnits, double defaultValue)
        {
            return new WaveformAttribute<AnalogWaveform<float>>(id, signalNameDictionary, displayName, tag, folderName, stateChecker, unitsChecker,
                (driverOperations, selectorString) =>
                {
                    AnalogWaveform<float> waveform = null;
                    fetchAnalogWaveform(driverOperations, selectorString, FetchTimeout, ref waveform);
                    return waveform;
                },
                waveform => waveform.Samples.Length);
        }

        public static IRFmxAttribute CreateComplexSingleArrayAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, string displayName, string tag, string folderName, IStateChecker stateChecker, ISelectorStringsBuilder selectorStringsBuilder, FetchComplexTraceArrayDelegate fetchComplexTraceArray, IUnitsChecker unitsChecker, IEnumerable<string> labels)
        {
            return new WaveformAttribute<IEnumerable<GenericWaveform<ComplexSingle>>>(id, signalNameDictionary, displayName, tag, folderName, stateChecker, unitsChecker,
                (driverOperations, selectorString) =>
                {
                    fetchComplexTraceArray(driverOperations, selectorStringsBuilder.Build(driverOperations.ModeOperations), FetchTimeout, out var waveforms);
                    return waveforms.ToList();
                },
                waveforms => waveforms.Sum(waveform => waveform.Data.Length));
        }

        public static IRFmxAttribute CreatePointWaveformAttribute(AttributeAccess accessBehavior, UpdateBehavior updateBehavior, int id, IDictionary<string, int> signalNameDictionary, bool remapLegacyAttribute, string displayName, string tag, string folderName, IStateChecker stateChecker, FetchPointTraceDelegate fetchPointTrace, Units xUnits, IUnitsChecker unitsChecker)
        {
            return new WaveformAttribute<PointWaveform>(id, signalNameDictionary, displayName, tag, folderName, stateChecker, unitsChecker,
                (driverOperations, selectorString) =>
                {
                    PointWaveform waveform = null;
                    fetchPointTrace(driverOperations, selectorString, FetchTimeout, ref waveform);
                    return waveform;
                },
                waveform => waveform.Points.Length);
        }

        /// <summary>The reference level read back in dBm from the reference level property.</summary>
        public static IRFmxAttribute CreateReferenceLevelInDbmUnitAttribute(IDictionary<string, int> signalNameDictionary, string tag, string folderName, int referenceLevelId)
        {
            return new DoubleAttribute(AttributeAccess.Read, UpdateBehavior.Immediate, referenceLevelId, new DefaultSelectorStringBuilder(signalNameDictionary), false, false, "Reference Level (dBm)", tag, folderName, new DefaultStateChecker(), 0, new DefaultMetricUnitsChecker(Units.Dbm), new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new PowerLevelFormatter(), true);
        }

        public static IRFmxAttribute CreateTriggerTypeAttribute(int id, IDictionary<string, int> signalNameDictionary, string tag, string folderName, long defaultValue, int trigger_PFITerminal_ExportedDigitalEdgeStartTriggerOutputTerminal, int trigger_PFITerminal_ExportedIQPowerEdgeTriggerOutputTerminal)
        {
            var displayValues = new Dictionary<long, string>
            {
                { (long)RFmxTriggerType.None, "None" },
                { (long)RFmxTriggerType.DigitalEdge, "Digital Edge" },
                { (long)RFmxTriggerType.IqPowerEdge, "IQ Power Edge" },
                { (long)RFmxTriggerType.Software, "Software" },
            };
            return new EnumAttribute<long>(AttributeAccess.Configurable, id, signalNameDictionary, "Trigger Type", tag, folderName, new DefaultStateChecker(), displayValues, defaultValue, false);
        }

        /// <summary>A host-side setting: the interval that auto level measures over.</summary>
        public static DoubleAttribute CreateAutoLevelMeasurementIntervalAttribute(IDictionary<string, int> signalNameDictionary, string tag, double defaultValue, IRangeChecker<double> rangeChecker)
        {
            return new DoubleAttribute(AttributeAccess.Configurable, UpdateBehavior.NoUpdate, 0, new DefaultSelectorStringBuilder(signalNameDictionary), false, false, "Measurement Interval", tag, string.Empty, new DefaultStateChecker(), defaultValue, new DefaultMetricUnitsChecker(Units.Seconds), rangeChecker, new SecondsFormatter(), true);
        }

        public static IRFmxAttribute CreateAutoLevelAttribute(string tag, IStateChecker stateChecker, IDoubleAttribute measurementIntervalAttribute)
        {
            return new AutoLevelAttribute(tag, stateChecker, measurementIntervalAttribute);
        }

        public static IRFmxAttribute CreateAutoLevelActionAttribute(string tag, Action action)
        {
            return new ActionAttribute(tag, "Auto Level", action);
        }
    }

    public abstract class BaseEnabledStateChecker : IStateChecker
    {
        public virtual void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            visible = true;
            enabled = true;
        }

        public virtual IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            return Enumerable.Empty<IDriverAttribute>();
        }

        public virtual bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities)
        {
            return false;
        }
    }

    public sealed class DefaultStateChecker : BaseEnabledStateChecker
    {
    }

    /// <summary>Enabled, and visible while its condition on the attributes holds.</summary>
    public abstract class PredicateStateChecker : BaseEnabledStateChecker
    {
        private readonly Func<IEnumerable<IDriverAttribute>, bool> _visible;

        protected PredicateStateChecker(Func<IEnumerable<IDriverAttribute>, bool> visible) => _visible = visible;

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            enabled = true;
            visible = _visible(attributes);
        }
    }

    /// <summary>A result shows while its measurement is enabled.</summary>
    public sealed class MeasurementResultStateChecker : PredicateStateChecker
    {
        public MeasurementResultStateChecker(string measurementEnabledTag)
            : base(attributes => AttributeUtility.IsTrue(attributes, measurementEnabledTag))
        {
        }
    }

    /// <summary>A trace shows while its measurement and the measurement's traces are enabled.</summary>
    public sealed class MeasurementTraceStateChecker : PredicateStateChecker
    {
        public MeasurementTraceStateChecker(string measurementEnabledTag, string allTracesEnabledTag)
            : base(attributes => AttributeUtility.IsTrue(attributes, measurementEnabledTag) && AttributeUtility.IsTrue(attributes, allTracesEnabledTag))
        {
        }
    }

    /// <summary>Visible and enabled where all of its checkers say so.</summary>
    public sealed class VisibilityStateChecker : BaseEnabledStateChecker
    {
        private readonly IReadOnlyList<IStateChecker> _stateCheckers;

        public VisibilityStateChecker(IEnumerable<IStateChecker> stateCheckers) => _stateCheckers = stateCheckers.ToList();

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            visible = true;
            enabled = true;
            foreach (var stateChecker in _stateCheckers)
            {
                stateChecker.CheckState(attributes, deviceCapabilities, out var childVisible, out var childEnabled);
                visible &= childVisible;
                enabled &= childEnabled;
            }
        }

        public override IEnumerable<IDriverAttribute> GetAttributesCausingVisibilityChange(IEnumerable<IDriverAttribute> attributes)
        {
            return _stateCheckers.SelectMany(stateChecker => stateChecker.GetAttributesCausingVisibilityChange(attributes)).Distinct().ToList();
        }

        public override bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities)
        {
            return _stateCheckers.Any(stateChecker => stateChecker.CheckForConfigure(currentAttribute, attributes, changedAttributes, deviceCapabilities));
        }
    }

    /// <summary>Visible while the count attribute is above zero.</summary>
    public sealed class CountAttributeBasedVisibilityStateChecker : PredicateStateChecker
    {
        public CountAttributeBasedVisibilityStateChecker(string countAttributeTag)
            : base(attributes => AttributeUtility.LongValue(attributes, countAttributeTag) > 0)
        {
        }
    }

    /// <summary>Visible while the automatic setting that it depends on is off.</summary>
    public sealed class AutoAttributeBasedVisibilityStateChecker : PredicateStateChecker
    {
        public AutoAttributeBasedVisibilityStateChecker(string autoAttributeTag)
            : base(attributes => !AttributeUtility.IsTrue(attributes, autoAttributeTag))
        {
        }
    }

    /// <summary>Visible while the trigger type is not None.</summary>
    public sealed class TriggerEnabledStateChecker : PredicateStateChecker
    {
        public TriggerEnabledStateChecker(string triggerTypeTag)
            : base(attributes => AttributeUtility.LongValue(attributes, triggerTypeTag) != (long)RFmxTriggerType.None)
        {
        }
    }

    public sealed class SpectralNoiseCompensationStateChecker : BaseEnabledStateChecker
    {
    }

    public sealed class DefaultMetricUnitsChecker : IUnitsChecker
    {
        private readonly Units _units;

        public DefaultMetricUnitsChecker(Units units) => _units = units;

        /// <summary>Units per another unit (dB per symbol); the value carries the first.</summary>
        public DefaultMetricUnitsChecker(Units units, Units perUnits) => _units = units;

        public Units GetUnits(IEnumerable<IDriverAttribute> attributes) => _units;
    }

    public sealed class DefaultDoubleRangeChecker : IRangeChecker<double>
    {
        private readonly double _minimum;
        private readonly double _maximum;

        public DefaultDoubleRangeChecker(double minimum, double maximum)
        {
            _minimum = minimum;
            _maximum = maximum;
        }

        public bool IsInRange(double value) => value >= _minimum && value <= _maximum;
    }

    public sealed class DefaultIntegerRangeChecker : IRangeChecker<long>
    {
        private readonly long _minimum;
        private readonly long _maximum;

        public DefaultIntegerRangeChecker(long minimum, long maximum)
        {
            _minimum = minimum;
            _maximum = maximum;
        }

        public bool IsInRange(long value) => value >= _minimum && value <= _maximum;
    }

    public sealed class FrequencyFormatter : IDoubleFormatter
    {
        public string Format(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    public sealed class LogUnitsFormatter : IDoubleFormatter
    {
        public string Format(double value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public sealed class PercentageFormatter : IDoubleFormatter
    {
        public string Format(double value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public sealed class SecondsFormatter : IDoubleFormatter
    {
        public string Format(double value) => value.ToString("G6", CultureInfo.InvariantCulture);
    }

    internal sealed class PrecisionFormatter : IDoubleFormatter
    {
        private readonly string _format;

        public PrecisionFormatter(int precision, DoubleFormattingMode formattingMode)
        {
            _format = (formattingMode == DoubleFormattingMode.FixedFigures ? "F" : "G") + precision;
        }

        public string Format(double value) => value.ToString(_format, CultureInfo.InvariantCulture);
    }

    public static class NumericValueFormatterFactory
    {
        public static IDoubleFormatter CreateFrequencyValueFormatter() => new FrequencyFormatter();
    }

    /// <summary>Headings and the result tags under each, in order.</summary>
    public abstract class BaseMeasurementResultsFormatter
    {
        public abstract IReadOnlyDictionary<string, IEnumerable<string>> GetResultGroupings();
    }

    /// <summary>
    /// A trace: its waveform attributes, label and signal name. An update fetches the waveforms
    /// that are visible while the attributes that the trace's availability rests on are true.
    /// </summary>
    public sealed class Trace : ITrace, IResult
    {
        private readonly IReadOnlyList<IDriverAttribute> _availabilityAttributes;

        internal Trace(IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> availabilityAttributes, string label, string signalName, string unitsLabel, IDriverAttribute referenceLevelAttribute)
        {
            Attributes = attributes.ToList();
            _availabilityAttributes = availabilityAttributes.ToList();
            Label = label;
            SignalName = signalName;
            UnitsLabel = unitsLabel;
            ReferenceLevelAttribute = referenceLevelAttribute;
        }

        public string Label { get; }

        public string SignalName { get; }

        public string UnitsLabel { get; }

        public IReadOnlyList<IDriverAttribute> Attributes { get; }

        public IDriverAttribute ReferenceLevelAttribute { get; }

        public bool Available { get; private set; }

        public void Update(IDriverOperations driverOperations, IEnumerable<IDriverAttribute> context)
        {
            var attributes = context.ToList();
            ReferenceLevelAttribute?.Update(driverOperations);
            Available = _availabilityAttributes.All(attribute => attribute?.Value is true);
            foreach (var attribute in Attributes)
            {
                attribute.StateChecker.CheckState(attributes, null, out var visible, out _);
                if (Available && visible)
                {
                    attribute.Update(driverOperations);
                }

                Available &= visible && attribute is IWaveformAttribute waveform && waveform.PointCount > 0;
            }
        }
    }

    public static class TraceFactory
    {
        public static ITrace CreatePvtTrace(IEnumerable<IDriverAttribute> attributes, IDriverAttribute referenceLevelAttribute, IEnumerable<IDriverAttribute> attributesDeterminingTraceAvailability, string label, string signalName)
        {
            return new Trace(attributes, attributesDeterminingTraceAvailability, label, signalName, Resources.Strings.Dbm, referenceLevelAttribute);
        }

        public static ITrace CreateConstellationTrace(IDriverAttribute attribute, IEnumerable<IDriverAttribute> attributesDeterminingTraceAvailability, string label, string signalName)
        {
            return new Trace(new[] { attribute }, attributesDeterminingTraceAvailability, label, signalName, string.Empty, null);
        }

        public static ITrace CreateModAccTrace(IDriverAttribute attribute, IEnumerable<IDriverAttribute> attributesDeterminingTraceAvailability, string xLabel, string label, string signalName, AxisType axisType, PlotType plotType)
        {
            return new Trace(new[] { attribute }, attributesDeterminingTraceAvailability, label, signalName, xLabel, null);
        }

        public static ITrace CreateOrfsTrace(IDriverAttribute attribute, IEnumerable<IDriverAttribute> attributesDeterminingTraceAvailability, Units units, string unitsLabel, string label, string signalName)
        {
            return new Trace(new[] { attribute }, attributesDeterminingTraceAvailability, label, signalName, unitsLabel, null);
        }
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Internal
{
    /// <summary>Visible while the trigger type equals the given type.</summary>
    public sealed class TriggerTypeStateChecker : PredicateStateChecker
    {
        public TriggerTypeStateChecker(string triggerTypeTag, RFmxTriggerType triggerType)
            : base(attributes => AttributeUtility.LongValue(attributes, triggerTypeTag) == (long)triggerType)
        {
        }
    }

    /// <summary>As its trigger checker, and enabled only while the automatic quiet time is off.</summary>
    public sealed class MinQuietTimeStateChecker : BaseEnabledStateChecker
    {
        private readonly string _modeTag;
        private readonly IStateChecker _triggerStateChecker;

        public MinQuietTimeStateChecker(string modeTag, IStateChecker triggerStateChecker)
        {
            _modeTag = modeTag;
            _triggerStateChecker = triggerStateChecker;
        }

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            _triggerStateChecker.CheckState(attributes, deviceCapabilities, out visible, out enabled);
            enabled &= !AttributeUtility.IsTrue(attributes, _modeTag);
        }
    }

    public sealed class ReferenceLevelHeadroomStateChecker : BaseEnabledStateChecker
    {
    }

    /// <summary>Visible while the repeated collection holds a single instance.</summary>
    public sealed class SingleRepeatedCollectionStateChecker : PredicateStateChecker
    {
        public SingleRepeatedCollectionStateChecker(string countAttributeTag)
            : base(attributes => AttributeUtility.LongValue(attributes, countAttributeTag) == 1)
        {
        }
    }

    public sealed class ReferenceLevelUnitsChecker : IUnitsChecker
    {
        public Units GetUnits(IEnumerable<IDriverAttribute> attributes) => Units.Dbm;
    }

    /// <summary>dB for a relative trigger level (0), dBm for an absolute one.</summary>
    public sealed class LevelTypeUnitsChecker : IUnitsChecker
    {
        private readonly string _levelTypeTag;

        public LevelTypeUnitsChecker(string levelTypeTag) => _levelTypeTag = levelTypeTag;

        public Units GetUnits(IEnumerable<IDriverAttribute> attributes) => AttributeUtility.LongValue(attributes, _levelTypeTag) == 0 ? Units.Decibel : Units.Dbm;
    }

    public sealed class PowerLevelFormatter : IDoubleFormatter
    {
        public string Format(double value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
