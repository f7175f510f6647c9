/*
 * Serves ORFS trace arrays to a result attribute. It calls the driver's modulation or switching
 * fetch, chosen by the measurement type given at construction, and returns one of the four traces
 * that the fetch fills. Get and desired-get share one path, so each read queries the driver again.
 * The peak power that the fetch also yields is discarded here; OrfsResultAttributesConverter
 * returns it instead.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Provides an interface to convert ORFS result attributes.
    /// </summary>
    public class OrfsResultArrayAttributesConverter : IAttributeDataConverter<double[]>
    {
        /// <summary>
        /// Its integer value is used directly as an index into the four fetched traces.
        /// </summary>
        private readonly OrfsModulationAndSwitchingResultAttributeType _resultAttributeType;
        private readonly MeasurementType _measurementType;
        /// <summary>
        /// Constructor for OrfsResultArrayAttributesConverter
        /// </summary>
        public OrfsResultArrayAttributesConverter(MeasurementType measurementType, OrfsModulationAndSwitchingResultAttributeType resultAttributeType)
        {
            _measurementType = measurementType;
            _resultAttributeType = resultAttributeType;
        }

        /// <inheritdoc/>
        public void SetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, double[] value)
        {
        }

        /// <inheritdoc/>
        public void GetAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double[] value)
        {
            GetAttribute(driverOperations, selectorString, ref value);
        }

        /// <inheritdoc/>
        public void GetDesiredAttributeValue(IDriverOperations driverOperations, string selectorString, int attributeID, ref double[] value)
        {
            GetAttribute(driverOperations, selectorString, ref value);
        }

        private void GetAttribute(IDriverOperations driverOperations, string selectorString, ref double[] value)
        {
            // If the measurement type is neither Modulation nor Switching, no fetch runs and value
            // keeps what the caller passed in.
            if (_measurementType == MeasurementType.Modulation)
            {
                FetchModulationResults(driverOperations, selectorString, ref value);
            }
            else if (_measurementType == MeasurementType.Switching)
            {
                FetchSwitchingResults(driverOperations, selectorString, ref value);
            }
        }

        private void FetchModulationResults(IDriverOperations driverOperations, string selectorString, ref double[] value)
        {
            // The cast throws InvalidCastException if the driver's mode operations do not
            // implement IModeOperationsInternal.
            IModeOperationsInternal modeOpInternal = (IModeOperationsInternal)driverOperations.ModeOperations;
            // These are four empty slots, and the fetch fills each one through its ref argument.
            // The timeout of 2.0 is passed unchanged.
            var resultTraces = new double[4][];
            var timeout = 2.0;
            modeOpInternal.FetchModulationResultsArray(selectorString, timeout, out _, ref resultTraces[0], ref resultTraces[1], ref resultTraces[2], ref resultTraces[3]);
            // The enum's integer value picks the slot, so it must be 0 to 3. For example, a member
            // with value 2 returns resultTraces[2], the third ref argument; a value outside 0 to 3
            // throws IndexOutOfRangeException.
            value = resultTraces[(int)_resultAttributeType];
        }

        private void FetchSwitchingResults(IDriverOperations driverOperations, string selectorString, ref double[] value)
        {
            IModeOperationsInternal modeOpInternal = (IModeOperationsInternal)driverOperations.ModeOperations;
            var resultTraces = new double[4][];
            var timeout = 2.0;
            modeOpInternal.FetchSwitchingResultsArray(selectorString, timeout, out _, ref resultTraces[0], ref resultTraces[1], ref resultTraces[2], ref resultTraces[3]);
            // Uses the same slot rule as the modulation path, applied to the switching fetch's
            // four outputs.
            value = resultTraces[(int)_resultAttributeType];
        }
    }
}
