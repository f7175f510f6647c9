/*
 * Describes the ORFS measurement to the surrounding GSM framework by overriding BaseMeasurement
 * hooks. It hands the building of attributes, results, repeated attribute collections and traces
 * to static factory classes. CreateAttributes is the only code here that sets the enabled
 * attribute, so MeasurementEnabledAttribute returns null until it has run. Data-capture
 * configuration is keyed by three attribute tag names, and result tables come from the default
 * grouping with an ORFS-specific formatter.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;
using System.Linq;
namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    internal sealed class Measurement : BaseMeasurement
    {
        /// <summary>
        /// Tags whose settings affect data capture, exposed as strings through
        /// GetDataCaptureConfigurationAttributesTag.
        /// </summary>
        private static readonly AttributeTag[] _attributesForDataCaptureConfiguration = new AttributeTag[]
        {
            AttributeTag.ORFS_Averaging_Enabled,
            AttributeTag.ORFS_Averaging_Count,
            AttributeTag.ORFS_MeasurementType
        };

        private static readonly AttributeTag[] _modulationArrayResultsAttributeTags = new AttributeTag[]
        {
            AttributeTag.ORFS_Results_Modulation_LowerAbsolutePower,
            AttributeTag.ORFS_Results_Modulation_LowerRelativePower,
            AttributeTag.ORFS_Results_Modulation_UpperAbsolutePower,
            AttributeTag.ORFS_Results_Modulation_UpperRelativePower
        };

        private static readonly AttributeTag[] _switchingArrayResultsAttributeTags = new AttributeTag[]
        {
            AttributeTag.ORFS_Results_Switching_LowerAbsolutePower,
            AttributeTag.ORFS_Results_Switching_LowerRelativePower,
            AttributeTag.ORFS_Results_Switching_UpperAbsolutePower,
            AttributeTag.ORFS_Results_Switching_UpperRelativePower
        };

        private readonly IMeasurementSettingsPanel _settingsPanel;
        /// <summary>
        /// Tag name used to find the enabled attribute in the list CreateAttributes builds. It must
        /// stay in step with the tag string MeasurementAttributes gives that attribute, which is
        /// built the same way.
        /// </summary>
        private readonly string _measurementEnabledTag = AttributeTag.ORFS_MeasurementEnabled.ToString();

        /// <summary>
        /// Stays null until CreateAttributes has run.
        /// </summary>
        private IDriverAttribute _measurementEnabledAttribute;

        public Measurement(
                    IEnumerable<IDriverAttribute> modeAttributes,
                    IMarkerCollection modeMarkerCollection,
                    AttributeCreationInfo attributeCreationInfo)
                    : base(modeAttributes, modeMarkerCollection, attributeCreationInfo)
        {
            // One panel per measurement instance, so SettingsPanel always returns the same object.
            _settingsPanel = new SettingsPanel();
        }

        public static string MeasurementName => Strings.OutputRadioFrequencySpectrum;

        /// <summary>
        /// Shared with MeasurementAttributes, which uses it as the driver identifier of the enabled
        /// attribute.
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier { get; } = 4202496;

        public override string Name => MeasurementName;

        public override string ShortName => Strings.Orfs;

        public override bool SupportsCompositeMeasurement => true;

        public override IDriverAttribute MeasurementEnabledAttribute => _measurementEnabledAttribute;

        public override IMeasurementSettingsPanel SettingsPanel => _settingsPanel;

        public override IEnumerable<ITrace> DefaultVisibleTraces
        {
            get
            {
                // Yields at most one trace: the first whose result reports Available, or none if
                // nothing is available. The cast assumes every trace also implements IResult, and
                // throws InvalidCastException for any trace that does not.
                return Traces
                    .Where(trace => ((IResult)trace).Available)
                    .Take(1);
            }
        }

        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes
        { get { return Enumerable.Empty<IDriverAttribute>(); } }

        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            var orfsMeasurementAttributes = MeasurementAttributes.CreateMeasurementAttributes();
            // Looks the enabled attribute up by tag name in the freshly created list and keeps it
            // for MeasurementEnabledAttribute.
            _measurementEnabledAttribute = orfsMeasurementAttributes.GetAttributeFromTag(_measurementEnabledTag);
            return orfsMeasurementAttributes;
        }

        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // Deferred projection, so the tag strings are produced each time the sequence is
            // enumerated.
            return _attributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            return MeasurementResults.CreateMeasurementResults();
        }

        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(
            AttributeCreationInfo attributeCreationInfo)
        {
            return MeasurementRepeatedAttributesCollections.CreateRepeatedAttributesCollections();
        }

        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            // ORFS exposes no repeated result collections, so this is always empty.
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        public override IEnumerable<ITrace> CreateTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> measurementResultCollections,
            IMarkerCollection markerCollection)
        {
            return MeasurementTraces.CreateMeasurementTraces(
                modeAttributes,
                measurementResultCollections,
                markerCollection);
        }

        protected override IEnumerable<IResultsTablesGrouping> CreateResultsTablesGroupings()
        {
            // Default table grouping, with values formatted by the ORFS results formatter.
            return CreateDefaultResultsTablesGroupings(new MeasurementResultsFormatter());
        }
    }
}
