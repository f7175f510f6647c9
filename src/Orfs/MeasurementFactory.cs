/*
 * Exposes the Gsm Output RF Spectrum measurement to the framework. The export attribute carries
 * its display and mode names. The two properties forward the name and enable-attribute identifier
 * held by Internal.Measurement, and CreateMeasurement builds new instances.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs
{
    [ExportMeasurementFactory("Output RF Spectrum", "Gsm")]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        public string MeasurementName
        {
            get
            {
                return Internal.Measurement.MeasurementName;
            }
        }

        public int MeasurementEnabledAttributeIdentifier
        {
            get
            {
                return Internal.Measurement.MeasurementEnabledAttributeIdentifier;
            }
        }

        /// <summary>
        /// Each call constructs a new Internal.Measurement from the given mode attributes, markers
        /// and creation info; nothing is cached between calls.
        /// </summary>
        public IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
            return new Internal.Measurement(modeAttributes, modeMarkerCollection, attributeCreationInfo);
        }
    }
}
