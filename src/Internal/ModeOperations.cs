/*
 * Adapts an RFmx GSM signal configuration to the framework's mode-operations interface, so generic
 * analyzer code can drive GSM measurements. Initialize, ChangeSignalConfigurationName or
 * InitializeForMonitorMode must run first: they bind the Gsm object to a signal and set the active
 * and current results, and every later call reads that state (Gsm is null before then, so other
 * calls would throw). Measurement control (Initiate, WaitForMeasurementComplete,
 * IsMeasurementDone) targets the current result name. Fetch and reset calls strip the signal
 * specifier from incoming selector strings before passing them on. Selector strings are built from
 * a dictionary in which "GSMSignal" and "GSMResult" add signal and result specifiers, and other
 * keys add offset or slot specifiers.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal
{
    /// <summary>
    /// GSM Mode operations
    /// </summary>
    internal sealed class ModeOperations : IModeOperationsInternal
    {
        /// <summary>
        /// Passed with the signal string when this class asks the instrument session for the
        /// configuration state and the active result name, so those queries address the GSM
        /// personality.
        /// </summary>
        public NationalInstruments.RFmx.InstrMX.RFmxInstrMXPersonalities PersonalityID { get; } = NationalInstruments.RFmx.InstrMX.RFmxInstrMXPersonalities.Gsm;

        /// <summary>
        /// Holds the two keys that GetStringSpecifiers and GetSelectorString treat as signal and
        /// result markers, each mapped to 0.
        /// </summary>
        private readonly Dictionary<string, int> _acpAbsolutePowersTraceSelectorStringDictionary = new Dictionary<string, int>
        {
            { "GSMSignal", 0 },
            { "GSMResult", 0 }
        };

        /// <summary>
        /// Empty means the default, unnamed signal configuration; both initializers send that case
        /// to the GetGsmSignalConfiguration overload without a name.
        /// </summary>
        private string _activeSignalName = string.Empty;

        /// <summary>
        /// The result that Initiate, AnalyzeIQWaveform, WaitForMeasurementComplete,
        /// IsMeasurementDone and the selector-string builders target; ChangeResult replaces it, and
        /// each signal change resets it to the active result.
        /// </summary>
        private RFSigAn.Result _currentResult = new RFSigAn.Result(string.Empty, ResultType.DefaultResult);

        /// <summary>
        /// The result the session reported as active for a committed signal, or an empty-named
        /// default; GetAllResults always puts this exact object at the head of its list.
        /// </summary>
        private RFSigAn.Result _activeResult = new RFSigAn.Result(string.Empty, ResultType.DefaultResult);

        public ModeOperations(RFSigAn.RFmxAttributeInfo limitedConfigurationChangeAttributeInfo)
        {
            LimitedConfigurationChangeAttributeInfo = limitedConfigurationChangeAttributeInfo;
        }

        /// <inheritdoc />
        public string ActiveSignalName
        {
            get { return _activeSignalName; }
        }

        /// <inheritdoc />
        public string CurrentResultName
        {
            get { return _currentResult.ResultName; }
        }

        /// <inheritdoc />
        public RFSigAn.Result CurrentResult
        {
            get { return _currentResult; }
        }

        /// <inheritdoc />
        public bool CachedResultAvailable
        {
            // No result cache is kept by this mode, so callers are always told none is available.
            get { return false; }
        }

        /// <inheritdoc />
        public RFSigAn.RFmxAttributeInfo LimitedConfigurationChangeAttributeInfo { get; }

        /// <summary>
        /// Object for accessing RFmx GSM properties
        /// </summary>
        private NationalInstruments.RFmx.GsmMX.RFmxGsmMX Gsm { get; set; }

        /// <summary>
        /// Initialize the the mode 
        /// </summary>
        /// <param name="signalName">mode name</param>
        /// <param name="instrSession">instrument session</param>
        public void Initialize(string signalName, NationalInstruments.RFmx.InstrMX.RFmxInstrMX instrSession)
        {
            // Initialization is the same work as a signal change, so it delegates completely.
            ChangeSignalConfigurationName(signalName, instrSession);
        }

        /// <inheritdoc />
        public void InitializeForMonitorMode(string signalName, RFSigAn.Result result, NationalInstruments.RFmx.InstrMX.RFmxInstrMX instrSession)
        {
            // Unlike ChangeSignalConfigurationName, this path does not query the session; the
            // caller's result becomes both the active and the current result unchanged.
            _activeSignalName = signalName;

            // A null or empty name selects the default signal configuration through the overload
            // that takes no name.
            if (string.IsNullOrEmpty(signalName) || signalName.Equals(string.Empty))
            {
                Gsm = NationalInstruments.RFmx.InstrMX.RFmxGsmMXExtension.GetGsmSignalConfiguration(instrSession);
            }
            else
            {
                Gsm = NationalInstruments.RFmx.InstrMX.RFmxGsmMXExtension.GetGsmSignalConfiguration(instrSession, signalName);
            }

            _activeResult = result;
            _currentResult = result;
        }

        /// <summary>
        /// Called when signal name for calling the ChangeSignalConfigurationName function is changed
        /// </summary>
        /// <param name="newSignalName">new signal configuration name</param>
        /// <param name="instrSession">instrument session</param>
        public void ChangeSignalConfigurationName(string newSignalName, NationalInstruments.RFmx.InstrMX.RFmxInstrMX instrSession)
        {
            // Set first because BuildSignalString below and GetActiveResultName both read
            // ActiveSignalName.
            _activeSignalName = newSignalName;

            if (string.IsNullOrEmpty(newSignalName) || newSignalName.Equals(string.Empty))
            {
                Gsm = NationalInstruments.RFmx.InstrMX.RFmxGsmMXExtension.GetGsmSignalConfiguration(instrSession);
            }
            else
            {
                Gsm = NationalInstruments.RFmx.InstrMX.RFmxGsmMXExtension.GetGsmSignalConfiguration(instrSession, newSignalName);
            }

            // Starts as Invalid so that, if the query throws and the exception is swallowed, the
            // code falls through to an empty-named active result.
            var stateValue = NationalInstruments.RFmx.InstrMX.RFmxInstrMXSignalConfigurationState.Invalid;
            try
            {
                // Only the state is used; the second output of the query is discarded.
                ulong stainfo_not_used;
                instrSession.GetSignalConfigurationState(SelectorStringUtility.BuildSignalString(ActiveSignalName),
                    PersonalityID, out stateValue, out stainfo_not_used);
            }
            catch (Exception)
            {
                // Do nothing
            }

            // Only a committed configuration has an active result name read from the session; for
            // example, Committed with the session reporting "R1" gives a DefaultResult named "R1",
            // while any other state gives an empty name.
            _activeResult = stateValue == NationalInstruments.RFmx.InstrMX.RFmxInstrMXSignalConfigurationState.Committed ?
                new RFSigAn.Result(GetActiveResultName(instrSession), ResultType.DefaultResult) :
                new RFSigAn.Result(string.Empty, ResultType.DefaultResult);

            // Resetting the current result makes later measurement calls follow the new signal
            // instead of a result chosen for the previous one.
            _currentResult = _activeResult;
        }

        /// <inheritdoc />
        public int EnableDefaultMeasurement()
        {
            // Enables ModAcc as the only selected measurement on the whole signal (empty selector)
            // and returns the RFmx status.
            return Gsm.SelectMeasurements(string.Empty, NationalInstruments.RFmx.GsmMX.RFmxGsmMXMeasurementTypes.ModAcc, true);
        }

        /// <inheritdoc />
        public void AutoLevel(double measurementInterval, double measurementBandwidth)
        {
            double referenceLevel = 0;
            // The reference level that RFmx reports is kept only in the local;
            // measurementBandwidth is not passed on.
            Gsm.AutoLevel(string.Empty, measurementInterval, out referenceLevel);
        }

        /// <inheritdoc />
        public void ChangeResult(RFSigAn.Result newResult)
        {
            // Only the current result changes; the active result stays, so GetAllResults still
            // lists it first.
            _currentResult = newResult;
        }

        /// <inheritdoc />
        public IEnumerable<RFSigAn.Result> GetAllResults()
        {
            // Empty by default so that, if the name query throws, the loop below adds nothing and
            // the list holds just the active result.
            string[] results = new string[0];
            bool errorOccurred = false;
            try
            {
                Gsm.GetAllNamedResultNames(string.Empty, out results, out errorOccurred);
            }
            catch (Exception)
            {
                // Do nothing
            }

            var resultList = new List<RFSigAn.Result>();
            foreach (var result in results)
            {
                // Any result whose name matches the active result is typed DefaultResult; all
                // others are plain Result.
                var resultType = result.Equals(_activeResult.ResultName) ? ResultType.DefaultResult : ResultType.Result;
                resultList.Add(new RFSigAn.Result(result, resultType));
            }

            // When RFmx flags an error during the name query, an extra empty-named entry carrying
            // the text "**Result" is added, typed DefaultResult only if the active result name is
            // also empty.
            if (errorOccurred)
            {
                const string defaultResultName = "";
                var resultType = defaultResultName.Equals(_activeResult.ResultName) ? ResultType.DefaultResult : ResultType.Result;
                resultList.Add(new RFSigAn.Result(defaultResultName, "**Result", resultType));
            }

            // Removing every entry with the active name and inserting _activeResult at index 0
            // guarantees it appears once, first; for example names ["A","B"] with active "B" give
            // [B, A].
            resultList.RemoveWhere(result => result.ResultName.Equals(_activeResult.ResultName));
            resultList.Insert(0, _activeResult);

            return resultList;
        }

        /// <inheritdoc />
        public int AbortMeasurements(string selectorString)
        {
            // Pass-through; the caller's selector string is used as given and the RFmx status
            // returned.
            return Gsm.AbortMeasurements(selectorString);
        }

        /// <inheritdoc />
        public int Commit(string selectorString)
        {
            return Gsm.Commit(selectorString);
        }

        /// <inheritdoc />
        public int WaitForMeasurementComplete(double timeout, IInstrumentNotificationCollection notificationCollection)
        {
            // Waits on the current result only, so a result changed via ChangeResult after
            // Initiate would wait on a different result.
            return Gsm.WaitForMeasurementComplete(NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildResultString(CurrentResultName), timeout);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Disposes once and nulls the reference, so a second Dispose does nothing; other calls
            // after this find Gsm null.
            if (Gsm is object)
            {
                Gsm.Dispose();
                Gsm = null;
            }
        }

        /// <inheritdoc />
        public int GetSelectorString(IDictionary<string, int> selectorStringDictionary, out string value,
            SelectorStringActionBuilder selectorStringActionBuilder = null)
        {
            // Base string from the caller's append actions plus any signal and result specifiers;
            // a null builder means no append actions.
            string strAppend = GetStringSpecifiers(selectorStringDictionary,
                selectorStringActionBuilder?.ModeSelectorStringAppendActions ?? new List<SelectorStringActionBuilder.ModeSelectorStringBuilderDelegate>());

            // Remaining keys are applied in the dictionary's enumeration order, each wrapping the
            // string built so far, so that order decides the specifier nesting.
            foreach (var kvp in selectorStringDictionary)
            {
                if (!kvp.Key.Equals("GSMSignal") &&
                    !kvp.Key.Equals("GSMResult"))
                {
                    // The offset match ignores case ("Offset", "OFFSET"), while the slot match
                    // below is case-sensitive and needs lowercase "slot"; a key containing both is
                    // treated as an offset.
                    if (kvp.Key.Contains("OFFSET", StringComparison.InvariantCultureIgnoreCase))
                    {
                        strAppend = NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildOffsetString(strAppend, kvp.Value);
                    }
                    else if (kvp.Key.Contains("slot"))
                    {
                        strAppend = NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildSlotString(strAppend, kvp.Value);
                    }
                    else
                    {
                        // Keys that are neither offset nor slot contribute nothing to the selector
                        // string.
                        strAppend += string.Empty;
                    }
                }
            }

            value = strAppend;
            // Always reports success; failures inside the builders surface as exceptions instead.
            return 0;
        }

        /// <inheritdoc />
        public void GetSnapshotStringSpecifiers(IDictionary<string, int> selectorStringDictionary, ref string selectorString)
        {
            // GetStringSpecifiers adds a result specifier only when "GSMResult" is present, so for
            // a snapshot this adds the snapshot result name when the signal is requested without a
            // result.
            if (_currentResult.IsSnapshot() &&
                selectorStringDictionary.ContainsKey("GSMSignal") &&
                !selectorStringDictionary.ContainsKey("GSMResult"))
            {
                var resultName = CurrentResult.SnapshotResultName;
                selectorString =
                    SelectorStringUtility.AppendSelectorString(selectorString,
                        NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildResultString(resultName));
            }
        }

        /// <inheritdoc />
        public int Initiate()
        {
            // The measurement runs against the whole signal (empty selector) and stores its
            // results under the current result name.
            return Gsm.Initiate(string.Empty, CurrentResultName);
        }

        /// <inheritdoc />
        public void AnalyzeIQWaveform(ComplexWaveform<ComplexSingle> waveform)
        {
            // Analysis results are stored under the current result name, the same one that
            // measurement-status calls later check.
            Gsm.AnalyzeIQ1Waveform(string.Empty, CurrentResultName, waveform, true, 0);
        }

        /// <inheritdoc />
        public void AnalyzeSpectrumWaveform(Spectrum<float> spectrum)
        {
            // GSM accepts only IQ data, so spectrum input always throws with the localized
            // message.
            throw new Exception(InstrumentFramework.RFSigAn.Resources.Strings.SpectrumDataNotSupported);
        }

        /// <inheritdoc />
        public int ConfigureFrequencyStartStop(string selectorString, double startFrequency, double stopFrequency)
        {
            // GSM does not support sweep measurements
            return 0;
        }

        /// <inheritdoc />
        public int ResetAttribute(string selectorString, int identifier)
        {
            // The integer identifier is cast directly to a GSM property id, so callers must pass
            // GSM property values; the signal specifier is removed because Gsm is already bound to
            // the active signal.
            return Gsm.ResetAttribute(SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString),
                (NationalInstruments.RFmx.GsmMX.RFmxGsmMXPropertyId)identifier);
        }

        /// <inheritdoc />
        public int ImportGenerationConfiguration(string filePath)
        {
            // No mode-level import generation configuration supported in GSM
            return 0;
        }

        /// <inheritdoc />
        public bool IsMeasurementDone()
        {
            // Stays false if RFmx does not set it; the status is checked for the current result.
            bool isDone = false;
            Gsm.CheckMeasurementStatus(NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildResultString(CurrentResultName), out isDone);
            return isDone;
        }

        /// <inheritdoc />
        public void GetSelectedPorts(out string selectedPorts)
        {
            // Ports for the whole signal (empty selector).
            Gsm.GetSelectedPorts(string.Empty, out selectedPorts);
        }

        /// <inheritdoc />
        public int FetchPvtSignalPowerTrace(string selectorString, double timeout,
            ref AnalogWaveform<float> signalPowerTrace)
        {
            // All three PVT wrappers share FetchPvtTrace, which fetches every trace at once and
            // returns just the requested one.
            return FetchPvtTrace(selectorString, timeout, PvtTraceType.signalPowerTrace, ref signalPowerTrace);
        }

        /// <inheritdoc />
        public int FetchPvtUpperMaskTrace(string selectorString, double timeout,
            ref AnalogWaveform<float> upperMaskTrace)
        {
            return FetchPvtTrace(selectorString, timeout, PvtTraceType.upperMaskTrace, ref upperMaskTrace);
        }

        /// <inheritdoc />
        public int FetchPvtLowerMaskTrace(string selectorString, double timeout,
            ref AnalogWaveform<float> lowerMaskTrace)
        {
            return FetchPvtTrace(selectorString, timeout, PvtTraceType.lowerMaskTrace, ref lowerMaskTrace);
        }

        /// <inheritdoc />
        public int FetchModAccConstellationTrace(string[] selectorString, double timeout,
            out IEnumerable<InstrumentFramework.RFSigAn.GenericWaveform<ComplexSingle>> constellationArray)
        {
            // Only the first selector string is used, and the constellation is returned as a
            // single labeled waveform.
            ComplexSingle[] constellation = new ComplexSingle[0];
            var status = Gsm.ModAcc.Results.FetchConstellationTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString[0]),
                timeout, ref constellation);
            constellationArray = new InstrumentFramework.RFSigAn.GenericWaveform<ComplexSingle>(Strings.ConstellationTraceLabel, constellation).ToEnumerable();
            return status;
        }

        /// <inheritdoc />
        public int FetchModAccEvmTrace(string selectorString, double timeout,
            ref AnalogWaveform<float> evmTrace)
        {
            // The ModAcc trace fetches forward directly, differing from the caller's selector only
            // in the removed signal specifier.
            return Gsm.ModAcc.Results.FetchEvmTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref evmTrace);
        }

        /// <inheritdoc />
        public int FetchModAccMagnitudeErrorTrace(string selectorString, double timeout, ref AnalogWaveform<float> magnitudeErrorTrace)
        {
            return Gsm.ModAcc.Results.FetchMagnitudeErrorTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref magnitudeErrorTrace);
        }

        /// <inheritdoc />
        public int FetchModAccPhaseErrorTrace(string selectorString, double timeout,
            ref AnalogWaveform<float> phaseErrorTrace)
        {
            return Gsm.ModAcc.Results.FetchPhaseErrorTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString),
                timeout, ref phaseErrorTrace);
        }

        /// <inheritdoc />
        public int FetchOrfsModulationAbsolutePowerTrace(string selectorString, double timeout,
            ref InstrumentFramework.RFSigAn.PointWaveform absolutePowerPointWaveform)
        {
            // All three locals start as the same empty array; the fetch replaces them through its
            // ref parameters with separate result arrays.
            float[] relativePowerTrace = new float[0];
            float[] absolutePowerTrace = relativePowerTrace;
            float[] frequency = relativePowerTrace;
            var status = Gsm.Orfs.Results.FetchModulationPowerTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref frequency, ref absolutePowerTrace, ref relativePowerTrace);
            // Each point pairs a frequency (X) with an absolute power (Y); for example frequency
            // [200000] with power [-30] gives the single point (200000, -30).
            var absolutePoints = new Point[absolutePowerTrace.Length];
            for (int i = 0; i < absolutePowerTrace.Length; i++)
            {
                absolutePoints[i] = new Point(frequency[i], absolutePowerTrace[i]);
            }

            absolutePowerPointWaveform =
                new InstrumentFramework.RFSigAn.PointWaveform(Strings.ModulationAbsolutePowerTraceLabel, absolutePoints);
            return status;
        }

        /// <inheritdoc />
        public int FetchOrfsModulationRelativePowerTrace(string selectorString, double timeout,
            ref InstrumentFramework.RFSigAn.PointWaveform relativePowerPointWaveform)
        {
            // Same fetch as the absolute variant, but the relative power array supplies the Y
            // values.
            float[] relativePowerTrace = new float[0];
            float[] absolutePowerTrace = relativePowerTrace;
            float[] frequency = relativePowerTrace;
            var status = Gsm.Orfs.Results.FetchModulationPowerTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref frequency, ref absolutePowerTrace, ref relativePowerTrace);
            var relativePoints = new Point[relativePowerTrace.Length];
            for (int i = 0; i < relativePowerTrace.Length; i++)
            {
                relativePoints[i] = new Point(frequency[i], relativePowerTrace[i]);
            }

            relativePowerPointWaveform =
                new InstrumentFramework.RFSigAn.PointWaveform(Strings.ModulationRelativePowerTraceLabel, relativePoints);
            return status;
        }

        /// <inheritdoc />
        public int FetchOrfsSwitchingAbsolutePowerTrace(
            string selectorString, double timeout, ref InstrumentFramework.RFSigAn.PointWaveform absolutePowerPointWaveform)
        {
            // Same pattern as the modulation traces, but using the switching-transient power
            // fetch.
            float[] relativePowerTrace = new float[0];
            float[] absolutePowerTrace = relativePowerTrace;
            float[] frequency = relativePowerTrace;
            var status = Gsm.Orfs.Results.FetchSwitchingPowerTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref frequency, ref absolutePowerTrace, ref relativePowerTrace);
            var absolutePoints = new Point[absolutePowerTrace.Length];
            for (int i = 0; i < absolutePowerTrace.Length; i++)
            {
                absolutePoints[i] = new Point(frequency[i], absolutePowerTrace[i]);
            }

            absolutePowerPointWaveform =
                new InstrumentFramework.RFSigAn.PointWaveform(Strings.SwitchingAbsolutePowerTraceLabel, absolutePoints);
            return status;
        }

        /// <inheritdoc />
        public int FetchOrfsSwitchingRelativePowerTrace(
            string selectorString, double timeout, ref InstrumentFramework.RFSigAn.PointWaveform relativePowerPointWaveform)
        {
            // Switching relative trace: frequency as X, relative power as Y, with the same
            // shared-empty-array setup.
            float[] relativePowerTrace = new float[0];
            float[] absolutePowerTrace = relativePowerTrace;
            float[] frequency = relativePowerTrace;
            var status = Gsm.Orfs.Results.FetchSwitchingPowerTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString), timeout,
                ref frequency, ref absolutePowerTrace, ref relativePowerTrace);
            var relativePoints = new Point[relativePowerTrace.Length];
            for (int i = 0; i < relativePowerTrace.Length; i++)
            {
                relativePoints[i] = new Point(frequency[i], relativePowerTrace[i]);
            }

            relativePowerPointWaveform =
                new InstrumentFramework.RFSigAn.PointWaveform(Strings.SwitchingRelativePowerTraceLabel, relativePoints);
            return status;
        }

        /// <inheritdoc />
        public int FetchModulationResultsArray(string selectorString, double timeout, out double modulationCarrierPower,
            ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower,
            ref double[] upperAbsolutePower)
        {
            // Forwards to RFmx; the array contents and the carrier power come straight from the
            // fetch.
            return Gsm.Orfs.Results.FetchModulationResultsArray(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString),
                timeout, out modulationCarrierPower, ref lowerRelativePower, ref upperRelativePower,
                ref lowerAbsolutePower, ref upperAbsolutePower);
        }

        /// <inheritdoc />
        public int FetchSwitchingResultsArray(string selectorString, double timeout, out double switchingCarrierPower,
            ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower,
            ref double[] upperAbsolutePower)
        {
            // Switching counterpart of FetchModulationResultsArray, with the same selector
            // handling.
            return Gsm.Orfs.Results.FetchSwitchingResultsArray(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString),
                timeout, out switchingCarrierPower, ref lowerRelativePower, ref upperRelativePower,
                ref lowerAbsolutePower, ref upperAbsolutePower);
        }

        /// <inheritdoc />
        public void SendSoftwareEdgeTrigger()
        {
            // Triggers the instrument in software, for use when the trigger is configured for a
            // software edge.
            Gsm.SendSoftwareEdgeTrigger();
        }

        /// <summary>
        /// Gets the active result name
        /// </summary>
        /// <param name="instrSession">instrument session</param>
        /// <returns>active result name</returns>
        private string GetActiveResultName(NationalInstruments.RFmx.InstrMX.RFmxInstrMX instrSession)
        {
            // Any exception from the session query makes the result name empty, which matches the
            // name used when no configuration is committed.
            string defaultResultName;
            try
            {
                int stainfo_not_used = 0;
                instrSession.GetActiveResultName(SelectorStringUtility.BuildSignalString(ActiveSignalName),
                    PersonalityID, out defaultResultName, out stainfo_not_used);
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return defaultResultName;
        }

        /// <summary>
        /// Gets the string specifiers.
        /// </summary>
        /// <param name="selectorStringDictionary">selector string dictionary.</param>
        /// <param name="stringAppendActions">string append actions.</param>
        /// <returns>string specifiers.</returns>
        private string GetStringSpecifiers(IDictionary<string, int> selectorStringDictionary,
            IEnumerable<SelectorStringActionBuilder.ModeSelectorStringBuilderDelegate> stringAppendActions)
        {
            // Append actions run first, in order, each able to rewrite strAppend through its ref
            // parameter.
            string strAppend = string.Empty;

            foreach (var appendSpectrumStringAction in stringAppendActions)
            {
                appendSpectrumStringAction(this, selectorStringDictionary, ref strAppend);
            }

            // The signal specifier goes in front of what the actions built; for example signal
            // "S", current result "R" and both keys give the signal string for "S" followed by the
            // result string for "R".
            if (selectorStringDictionary.ContainsKey("GSMSignal"))
            {
                strAppend = SelectorStringUtility.AppendSelectorString(
                    SelectorStringUtility.BuildSignalString(ActiveSignalName), strAppend);
            }

            if (selectorStringDictionary.ContainsKey("GSMResult"))
            {
                // Snapshot results are addressed by their snapshot name, all others by their
                // result name.
                var resultName = CurrentResult.ResultType == ResultType.Snapshot
                    ? CurrentResult.SnapshotResultName
                    : CurrentResult.ResultName;
                strAppend = SelectorStringUtility.AppendSelectorString(strAppend,
                    NationalInstruments.RFmx.GsmMX.RFmxGsmMX.BuildResultString(resultName));
            }

            return strAppend;
        }

        /// <summary>
        /// Fetches the trace based on the Trace type that is specified as a parameter.
        /// </summary>
        /// <param name="selectorString">The selector string.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="pvtTraceType">Type of the pvt trace.</param>
        /// <param name="pvtTrace">The PVT trace.</param>
        /// <returns>RFmx status code.</returns>
        private int FetchPvtTrace(string selectorString, double timeout, PvtTraceType pvtTraceType,
            ref AnalogWaveform<float> pvtTrace)
        {
            AnalogWaveform<float> upperMaskTrace = null;
            AnalogWaveform<float> lowerMaskTrace = null;
            AnalogWaveform<float> signalPowerTrace = null;
            // One fetch returns upper mask, signal power and lower mask traces together, and the
            // requested type picks which one goes back.
            var result = Gsm.Pvt.Results.FetchPowerTrace(
                SelectorStringUtility.RemoveSignalSpecifierFromSelectorString(selectorString),
                timeout, ref upperMaskTrace, ref signalPowerTrace, ref lowerMaskTrace);

            // The chosen waveform is relabeled so its channel name matches the trace type; any
            // value other than upper mask or signal power falls through to the lower mask.
            if (pvtTraceType == PvtTraceType.upperMaskTrace)
            {
                pvtTrace = upperMaskTrace;
                pvtTrace.ChannelName = Strings.UpperMaskTraceLabel;
            }
            else if (pvtTraceType == PvtTraceType.signalPowerTrace)
            {
                pvtTrace = signalPowerTrace;
                pvtTrace.ChannelName = Strings.SignalPowerTraceLabel;
            }
            else
            {
                pvtTrace = lowerMaskTrace;
                pvtTrace.ChannelName = Strings.LowerMaskTraceLabel;
            }

            return result;
        }

        /// <summary>
        /// Defines PvtTraceType values
        /// </summary>
        private enum PvtTraceType
        {
            upperMaskTrace,
            signalPowerTrace,
            lowerMaskTrace
        }
    }
}
