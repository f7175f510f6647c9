using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;
namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Add static mode operations.
    /// </summary>
    public static class StaticModeOperations
    {
        /// <summary>
        /// Fetches the 2x the bits per symbol) array of constellations of the error vector magnitude (EVM) constellation trace. This method returns an array of constellations where each element of this array contains the constellation of the carrier as applicable to the analysis.
        /// If the carrier is not synchronized for a given repetition or EVM cannot be computed, the PointCount property is set to 0 for all . Use this method if you want to use the FetchMeasurementStatus method to read status information.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorStrings"> <para>Specifies an array of result names, subviews, and signal names.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="constellationArray"> <para>Returns an array of waveform instances. Each waveform instance contains the 2x the bits per symbol) constellation of error vector magnitude (EVM) constellation trace point of the carrier.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchModAccConstellationTrace(IDriverOperations driverOperations, string[] selectorStrings, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> constellationArray)
        {
            // Every helper below casts ModeOperations to the internal interface, so the driver's
            // mode operations must implement it or the cast throws InvalidCastException. The
            // status code is passed back unchanged.
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchModAccConstellationTrace(selectorStrings, timeout, out constellationArray);
        }

        /// <summary>
        /// Fetches the waveform of the error vector magnitude (EVM) trace. This method returns the EVM trace for each carrier. Each point in the EVM trace represents the error vector magnitude at each symbol across the modulation type adjusted over the averaging count.
        /// Error Vector Magnitude (EVM) is a measure of a signal's adherence to its ideal modulation. RFmxGSM measures the EVM of your device over the specified modulation types as defined in 3GPP Technical Specifications (TS) 45.005 and 45.004. This EVM measurement adheres to the limits defined in TS.
        /// If the carrier is not synchronized for a given repetition or EVM cannot be computed, the X0 resultOffset and the resultPointCount properties are set to 0.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="evmTrace"> <para>Returns the evm trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchModAccEvmTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> evmTrace)
        {
            // The caller's waveform is passed by ref, so the callee may fill it or replace it;
            // callers should use the returned reference.
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchModAccEvmTrace(selectorString, timeout, ref evmTrace);
        }

        /// <summary>
        /// Fetches the waveform of the Magnitude Error trace. This method returns the Mag Error trace for each carrier. Each point in this trace represents the magnitude error at each symbol across the modulation type adjusted over the averaging count.
        /// Mag Error trace is the difference in magnitude between the measured and reference waveforms.
        /// If the carrier is not synchronized for a given repetition or mag error cannot be computed, the X0 resultOffset and the resultPointCount properties are set to 0.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="magnitudeErrorTrace"> <para>Returns the magnitude error trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchModAccMagnitudeErrorTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> magnitudeErrorTrace)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchModAccMagnitudeErrorTrace(selectorString, timeout, ref magnitudeErrorTrace);
        }

        /// <summary>
        /// Fetches the waveform of the Phase Error trace. This method returns the Phase Error trace for each carrier. Each point in this trace represents the phase error at each symbol across the modulation type adjusted over the averaging count.
        /// Phase Error trace is the difference in phase between the measured and reference waveforms.
        /// If the carrier is not synchronized for a given repetition or phase error cannot be computed, the X0 resultOffset and the resultPointCount properties are set to 0.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="phaseErrorTrace"> <para>Returns the phase error trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchModAccPhaseErrorTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> phaseErrorTrace)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchModAccPhaseErrorTrace(selectorString, timeout, ref phaseErrorTrace);
        }

        /// <summary>
        /// Fetches the trace that shows the power versus offset frequency for a carrier averaged during its modulation time. This method returns the Offset Reference trace, Upper Mask trace, and Lower Mask trace for the carrier. Each point in these traces represents power versus frequency for a carrier averaged during its modulation time. Fetches power in dBm for modulation, whereas Fetch Absolute Power Trace and Fetch Relative Power Trace fetches power in dBm and relative to offset reference power, respectively.
        /// Modulation and switching power measurements adhere to the limits defined in 3GPP Technical Specifications (TS) 45.005 and 45.004.
        /// If the carrier is not synchronized for a given repetition and/ or power versus offset frequency cannot be calculated, the X0 resultOffset and the resultPointCount properties are set to 0.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="absolutePower"> <para>Returns the absolute power.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchOrfsModulationAbsolutePowerTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref PointWaveform absolutePower)
        {
            // Absolute and relative ORFS traces, for modulation or switching, come from separate
            // calls; their results have to be paired by the caller.
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchOrfsModulationAbsolutePowerTrace(selectorString, timeout, ref absolutePower);
        }

        /// <summary>
        /// Fetches the trace that shows the Modulation power frequency trace relative to the Offset Reference Power (dB). This method returns the Offset Reference trace, Upper Mask trace, and Lower Mask trace for the carrier. Each point in these traces represents modulation power relative to the Modulation Reference Power (dB) for a carrier averaged during its modulation time.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="relativePower"> <para>Returns the relative power.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchOrfsModulationRelativePowerTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref PointWaveform relativePower)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchOrfsModulationRelativePowerTrace(selectorString, timeout, ref relativePower);
        }

        /// <summary>
        /// Fetches the trace that shows the power versus offset frequency for a carrier averaged during the switching transients. This method returns the Offset Reference trace, Upper Mask trace, and Lower Mask trace for the carrier. Each point in these traces represents power versus frequency for a carrier averaged during the switching transients. Fetches power in dBm for switching, whereas Fetch Absolute Power Trace and Fetch Relative Power Trace fetches power in dBm and relative to offset reference power, respectively.
        /// Modulation and switching power measurements adhere to the limits defined in 3GPP Technical Specifications (TS) 45.005 and 45.004.
        /// If the carrier is not synchronized for a given repetition and/ or power versus offset frequency cannot be calculated, the X0 resultOffset and the resultPointCount properties are set to 0.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="absolutePower"> <para>Returns the absolute power.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchOrfsSwitchingAbsolutePowerTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref PointWaveform absolutePower)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchOrfsSwitchingAbsolutePowerTrace(selectorString, timeout, ref absolutePower);
        }

        /// <summary>
        /// Fetches the trace that shows the Switching power frequency trace relative to the Offset Reference Power (dB). This method returns the Offset Reference trace, Upper Mask trace, and Lower Mask trace for the carrier. Each point in these traces represents switching power relative to the switching reference power (dB) for a carrier averaged during the switching transients.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="relativePower"> <para>Returns the relative power.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchOrfsSwitchingRelativePowerTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref PointWaveform relativePower)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchOrfsSwitchingRelativePowerTrace(selectorString, timeout, ref relativePower);
        }

        /// <summary>
        /// Fetches the waveform of the Signal Power trace. This method returns the Signal Power trace for the carrier. Each point in this trace represents the signal power for one point of the GSMSignal object. Signal Power trace is smoothed with an RBW filter.
        /// Power vs Time (PvT) measurement adheres to the limits defined in 3GPP Technical Specifications (TS) 45.005 and 45.004.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="signalPowerTrace"> <para>Returns the signal power trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchPvtSignalPowerTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> signalPowerTrace)
        {
            // The PvT signal power, upper mask and lower mask are fetched one at a time, so each
            // call has its own timeout and its own status code.
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchPvtSignalPowerTrace(selectorString, timeout, ref signalPowerTrace);
        }

        /// <summary>
        /// Fetches the waveform of the Upper Mask trace. This method returns the Upper Mask trace for the carrier. Each point in this trace represents upper mask for each detected power ramp.
        /// Power vs Time (PvT) measurement adheres to the limits defined in 3GPP Technical Specifications (TS) 45.005 and 45.004.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="upperMaskTrace"> <para>Returns the upper mask trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchPvtUpperMaskTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> upperMaskTrace)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchPvtUpperMaskTrace(selectorString, timeout, ref upperMaskTrace);
        }

        /// <summary>
        /// Fetches the waveform of the Lower Mask trace. This method returns the Lower Mask trace for the carrier. Each point in this trace represents lower mask for each detected power ramp.
        /// Power vs Time (PvT) measurement adheres to the limits defined in 3GPP Technical Specifications (TS) 45.005 and 45.004.
        /// </summary>
        /// <param name="driverOperations">The reference to this instance.</param>
        /// <param name="selectorString"> <para>Specifies a result name, subview, and signal name.</para>
        /// <para>Result name is the name of the result instance.</para>
        /// <para>Signal name is the signal node that you are interested in fetching the result for.</para>
        /// <para>Subview is a carrier in the measurement for which you want to fetch.</para></param>
        /// <param name="timeout"> <para>Specifies the maximum fetch wait time, in seconds. The default value is 10.</para></param>
        /// <param name="lowerMaskTrace"> <para>Returns the lower mask trace.</para></param>
        /// <returns>Returns status code.</returns>
        public static int FetchPvtLowerMaskTrace(IDriverOperations driverOperations, string selectorString, double timeout, ref AnalogWaveform<float> lowerMaskTrace)
        {
            return ((Internal.IModeOperationsInternal)driverOperations.ModeOperations).FetchPvtLowerMaskTrace(selectorString, timeout, ref lowerMaskTrace);
        }
    }
}
