using NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc
{
    /// <summary>
    /// Responsible for the creation and availability of measurement.
    /// </summary>
    [ExportMeasurementFactory("ModAcc", "Gsm")]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        /// <summary>
        /// Gets the name of the measurement
        /// </summary>
        public string MeasurementName => Measurement.MeasurementName;

        /// <summary>
        /// Gets the measurement enabled attribute.
        /// </summary>
        public int MeasurementEnabledAttributeIdentifier => Measurement.MeasurementEnabledAttributeIdentifier;

        /// <summary>
        /// Returns a new instance of Measurement.
        /// </summary>
        public IMeasurement CreateMeasurement(
            IEnumerable<IDriverAttribute> modeAttributes,
            IMarkerCollection modeMarkerCollection,
            AttributeCreationInfo attributeCreationInfo)
        {
            // The host discovers this factory through the MEF export, which is keyed by
            // measurement name and mode. The factory only creates instances, so each call returns
            // a new Measurement.
            return new Measurement(modeAttributes, modeMarkerCollection, attributeCreationInfo);
        }
    }
}
