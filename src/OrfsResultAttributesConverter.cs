/*
 * Serves the ORFS peak power as a scalar result. Each get or desired-get runs the same array fetch
 * used by OrfsResultArrayAttributesConverter and keeps only the peak-power output, discarding the
 * four traces. The measurement type fixed at construction picks modulation or switching, and any
 * other type leaves value unchanged.
 */
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Provides an interface to convert ORFS result attributes.
    /// </summary>
    public class OrfsResultAttributesConverter : IAttributeDataConverter<double>
    {
        private readonly MeasurementType _measurementType;

        /// <summary>
        /// Constructor fot OrfsResultAttributesConverter
        /// </summary>
        public OrfsResultAttributesConverter(MeasurementType measurementType)
        {
            _measurementType = measurementType;
        }

        /// <inheritdoc/>
        public void SetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, double value)
        {
        }

        /// <inheritdoc/>
        public void GetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double value)
        {
            GetAttribute(driverOperations, selectorString, ref value);
        }

        /// <inheritdoc/>
        public void GetDesiredAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double value)
        {
            GetAttribute(driverOperations, selectorString, ref value);
        }

        private void GetAttribute(IDriverOperations driverOperations, string selectorString, ref double value)
        {
            var timeout = 2.0;
            // The cast throws InvalidCastException if the driver's mode operations do not
            // implement IModeOperationsInternal.
            IModeOperationsInternal modeOpInternal = (IModeOperationsInternal)driverOperations.ModeOperations;
            if (_measurementType == MeasurementType.Modulation)
            {
                // The traces are needed only because the fetch takes them as ref arguments; they
                // are dropped when the method returns.
                var traces = new double[4][];
                modeOpInternal.FetchModulationResultsArray(selectorString, timeout, out var peakPower, ref traces[0], ref traces[1], ref traces[2], ref traces[3]);
                // Only the peak-power output reaches the caller, so this attribute holds a single
                // number per fetch.
                value = peakPower;
            }
            else if (_measurementType == MeasurementType.Switching)
            {
                var traces = new double[4][];
                modeOpInternal.FetchSwitchingResultsArray(selectorString, timeout, out var peakPower, ref traces[0], ref traces[1], ref traces[2], ref traces[3]);
                value = peakPower;
            }
        }
    }
}
