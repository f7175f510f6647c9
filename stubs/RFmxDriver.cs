// Stand-in for the instrument driver (NationalInstruments.RFmx.InstrMX and .GsmMX), which is a
// device and cannot be had here. It is an in-memory session: named GSM signal configurations, one
// property store keyed by full selector string and attribute id, and a simulated acquisition that
// only the example or a test loads. It computes no measurement: a measured result is a copy of
// the acquisition that was loaded when the measurement ran.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.RFmx.GsmMX;

namespace NationalInstruments.RFmx.InstrMX
{
    public enum RFmxInstrMXPersonalities
    {
        Gsm,
    }

    public enum RFmxInstrMXSignalConfigurationState
    {
        Invalid,
        Committed,
        Uncommitted,
    }

    public class RFmxInstrMX : IDisposable
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        internal Dictionary<string, RFmxGsmMX> Signals { get; } = new Dictionary<string, RFmxGsmMX>();

        /// <summary>What the instrument's input holds; loaded by the example or a test.</summary>
        public SimulatedAcquisition Acquisition { get; set; }

        public void SetAttribute(string selectorString, int attributeId, object value)
        {
            _properties[Key(selectorString, attributeId)] = value;
        }

        /// <summary>
        /// Reads a stored property; a property never written is answered from the result that
        /// the selector names (the default result when it names none), if that result holds it.
        /// </summary>
        public bool TryGetAttribute(string selectorString, int attributeId, out object value)
        {
            if (_properties.TryGetValue(Key(selectorString, attributeId), out value))
            {
                return true;
            }

            var selector = new Selector(selectorString);
            return Signals.TryGetValue(selector.Signal, out var gsm) && gsm.TryGetResultValue(selector, attributeId, out value);
        }

        internal void RemoveAttribute(string selectorString, int attributeId)
        {
            _properties.Remove(Key(selectorString, attributeId));
        }

        public int GetSignalConfigurationState(string selectorString, RFmxInstrMXPersonalities personality, out RFmxInstrMXSignalConfigurationState signalConfigurationState, out ulong timeStamp)
        {
            var gsm = Signal(selectorString);
            signalConfigurationState = gsm.CommitCount > 0 ? RFmxInstrMXSignalConfigurationState.Committed : RFmxInstrMXSignalConfigurationState.Uncommitted;
            timeStamp = gsm.CommitCount;
            return 0;
        }

        public int GetActiveResultName(string selectorString, RFmxInstrMXPersonalities personality, out string resultName, out int resultState)
        {
            var gsm = Signal(selectorString);
            resultName = gsm.ActiveResultName;
            resultState = gsm.IsMeasured(resultName) ? 1 : 0;
            return 0;
        }

        public void Dispose()
        {
            Signals.Values.ToList().ForEach(gsm => gsm.Dispose());
            _properties.Clear();
        }

        private RFmxGsmMX Signal(string selectorString)
        {
            var name = new Selector(selectorString).Signal;
            return Signals.TryGetValue(name, out var gsm) ? gsm : throw new ArgumentException($"No GSM signal configuration is named '{name}'.");
        }

        private static string Key(string selectorString, int attributeId) => selectorString + "|" + attributeId;
    }

    public static class RFmxGsmMXExtension
    {
        public static RFmxGsmMX GetGsmSignalConfiguration(this RFmxInstrMX instrSession)
        {
            return GetGsmSignalConfiguration(instrSession, string.Empty);
        }

        public static RFmxGsmMX GetGsmSignalConfiguration(this RFmxInstrMX instrSession, string signalName)
        {
            if (!instrSession.Signals.TryGetValue(signalName, out var gsm))
            {
                gsm = new RFmxGsmMX(instrSession, signalName);
                instrSession.Signals[signalName] = gsm;
            }

            return gsm;
        }
    }
}

namespace NationalInstruments.RFmx.InstrMX.Fx45
{
    public static class Field
    {
        public enum Units
        {
            None,
        }
    }
}

namespace NationalInstruments.RFmx.GsmMX
{
    using NationalInstruments.RFmx.InstrMX;

    [Flags]
    public enum RFmxGsmMXMeasurementTypes
    {
        ModAcc = 1,
        Pvt = 2,
        Orfs = 4,
    }

    public enum RFmxGsmMXPropertyId
    {
        ReferenceLevel = 4194306,
        TriggerType = 4194308,
        SelectedPorts = 4198397,
        ModAccMeasurementEnabled = 4198400,
        OrfsMeasurementEnabled = 4202496,
        PvtMeasurementEnabled = 4206592,
    }

