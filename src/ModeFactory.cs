using NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.InstrMX;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Implements the GSM mode factory.
    /// </summary>
    [ExportModeFactoryAttribute(
        "Gsm",
        RFmxInstrMXPersonalities.Gsm,
        "GSM",
        "GSM",
        PackageNameForGsmRuntime,
        RegistryLocationForGsmCRuntime,
        "NationalInstruments.InstrumentFramework.RFSigAn",
        Weight,
        false)]
    public sealed class ModeFactory : IModeFactory
    {
        /// <summary>
        /// The export attribute above reads these constants, so they must stay compile-time
        /// constants.
        /// </summary>
        private const string RegistryLocationForGsmCRuntime = @"RFmx\Gsm\C Runtime Support";
        private const string PackageNameForGsmRuntime = "ni-rfmx-gsm-c-runtime";
        /// <summary>
        /// This is passed as the Weight argument of the export attribute.
        /// </summary>
        private const double Weight = 10.0;

        /// <summary>
        /// This is built lazily on first read and then kept. Measurement factories imported after
        /// that first read are never added to it.
        /// </summary>
        private Dictionary<string, int> _measurementEnabledAttributeIdentifiersByName;

        /// <summary>
        /// Gets or sets an IEnumerable of Lazy of IMeasurementFactory and its corresponding metadata information.
        /// All the measurements classes that implement IMeasurementFactory and have ExportMeasurementFactoryAttribute
        /// will be found. This is an optional MEF import, so it's possible that it might not find anything.
        /// </summary>
        [ImportMany]
        public IEnumerable<Lazy<IMeasurementFactory, IMeasurementFactoryInformation>> MeasurementFactories { get; set; }

        /// <summary>
        /// Gets the measurement names, attribute identifiers, and attribute selector strings.
        /// </summary>
        public IDictionary<string, int> MeasurementEnabledAttributeIdentifiersByName
        {
            get
            {
                // This is not thread-safe. Two first reads at the same time could both build the
                // dictionary.
                if (_measurementEnabledAttributeIdentifiersByName is null)
                {
                    _measurementEnabledAttributeIdentifiersByName = new Dictionary<string, int>();
                    // Dictionary.Add throws if two Gsm factories report the same MeasurementName.
                    GetSupportedMeasurementFactories().ForEach(factory => { _measurementEnabledAttributeIdentifiersByName.Add(factory.Value.MeasurementName, factory.Value.MeasurementEnabledAttributeIdentifier); });
                }
                return _measurementEnabledAttributeIdentifiersByName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not this mode supports capturing RawIQ data from the device..
        /// </summary>
        public bool IsCaptureRawIQDataSupported => true;

        /// <summary>
        /// Gets a value indicating whether or not this mode supports importing signal generation configuration files.
        /// </summary>
        public bool IsImportGenerationConfigurationFileSupported => false;

        /// <summary>
        /// Gets a value indicating whether or not this mode supports disabling traces.
        /// </summary>
        public bool IsForceAllTracesEnabledSupported => true;

        /// <summary>
        /// Gets the attribute info of the SelectedPort attribute.
        /// </summary>
        public RFmxAttributeInfo SelectedPortAttributeInfo => new RFmxAttributeInfo(4198397, "GSMSignal", AttributeTag.SelectedPort.ToString());

        /// <summary>
        /// Gets the attribute info of the DeembeddingFilePath attribute.
        /// </summary>
        public RFmxAttributeInfo DeembeddingFilePathAttributeInfo => new RFmxAttributeInfo("GSMSignal", AttributeTag.DeembeddingFilePath.ToString());

        /// <summary>
        /// Gets the attribute info of the LimitedConfigurationChange attribute.
        /// </summary>
        public RFmxEnumAttributeInfo LimitedConfigurationChangeAttributeInfo => new RFmxEnumAttributeInfo(4247555,
                                                                                                                "GSMSignal",
                                                                                                                LimitedConfigurationChangeAttribute.LimitedConfigurationChangeAttributeTag,
                                                                                                                RFSigAn.Constants.DefaultLimitedConfigurationChangeAttributeSupportedEnumValuePairs);

        /// <inheritdoc/>
        public IModeOperations CreateModeOperations() => new ModeOperations(LimitedConfigurationChangeAttributeInfo);

        /// <inheritdoc/>
        public IEnumerable<IDriverAttribute> CreateModeAttributes(AttributeCreationInfo attributeCreationInfo)
        {
            return ModeAttributes.CreateModeAttributes(attributeCreationInfo);
        }

        /// <inheritdoc/>
        public IEnumerable<IRepeatedAttributesCollection> CreateModeRepeatedAttributesCollections(IEnumerable<IDriverAttribute> modeAttributes)
        {
            return ModeRepeatedAttributesCollections.CreateRepeatedAttributesCollections();
        }

        /// <summary>
        /// Creates the mode settings panel.
        /// </summary>
        /// <returns>
        /// The mode settings panel.
        /// </returns>
        public IModeSettingsPanel CreateSettingsPanel()
        {
            return new ModeSettingsPanel(SelectedPortAttributeInfo,
                                         DeembeddingFilePathAttributeInfo);
        }

        /// <inheritdoc/>
        public IEnumerable<IDriverAttribute> GetAttributesThatOverrideDriverDefault(IDictionary<string, IDriverAttribute> modeAttributesByTag,
                                                                                  IDictionary<string, IRepeatedAttributesCollection> modeRepeatedAttributesCollectionsByIndexTag)
        {
            return ModeAttributes.GetAttributesThatOverrideDriverDefault(modeAttributesByTag);
        }

        /// <inheritdoc/>
        public IEnumerable<IDriverAttribute> GetAttributesThatNeedToBeQueriedInErroredState(IDictionary<string, IDriverAttribute> modeAttributesByTag,
                                                                                  IEnumerable<IDriverAttribute> attributes)
        {
            return ModeAttributes.GetAttributesThatNeedTobeQueriedInErroredState(modeAttributesByTag, attributes);
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            return ModeAttributes.GetDataCaptureConfigurationAttributesTag();
        }

        /// <inheritdoc/>
        public IMarkerCollection CreateModeMarkerCollection()
        {
            return ModeMarkerCollection.CreateModeMarkerCollection();
        }

        /// <inheritdoc/>
        public IEnumerable<IMeasurement> CreateMeasurements(IEnumerable<IDriverAttribute> modeAttributes,
                                                           IMarkerCollection modeMarkerCollection,
                                                           AttributeCreationInfo attributeCreationInfo)
        {
            var _measurements = new List<IMeasurement>();
            // One measurement is created per matching factory on every call. Reading Value also
            // forces each Lazy factory to be created.
            foreach (var measurementFactory in GetSupportedMeasurementFactories())
            {
                _measurements.Add(measurementFactory.Value.CreateMeasurement(modeAttributes, modeMarkerCollection, attributeCreationInfo));
            }

            return _measurements;
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetSupportedMeasurements()
        {
            var measurements = new List<string>();
            GetSupportedMeasurementFactories().ForEach(factory => measurements.Add(factory.Value.MeasurementName));

            return measurements;
        }

        /// <summary>
        /// Only factories whose metadata ModeName is exactly "Gsm" count. The comparison is ordinal
        /// and case-sensitive, and it matches the first argument of the export attribute.
        /// MeasurementFactories must be set by MEF before this runs, or Where throws on null.
        /// </summary>
        private IEnumerable<Lazy<IMeasurementFactory, IMeasurementFactoryInformation>> GetSupportedMeasurementFactories()
        {
            return MeasurementFactories.Where(factory => factory.Metadata.ModeName.Equals("Gsm"));
        }
    }
}
