/*
 * Describes the GSM Power vs Time measurement to the RFSigAn framework, building its settings
 * panel, driver attributes, result attributes, result collections and traces through the Pvt
 * helper classes. Creation captures two values as side effects: CreateAttributes records the
 * measurement-enabled attribute, and CreateTraces records the traces as the default visible set.
 * MeasurementEnabledAttribute and DefaultVisibleTraces therefore stay null until those methods
 * have run. No repeated attribute collections and no primary result attributes are supplied.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    using RFSigAn = NationalInstruments.InstrumentFramework.RFSigAn;

    internal sealed class Measurement : RFSigAn.BaseMeasurement
    {
        private readonly RFSigAn.IMeasurementSettingsPanel _settingsPanel;

        /// <summary>
        /// Tag used to pick the measurement-enabled attribute out of the list built in
        /// CreateAttributes.
        /// </summary>
        private readonly string _measurementEnabledTag = AttributeTag.PVT_MeasurementEnabled.ToString();

        private RFSigAn.IDriverAttribute _measurementEnabledAttribute;

        private IEnumerable<RFSigAn.ITrace> _defaultVisibleTraces;

        /// <summary>
        /// Averaging Enabled and Averaging Count are the settings reported as affecting data
        /// capture, and they are returned as tag strings.
        /// </summary>
        private static readonly AttributeTag[] _attributesForDataCaptureConfiguration =
        {
            AttributeTag.PVT_Averaging_Enabled,
            AttributeTag.PVT_Averaging_Count,
        };

        /// <summary>
        /// Initializes an instance of the Measurement.
        /// </summary>
        /// <param name="modeAttributes">Specifies the mode attributes.</param>
        /// <param name="modeMarkerCollection">Specifies the mode marker collection.</param>
        /// <param name="attributeCreationInfo">Specifies the attribute creation information.</param>
        public Measurement(IEnumerable<RFSigAn.IDriverAttribute> modeAttributes, RFSigAn.IMarkerCollection modeMarkerCollection, RFSigAn.AttributeCreationInfo attributeCreationInfo)
            : base(modeAttributes, modeMarkerCollection, attributeCreationInfo)
        {
            // The panel is created once per measurement, and SettingsPanel returns it for the
            // measurement's whole lifetime.
            _settingsPanel = new SettingsPanel();
        }

        /// <inheritdoc/>
        public override string Name => MeasurementName;

        /// <inheritdoc/>
        public override string ShortName => RFSigAn.Resources.Strings.PVT;

        /// <inheritdoc/>
        public override bool SupportsCompositeMeasurement => true;

        /// <summary>
        /// Gets the measurement name.
        /// </summary>
        public static string MeasurementName => RFSigAn.Resources.Strings.PowerVsTime;

        /// <summary>
        /// Gets the measurement enable attribute identifier.
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier => 4206592;

        /// <inheritdoc/>
        public override RFSigAn.IDriverAttribute MeasurementEnabledAttribute => _measurementEnabledAttribute;

        /// <inheritdoc/>
        public override RFSigAn.IMeasurementSettingsPanel SettingsPanel => _settingsPanel;

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.ITrace> DefaultVisibleTraces => _defaultVisibleTraces;

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IDriverAttribute> PrimaryResultsAttributes => Enumerable.Empty<RFSigAn.IDriverAttribute>();

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IDriverAttribute> CreateAttributes()
        {
            var attributes = MeasurementAttributes.CreateMeasurementAttributes();
            // Caches the attribute found by tag, so MeasurementEnabledAttribute can return it
            // without searching again.
            _measurementEnabledAttribute = AttributeUtility.GetAttributeFromTag(attributes, _measurementEnabledTag);

            return attributes;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // Converts each tag with ToString, yielding names such as PVT_Averaging_Count. The
            // projection is lazy and runs again on each enumeration.
            return _attributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IDriverAttribute> CreateResults()
        {
            // Result attributes come from MeasurementResults, which defines only the pass/fail
            // measurement status.
            return MeasurementResults.CreateMeasurementResults();
        }

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IRepeatedAttributesCollection> CreateAttributeCollections(RFSigAn.AttributeCreationInfo attributeCreationInfo)
        {
            // This measurement has no repeated attribute collections, and attributeCreationInfo is
            // not used here.
            return Enumerable.Empty<RFSigAn.IRepeatedAttributesCollection>();
        }

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.IRepeatedAttributesCollection> CreateResultCollections()
        {
            return MeasurementResultsCollections.CreateResultsCollections();
        }

        /// <inheritdoc/>
        public override IEnumerable<RFSigAn.ITrace> CreateTraces(IEnumerable<RFSigAn.IDriverAttribute> modeAttributes, IEnumerable<RFSigAn.IRepeatedAttributesCollection> measurementResultCollections, RFSigAn.IMarkerCollection markerCollection)
        {
            var traces = MeasurementTraces.CreateMeasurementTraces(modeAttributes, measurementResultCollections, markerCollection);
            // Every created trace becomes default visible, and calling this again replaces the
            // previous set.
            _defaultVisibleTraces = traces;
            return traces;
        }
    }
}