    /// <summary>One part (modulation or switching) of a simulated ORFS acquisition.</summary>
    public sealed class OrfsAcquisition
    {
        public float[] TraceFrequency { get; set; }

        public float[] TraceAbsolutePower { get; set; }

        public float[] TraceRelativePower { get; set; }

        public double CarrierPower { get; set; }

        public double[] LowerRelativePower { get; set; }

        public double[] UpperRelativePower { get; set; }

        public double[] LowerAbsolutePower { get; set; }

        public double[] UpperAbsolutePower { get; set; }
    }

    /// <summary>What the simulated instrument input holds. Nothing in the stand-in fills it.</summary>
    public sealed class SimulatedAcquisition
    {
        public double PeakPower { get; set; }

        public float[] PvtSignalPower { get; set; }

        public float[] PvtUpperMask { get; set; }

        public float[] PvtLowerMask { get; set; }

        public double PvtSampleInterval { get; set; }

        public ComplexSingle[] Constellation { get; set; }

        public float[] EvmTrace { get; set; }

        public float[] MagnitudeErrorTrace { get; set; }

        public float[] PhaseErrorTrace { get; set; }

        public OrfsAcquisition OrfsModulation { get; set; }

        public OrfsAcquisition OrfsSwitching { get; set; }

        /// <summary>Scalar results by attribute id ("4198408"), or per slot ("slot1/4206604").</summary>
        public Dictionary<string, double> Scalars { get; set; } = new Dictionary<string, double>();
    }

    /// <summary>A selector string split into its signal, result and remaining parts.</summary>
    internal sealed class Selector
    {
        public Selector(string selectorString)
        {
            var parts = (selectorString ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
            Signal = Value(parts, "signal::");
            Result = Value(parts, "result::");
            Rest = string.Join("/", parts.Where(part => !part.Contains("::")));
        }

        public string Signal { get; }

        public string Result { get; }

        public string Rest { get; }

        public static string Append(string first, string second)
        {
            return string.IsNullOrEmpty(first) ? second ?? string.Empty : string.IsNullOrEmpty(second) ? first : first + "/" + second;
        }

        private static string Value(string[] parts, string prefix)
        {
            return parts.FirstOrDefault(part => part.StartsWith(prefix, StringComparison.Ordinal))?.Substring(prefix.Length) ?? string.Empty;
        }
    }

    public sealed class RFmxGsmMX : IDisposable
    {
        private static readonly Dictionary<RFmxGsmMXMeasurementTypes, RFmxGsmMXPropertyId> _enabledProperties = new Dictionary<RFmxGsmMXMeasurementTypes, RFmxGsmMXPropertyId>
        {
            { RFmxGsmMXMeasurementTypes.ModAcc, RFmxGsmMXPropertyId.ModAccMeasurementEnabled },
            { RFmxGsmMXMeasurementTypes.Pvt, RFmxGsmMXPropertyId.PvtMeasurementEnabled },
            { RFmxGsmMXMeasurementTypes.Orfs, RFmxGsmMXPropertyId.OrfsMeasurementEnabled },
        };

        private readonly RFmxInstrMX _session;
        private readonly string _signalName;
        private readonly Dictionary<string, (RFmxGsmMXMeasurementTypes Measurements, SimulatedAcquisition Data)> _results = new Dictionary<string, (RFmxGsmMXMeasurementTypes, SimulatedAcquisition)>();
        private readonly HashSet<string> _pendingResults = new HashSet<string>();
        private bool _disposed;

        internal RFmxGsmMX(RFmxInstrMX session, string signalName)
        {
            _session = session;
            _signalName = signalName;
            ModAcc = new RFmxGsmMXModAcc(this);
            Orfs = new RFmxGsmMXOrfs(this);
            Pvt = new RFmxGsmMXPvt(this);
        }

        public RFmxGsmMXModAcc ModAcc { get; }

        public RFmxGsmMXOrfs Orfs { get; }

        public RFmxGsmMXPvt Pvt { get; }

        internal ulong CommitCount { get; private set; }

        internal string ActiveResultName { get; private set; } = string.Empty;

        public static string BuildResultString(string resultName)
        {
            return string.IsNullOrEmpty(resultName) ? string.Empty : "result::" + resultName;
        }

        public static string BuildOffsetString(string selectorString, int offsetNumber)
        {
            return Selector.Append(selectorString, "offset" + offsetNumber);
        }

