using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt
{
    using RFSigAn = NationalInstruments.InstrumentFramework.RFSigAn;

    /// <summary>
    /// Specifies the factory that creates a measurement.
    /// </summary>
    [RFmx.Mode.ExportMeasurementFactory("Power vs Time", "Gsm")]
    public sealed class MeasurementFactory : RFmx.Mode.IMeasurementFactory
    {
        /// <summary>
        /// Gets the measurement name.
        /// </summary>
        public string MeasurementName => Measurement.MeasurementName;

        /// <summary>
        /// Gets the measurement enable attribute identifier.
        /// </summary>
        public int MeasurementEnabledAttributeIdentifier => Measurement.MeasurementEnabledAttributeIdentifier;

        /// <summary>
        /// This methods returns the Measurement object.
        /// </summary>
        /// <param name="modeAttributes">Specifies the mode attributes.</param>
        /// <param name="modeMarkerCollection">Specifies the mode marker collection.</param>
        /// <param name="attributeCreationInfo">Specifies the attribute creation information.</param>
        /// <returns>Returns the measurement object.</returns>
        public RFSigAn.IMeasurement CreateMeasurement(IEnumerable<RFSigAn.IDriverAttribute> modeAttributes, RFSigAn.IMarkerCollection modeMarkerCollection, RFSigAn.AttributeCreationInfo attributeCreationInfo)
        {
            // A new Measurement is built on every call; no state is shared between the
            // measurements this factory returns.
            return new Measurement(modeAttributes, modeMarkerCollection, attributeCreationInfo);
        }
    }
}
