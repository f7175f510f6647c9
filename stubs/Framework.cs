// Stand-in for the host application's framework core (NationalInstruments.InstrumentFramework,
// .Resources, .RFmx and .RFmx.Mode): the MEF export attributes through which the host discovers
// mode and measurement factories, the mode interfaces that the plug-in implements, and the
// driver operations that the host hands to attributes. The host itself cannot be had here.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.InstrMX;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>Notifications that an operation may add to; the plug-in only passes it on.</summary>
    public interface IInstrumentNotificationCollection
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Resources
{
    public static class Strings
    {
        public static string Symbols => "Symbols";

        public static string Dbm => "dBm";

        public static string Db => "dB";
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx
{
    public enum Units
    {
        None,
        Unitless,
        Hertz,
        Second,
        Seconds,
        Decibel,
        Decibels,
        Db,
        Dbm,
        DecibelMilliwatt,
        DbRelativeToWholeModRms,
        Percent,
        Percentage,
        Radians,
        Degrees,
        Symbol,
    }

    public enum AttributeAccess
    {
        Read,
        ReadOnly,
        ReadWrite,
        Get,
        Result,
        Configurable,
        OutputOnly,
        OutputAndMonitor,
    }

    public enum AttributeAccessBehavior
    {
        MonitorModeReadOnly,
    }

    /// <summary>The range that a coercible integer setting is kept within.</summary>
    public sealed class Range
    {
        public Range(long minimum, long maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public long Minimum { get; }

        public long Maximum { get; }

        public long Coerce(long value) => Math.Min(Maximum, Math.Max(Minimum, value));
    }

    /// <summary>What the host hands to attributes: the mode operations and the driver session.</summary>
    public interface IDriverOperations
    {
        IModeOperations ModeOperations { get; }

        RFmxInstrMX Session { get; }
    }

    public sealed class DriverOperations : IDriverOperations
    {
        public DriverOperations(IModeOperations modeOperations, RFmxInstrMX session)
        {
            ModeOperations = modeOperations;
            Session = session;
        }

        public IModeOperations ModeOperations { get; }

        public RFmxInstrMX Session { get; }
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.Mode
{
    public interface IModeOperations : IDisposable
    {
        RFmxInstrMXPersonalities PersonalityID { get; }

        string ActiveSignalName { get; }

        string CurrentResultName { get; }

        RFSigAn.Result CurrentResult { get; }

        bool CachedResultAvailable { get; }

        RFmxAttributeInfo LimitedConfigurationChangeAttributeInfo { get; }

        void Initialize(string signalName, RFmxInstrMX instrSession);

        void InitializeForMonitorMode(string signalName, RFSigAn.Result result, RFmxInstrMX instrSession);

        void ChangeSignalConfigurationName(string newSignalName, RFmxInstrMX instrSession);

        int EnableDefaultMeasurement();

        void AutoLevel(double measurementInterval, double measurementBandwidth);

        void ChangeResult(RFSigAn.Result newResult);

        IEnumerable<RFSigAn.Result> GetAllResults();

        int AbortMeasurements(string selectorString);

        int Commit(string selectorString);

        int WaitForMeasurementComplete(double timeout, IInstrumentNotificationCollection notificationCollection);

        int GetSelectorString(IDictionary<string, int> selectorStringDictionary, out string value, SelectorStringActionBuilder selectorStringActionBuilder = null);

        void GetSnapshotStringSpecifiers(IDictionary<string, int> selectorStringDictionary, ref string selectorString);

        int Initiate();

        void AnalyzeIQWaveform(ComplexWaveform<ComplexSingle> waveform);

        void AnalyzeSpectrumWaveform(Spectrum<float> spectrum);

        int ConfigureFrequencyStartStop(string selectorString, double startFrequency, double stopFrequency);

        int ResetAttribute(string selectorString, int identifier);

        int ImportGenerationConfiguration(string filePath);

        bool IsMeasurementDone();

        void GetSelectedPorts(out string selectedPorts);

        void SendSoftwareEdgeTrigger();
    }

    public interface IModeFactory
    {
        IDictionary<string, int> MeasurementEnabledAttributeIdentifiersByName { get; }

        bool IsCaptureRawIQDataSupported { get; }

        bool IsImportGenerationConfigurationFileSupported { get; }

        bool IsForceAllTracesEnabledSupported { get; }

        RFmxAttributeInfo SelectedPortAttributeInfo { get; }

        RFmxAttributeInfo DeembeddingFilePathAttributeInfo { get; }

        RFmxEnumAttributeInfo LimitedConfigurationChangeAttributeInfo { get; }

        IModeOperations CreateModeOperations();

        IEnumerable<IDriverAttribute> CreateModeAttributes(AttributeCreationInfo attributeCreationInfo);

        IEnumerable<IRepeatedAttributesCollection> CreateModeRepeatedAttributesCollections(IEnumerable<IDriverAttribute> modeAttributes);

        IModeSettingsPanel CreateSettingsPanel();

        IEnumerable<IDriverAttribute> GetAttributesThatOverrideDriverDefault(IDictionary<string, IDriverAttribute> modeAttributesByTag, IDictionary<string, IRepeatedAttributesCollection> modeRepeatedAttributesCollectionsByIndexTag);

        IEnumerable<IDriverAttribute> GetAttributesThatNeedToBeQueriedInErroredState(IDictionary<string, IDriverAttribute> modeAttributesByTag, IEnumerable<IDriverAttribute> attributes);

        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        IMarkerCollection CreateModeMarkerCollection();

        IEnumerable<IMeasurement> CreateMeasurements(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo);

        IEnumerable<string> GetSupportedMeasurements();
    }

    public interface IMeasurementFactory
    {
        string MeasurementName { get; }

        int MeasurementEnabledAttributeIdentifier { get; }

        IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo);
    }

    /// <summary>MEF metadata view of a measurement factory export.</summary>
    public interface IMeasurementFactoryInformation
    {
        string ModeName { get; }
    }

    /// <summary>MEF metadata view of a mode factory export.</summary>
    public interface IModeFactoryInformation
    {
        string ModeName { get; }

        string DisplayName { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportMeasurementFactoryAttribute : ExportAttribute, IMeasurementFactoryInformation
    {
        public ExportMeasurementFactoryAttribute(string measurementName, string modeName)
            : base(typeof(IMeasurementFactory))
        {
            MeasurementName = measurementName;
            ModeName = modeName;
        }

        public string MeasurementName { get; }

        public string ModeName { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportModeFactoryAttribute : ExportAttribute, IModeFactoryInformation
    {
        public ExportModeFactoryAttribute(string modeName, RFmxInstrMXPersonalities personality, string displayName, string shortName, string runtimePackageName, string runtimeRegistryLocation, string hostNamespace, double weight, bool isPreview)
            : base(typeof(IModeFactory))
        {
            ModeName = modeName;
            Personality = personality;
            DisplayName = displayName;
            ShortName = shortName;
            RuntimePackageName = runtimePackageName;
            RuntimeRegistryLocation = runtimeRegistryLocation;
            HostNamespace = hostNamespace;
            Weight = weight;
            IsPreview = isPreview;
        }

        public string ModeName { get; }

        public RFmxInstrMXPersonalities Personality { get; }

        public string DisplayName { get; }

        public string ShortName { get; }

        public string RuntimePackageName { get; }

        public string RuntimeRegistryLocation { get; }

        public string HostNamespace { get; }

        public double Weight { get; }

        public bool IsPreview { get; }
    }
}