        public static string BuildSlotString(string selectorString, int slotNumber)
        {
            return Selector.Append(selectorString, "slot" + slotNumber);
        }

        /// <summary>
        /// Each measurement's enabled property is written as true or false at the signal level. The
        /// enableAllTraces argument is ignored here, while in RFmx it turns on the traces of the
        /// selected measurements.
        /// </summary>
        public int SelectMeasurements(string selectorString, RFmxGsmMXMeasurementTypes measurements, bool enableAllTraces)
        {
            foreach (var pair in _enabledProperties)
            {
                _session.SetAttribute(Full(selectorString), (int)pair.Value, measurements.HasFlag(pair.Key));
            }

            return 0;
        }

        /// <summary>
        /// The measurement interval is ignored and no measurement is made. The reference level is
        /// simply the loaded acquisition's PeakPower, whereas RFmx measures the input over the
        /// given interval to choose the level. It throws when no acquisition is loaded.
        /// </summary>
        public int AutoLevel(string selectorString, double measurementInterval, out double referenceLevel)
        {
            referenceLevel = Input().PeakPower;
            _session.SetAttribute(Full(selectorString), (int)RFmxGsmMXPropertyId.ReferenceLevel, referenceLevel);
            return 0;
        }

        public int GetAllNamedResultNames(string selectorString, out string[] resultNames, out bool defaultResultValid)
        {
            CheckNotDisposed();
            resultNames = _results.Keys.Where(name => name.Length > 0).ToArray();
            defaultResultValid = _results.ContainsKey(string.Empty);
            return 0;
        }

        public int AbortMeasurements(string selectorString)
        {
            CheckNotDisposed();
            _pendingResults.Clear();
            return 0;
        }

        public int Commit(string selectorString)
        {
            CheckNotDisposed();
            CommitCount++;
            return 0;
        }

        /// <summary>
        /// Measures into the named result at once, or on SendSoftwareEdgeTrigger when the trigger
        /// type property is software edge (3).
        /// </summary>
        public int Initiate(string selectorString, string resultName)
        {
            Commit(selectorString);
            if (_session.TryGetAttribute(Full(string.Empty), (int)RFmxGsmMXPropertyId.TriggerType, out var triggerType) && Convert.ToInt64(triggerType) == 3)
            {
                _pendingResults.Add(resultName ?? string.Empty);
                return 0;
            }

            Measure(resultName);
            return 0;
        }

        public int SendSoftwareEdgeTrigger()
        {
            CheckNotDisposed();
            foreach (var resultName in _pendingResults.ToList())
            {
                Measure(resultName);
            }

            _pendingResults.Clear();
            return 0;
        }

        /// <summary>
        /// The samples are only checked to be non-empty. The result holds the loaded acquisition,
        /// not an analysis of iq, unlike RFmx, which measures the waveform it is given.
        /// resetAveraging and reserved are ignored.
        /// </summary>
        public int AnalyzeIQ1Waveform(string selectorString, string resultName, ComplexWaveform<ComplexSingle> iq, bool resetAveraging, long reserved)
        {
            if (iq?.Samples is null || iq.Samples.Length == 0)
            {
                throw new ArgumentException("The IQ waveform holds no samples.", nameof(iq));
            }

            Measure(resultName);
            return 0;
        }

        /// <summary>
        /// Nothing is awaited and the timeout is ignored. A result still waiting for its software
        /// trigger throws TimeoutException at once, and a result never measured throws
        /// InvalidOperationException. RFmx instead blocks for up to the timeout until the
        /// measurement completes.
        /// </summary>
        public int WaitForMeasurementComplete(string selectorString, double timeout)
        {
            Result(selectorString);
            return 0;
        }

        public int CheckMeasurementStatus(string selectorString, out bool isDone)
        {
            CheckNotDisposed();
            isDone = IsMeasured(new Selector(selectorString).Result);
            return 0;
        }

        /// <summary>
        /// Only the stored value is removed, so a later read falls back to the named result's
        /// scalars or finds nothing. RFmx instead restores the attribute's default value.
        /// </summary>
        public int ResetAttribute(string selectorString, RFmxGsmMXPropertyId attributeId)
        {
            CheckNotDisposed();
            _session.RemoveAttribute(Full(selectorString), (int)attributeId);
            return 0;
        }

