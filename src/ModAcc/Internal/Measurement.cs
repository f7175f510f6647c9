using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal
{
    /// <summary>
    /// The modulation-quality measurement. It has no repeated settings and no primary results.
    /// </summary>
    internal sealed class Measurement : BaseMeasurement
    {
        private readonly IMeasurementSettingsPanel _settingsPanel;
        private readonly string _measurementEnabledTag = AttributeTag.ModAcc_MeasurementEnabled.ToString();
        private IEnumerable<ITrace> _defaultVisibleTraces;
        /// <summary>
        /// Null until CreateAttributes runs, so MeasurementEnabledAttribute is only meaningful
        /// after that call.
        /// </summary>
        private IDriverAttribute _measurementEnabledAttribute;

        /// <summary>
        /// Only the averaging settings affect data capture configuration for this measurement.
        /// </summary>
        private static readonly AttributeTag[] _attributesForDataCaptureConfiguration = new AttributeTag[]
        {
                AttributeTag.ModAcc_Averaging_Enabled,
                AttributeTag.ModAcc_Averaging_Count
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="Measurement" /> class.
        /// </summary>
        public Measurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo) :
            base(modeAttributes, modeMarkerCollection, attributeCreationInfo)
        {
            _settingsPanel = new SettingsPanel();
        }

        /// <summary>
        /// Returns the measurement name.
        /// </summary>
        public static string MeasurementName => Strings.ModulationAccuracy;

        /// <summary>
        /// Gets measurement enable attribute identifier.
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier => 4198400;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public override string Name => MeasurementName;

        /// <summary>
        /// Gets the short name.
        /// </summary>
        public override string ShortName => Strings.ModAcc;

        /// <summary>
        /// Gets a value indicating whether measurement supports composite measurement
        /// </summary>
        public override bool SupportsCompositeMeasurement => true;

        /// <summary>
        /// Gets measurement enable attribute.
        /// </summary>
        public override IDriverAttribute MeasurementEnabledAttribute => _measurementEnabledAttribute;

        /// <summary>
        /// Gets the Settings panel.
        /// </summary>
        public override IMeasurementSettingsPanel SettingsPanel => _settingsPanel;

        /// <summary>
        /// Gets default visible traces.
        /// </summary>
        public override IEnumerable<ITrace> DefaultVisibleTraces => _defaultVisibleTraces;

        /// <summary>
        /// Gets primary results attributes.
        /// </summary>
        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes => Enumerable.Empty<IDriverAttribute>();

        /// <summary>
        /// Creates the attributes.
        /// </summary>
        /// <returns>List of attributes</returns>
        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            var attributes = MeasurementAttributes.CreateMeasurementAttributes();
            // Caches the enable attribute from the created set. Calling CreateAttributes again
            // replaces it with the attribute from the new set.
            _measurementEnabledAttribute = attributes.GetAttributeFromTag(_measurementEnabledTag);
            return attributes;
        }

        /// <summary>
        /// Creates the results.
        /// </summary>
        /// <returns>List of attributes.</returns>
        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            return MeasurementResults.CreateMeasurementResults();
        }

        /// <summary>
        /// Returns the attribute tags for data capture configuration for a signal.
        /// </summary>
        /// <returns>Attribute tags</returns>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            return _attributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <summary>
        /// Creates the attribute collections.
        /// </summary>
        /// <param name="attributeCreationInfo">The attribute creation information.</param>
        /// <returns>List of collection attributes</returns>
        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo)
        {
            // Returns an empty sequence because this measurement has no repeated settings.
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <summary>
        /// Creates the result collections.
        /// </summary>
        /// <returns>List of collection attributes.</returns>
        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            return MeasurementResultsCollections.CreateResultsCollections();
        }

        /// <summary>
        /// Creates the traces.
        /// </summary>
        /// <param name="modeAttributes">The mode attributes.</param>
        /// <param name="measurementResultCollections">The measurement result collections.</param>
        /// <param name="markerCollection">The marker collection.</param>
        public override IEnumerable<ITrace> CreateTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> measurementResultCollections,
            IMarkerCollection markerCollection)
        {
            var traces = MeasurementTraces.CreateMeasurementTraces(modeAttributes, measurementResultCollections, markerCollection);
            // The first two traces are visible by default. The result is evaluated lazily against
            // the trace sequence, and it stays null until CreateTraces runs.
            _defaultVisibleTraces = traces.Take(2);
            return traces;
        }
    }
}