        public int GetSelectedPorts(string selectorString, out string selectedPorts)
        {
            CheckNotDisposed();
            selectedPorts = _session.TryGetAttribute(Full(selectorString), (int)RFmxGsmMXPropertyId.SelectedPorts, out var value) ? (string)value : string.Empty;
            return 0;
        }

        public void Dispose()
        {
            _disposed = true;
            _session.Signals.Remove(_signalName);
        }

        internal bool IsMeasured(string resultName) => _results.ContainsKey(resultName ?? string.Empty);

        internal bool TryGetResultValue(Selector selector, int attributeId, out object value)
        {
            value = null;
            var key = Selector.Append(selector.Rest, attributeId.ToString());
            if (_results.TryGetValue(selector.Result, out var result) && result.Data.Scalars != null && result.Data.Scalars.TryGetValue(key, out var scalar))
            {
                value = scalar;
                return true;
            }

            return false;
        }

        /// <summary>The data of the result that the selector names, measured for the given measurement.</summary>
        internal SimulatedAcquisition Fetch(string selectorString, RFmxGsmMXMeasurementTypes measurement)
        {
            var result = Result(selectorString);
            return result.Measurements.HasFlag(measurement) ? result.Data : throw new InvalidOperationException($"The {measurement} measurement was not enabled when this result was measured.");
        }

        private (RFmxGsmMXMeasurementTypes Measurements, SimulatedAcquisition Data) Result(string selectorString)
        {
            CheckNotDisposed();
            var name = new Selector(selectorString).Result;
            if (_pendingResults.Contains(name))
            {
                throw new TimeoutException($"The measurement into result '{name}' is waiting for its trigger.");
            }

            return _results.TryGetValue(name, out var result) ? result : throw new InvalidOperationException($"No measurement has been made into result '{name}'.");
        }

        private void Measure(string resultName)
        {
            var data = Input();
            var measurements = _enabledProperties
                .Where(pair => _session.TryGetAttribute(Full(string.Empty), (int)pair.Value, out var enabled) && Convert.ToBoolean(enabled))
                .Aggregate((RFmxGsmMXMeasurementTypes)0, (all, pair) => all | pair.Key);
            _results[resultName ?? string.Empty] = (measurements, data);
            ActiveResultName = resultName ?? string.Empty;
        }

        private SimulatedAcquisition Input()
        {
            CheckNotDisposed();
            return _session.Acquisition ?? throw new InvalidOperationException("No acquisition is loaded at the instrument's input.");
        }

        private string Full(string selectorString)
        {
            return Selector.Append(string.IsNullOrEmpty(_signalName) ? string.Empty : "signal::" + _signalName, selectorString);
        }

        private void CheckNotDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(RFmxGsmMX));
            }
        }
    }

    public sealed class RFmxGsmMXModAcc
    {
        internal RFmxGsmMXModAcc(RFmxGsmMX gsm) => Results = new RFmxGsmMXModAccResults(gsm);

        public RFmxGsmMXModAccResults Results { get; }
    }

    public sealed class RFmxGsmMXOrfs
    {
        internal RFmxGsmMXOrfs(RFmxGsmMX gsm) => Results = new RFmxGsmMXOrfsResults(gsm);

        public RFmxGsmMXOrfsResults Results { get; }
    }

    public sealed class RFmxGsmMXPvt
    {
        internal RFmxGsmMXPvt(RFmxGsmMX gsm) => Results = new RFmxGsmMXPvtResults(gsm);

        public RFmxGsmMXPvtResults Results { get; }
    }

    public sealed class RFmxGsmMXModAccResults
    {
        private readonly RFmxGsmMX _gsm;

        internal RFmxGsmMXModAccResults(RFmxGsmMX gsm) => _gsm = gsm;

        /// <summary>
        /// Like every fetch here, it ignores the timeout and reads the stored result at once. It
        /// throws if that result was measured without ModAcc enabled. RFmx waits for up to the
        /// timeout for the measurement to finish.
        /// </summary>
        public int FetchConstellationTrace(string selectorString, double timeout, ref ComplexSingle[] constellation)
        {
            constellation = Copy(_gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.ModAcc).Constellation);
            return 0;
        }

        public int FetchEvmTrace(string selectorString, double timeout, ref AnalogWaveform<float> evm)
        {
            evm = PerSymbol(_gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.ModAcc).EvmTrace);
            return 0;
        }

        public int FetchMagnitudeErrorTrace(string selectorString, double timeout, ref AnalogWaveform<float> magnitudeError)
        {
            magnitudeError = PerSymbol(_gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.ModAcc).MagnitudeErrorTrace);
            return 0;
        }

        public int FetchPhaseErrorTrace(string selectorString, double timeout, ref AnalogWaveform<float> phaseError)
        {
            phaseError = PerSymbol(_gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.ModAcc).PhaseErrorTrace);
            return 0;
        }

        private static AnalogWaveform<float> PerSymbol(float[] samples) => new AnalogWaveform<float>(Copy(samples), 0, 1);

        internal static T[] Copy<T>(T[] samples) => (samples ?? Array.Empty<T>()).ToArray();
    }

    public sealed class RFmxGsmMXOrfsResults
    {
        private readonly RFmxGsmMX _gsm;

        internal RFmxGsmMXOrfsResults(RFmxGsmMX gsm) => _gsm = gsm;

        public int FetchModulationPowerTrace(string selectorString, double timeout, ref float[] offsetFrequency, ref float[] absolutePower, ref float[] relativePower)
        {
            return FetchTrace(Part(selectorString, modulation: true), ref offsetFrequency, ref absolutePower, ref relativePower);
        }

        public int FetchSwitchingPowerTrace(string selectorString, double timeout, ref float[] offsetFrequency, ref float[] absolutePower, ref float[] relativePower)
        {
            return FetchTrace(Part(selectorString, modulation: false), ref offsetFrequency, ref absolutePower, ref relativePower);
        }

        public int FetchModulationResultsArray(string selectorString, double timeout, out double carrierPower, ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower, ref double[] upperAbsolutePower)
        {
            return FetchArrays(Part(selectorString, modulation: true), out carrierPower, ref lowerRelativePower, ref upperRelativePower, ref lowerAbsolutePower, ref upperAbsolutePower);
        }

        public int FetchSwitchingResultsArray(string selectorString, double timeout, out double carrierPower, ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower, ref double[] upperAbsolutePower)
        {
            return FetchArrays(Part(selectorString, modulation: false), out carrierPower, ref lowerRelativePower, ref upperRelativePower, ref lowerAbsolutePower, ref upperAbsolutePower);
        }

        private OrfsAcquisition Part(string selectorString, bool modulation)
        {
            var data = _gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.Orfs);
            return (modulation ? data.OrfsModulation : data.OrfsSwitching) ?? new OrfsAcquisition();
        }

        private static int FetchTrace(OrfsAcquisition part, ref float[] offsetFrequency, ref float[] absolutePower, ref float[] relativePower)
        {
            offsetFrequency = RFmxGsmMXModAccResults.Copy(part.TraceFrequency);
            absolutePower = RFmxGsmMXModAccResults.Copy(part.TraceAbsolutePower);
            relativePower = RFmxGsmMXModAccResults.Copy(part.TraceRelativePower);
            return 0;
        }

        private static int FetchArrays(OrfsAcquisition part, out double carrierPower, ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower, ref double[] upperAbsolutePower)
        {
            carrierPower = part.CarrierPower;
            lowerRelativePower = RFmxGsmMXModAccResults.Copy(part.LowerRelativePower);
            upperRelativePower = RFmxGsmMXModAccResults.Copy(part.UpperRelativePower);
            lowerAbsolutePower = RFmxGsmMXModAccResults.Copy(part.LowerAbsolutePower);
            upperAbsolutePower = RFmxGsmMXModAccResults.Copy(part.UpperAbsolutePower);
            return 0;
        }
    }

    public sealed class RFmxGsmMXPvtResults
    {
        private readonly RFmxGsmMX _gsm;

        internal RFmxGsmMXPvtResults(RFmxGsmMX gsm) => _gsm = gsm;

        public int FetchPowerTrace(string selectorString, double timeout, ref AnalogWaveform<float> upperMask, ref AnalogWaveform<float> signalPower, ref AnalogWaveform<float> lowerMask)
        {
            var data = _gsm.Fetch(selectorString, RFmxGsmMXMeasurementTypes.Pvt);
            upperMask = new AnalogWaveform<float>(RFmxGsmMXModAccResults.Copy(data.PvtUpperMask), 0, data.PvtSampleInterval);
            signalPower = new AnalogWaveform<float>(RFmxGsmMXModAccResults.Copy(data.PvtSignalPower), 0, data.PvtSampleInterval);
            lowerMask = new AnalogWaveform<float>(RFmxGsmMXModAccResults.Copy(data.PvtLowerMask), 0, data.PvtSampleInterval);
            return 0;
        }
    }
}
