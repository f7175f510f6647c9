/*
 * Builds the four ModAcc traces shown for a GSM signal: a constellation trace and EVM, magnitude
 * error and phase error waveform traces. CreateMeasurementTraces looks up the measurement-enabled
 * and all-traces-enabled attributes in the mode's attributes once and hands that pair to every
 * trace as the attributes that decide its availability. Each trace wraps a read-only attribute
 * that fetches its data through a StaticModeOperations delegate and reads with the shared selector
 * of signal 0 and result 0. Only the EVM trace has a visibility check that also depends on the
 * modulation type.
 */
using System.Collections.Generic;
using System.Linq;

using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.ViewModels;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.ModAcc.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Tag of the all-traces-enabled setting; it is combined with the measurement-enabled tag
        /// in every MeasurementTraceStateChecker built here.
        /// </summary>
        private static readonly string _measurementTraceEnabledTag = AttributeTag.ModAcc_AllTracesEnabled.ToString();
        private static readonly string _measurementEnabledTag = AttributeTag.ModAcc_MeasurementEnabled.ToString();
        /// <summary>
        /// Selector shared by all trace attributes: signal 0 and result 0, with no slot entry,
        /// unlike the per-slot result attributes.
        /// </summary>
        private static readonly Dictionary<string, int> _selectorString = new Dictionary<string, int> { { Gsm.Internal.Constants.SignalSpecifier, 0 }, { "GSMResult", 0 } };

        public static IEnumerable<ITrace> CreateMeasurementTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections, IMarkerCollection modeMarkerCollection)
        {
            // This one checker instance is shared by the EVM visibility check and by the magnitude
            // and phase error traces.
            var traceChecker = new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag);
            // The EVM trace is gated by both the trace checker and a modulation check whose list
            // names 8PSK, QPSK, 16QAM and 32QAM and no other type.
            var visibilityChecker = new VisibilityStateChecker(new IStateChecker[]
            {
                traceChecker,
                new ModulationTypeStateChecker(new List<ModulationType> { ModulationType.ModType8PSK, ModulationType.ModTypeQPSK, ModulationType.ModType16QAM, ModulationType.ModType32QAM })
            });

            // Built once, so all four traces receive the same two attributes.
            var attributesDeterminingTraceAvailability = CreateAttributesDeterminingTraceAvailability(modeAttributes);

            // The traces are returned in this order: constellation, EVM, magnitude error, phase
            // error. Only EVM uses visibilityChecker; the two error traces use traceChecker alone
            // and report in percent and radians.
            var traces = new List<ITrace>
            {
                TraceFactory.CreateConstellationTrace(
                        CreateComplexSingleArrayAttribute(),
                        attributesDeterminingTraceAvailability,
                        Resources.Strings.ConstellationTraceLabel,
                        ConfigurationLexicon.ModAccConstellationTrace),

                TraceFactory.CreateModAccTrace(
                        CreateAnalogWaveformAttribute(
                            Resources.Strings.EVMTraceLabel,
                            AttributeTag.ModAcc_Trace_EVMTrace.ToString(),
                            visibilityChecker,
                            new AttributeFactory.FetchAnalogWaveformDelegate(StaticModeOperations.FetchModAccEvmTrace),
                            new DefaultMetricUnitsChecker(Units.Percentage)),
                        attributesDeterminingTraceAvailability,
                        global::NationalInstruments.InstrumentFramework.Resources.Strings.Symbols,
                        Resources.Strings.EVMTraceLabel,
                        ConfigurationLexicon.ModAccEVMTrace, 
                        AxisType.Linear,
                        PlotType.Line),

                TraceFactory.CreateModAccTrace(
                        CreateAnalogWaveformAttribute(
                            Resources.Strings.MagnitudeErrorTraceLabel,
                            AttributeTag.ModAcc_Trace_MagnitudeErrorTrace.ToString(),
                            traceChecker,
                            new AttributeFactory.FetchAnalogWaveformDelegate(StaticModeOperations.FetchModAccMagnitudeErrorTrace),
                            new DefaultMetricUnitsChecker(Units.Percentage)),
                        attributesDeterminingTraceAvailability,
                        global::NationalInstruments.InstrumentFramework.Resources.Strings.Symbols,
                        Resources.Strings.MagnitudeErrorTraceLabel,
                        ConfigurationLexicon.ModAccMagnitudeErrorTrace,
                        AxisType.Linear,
                        PlotType.Line),

                TraceFactory.CreateModAccTrace(
                        CreateAnalogWaveformAttribute(
                            Resources.Strings.PhaseErrorTraceLabel,
                            AttributeTag.ModAcc_Trace_PhaseErrorTrace.ToString(),
                            traceChecker,
                            new AttributeFactory.FetchAnalogWaveformDelegate(StaticModeOperations.FetchModAccPhaseErrorTrace),
                            new DefaultMetricUnitsChecker(Units.Radians)),
                        attributesDeterminingTraceAvailability,
                            global::NationalInstruments.InstrumentFramework.Resources.Strings.Symbols,
                            Resources.Strings.PhaseErrorTraceLabel,
                            ConfigurationLexicon.ModAccPhaseErrorTrace,
                            AxisType.Linear,
                            PlotType.Line),
            };

            return traces;
        }

        /// <summary>
        /// The constellation attribute builds its own MeasurementTraceStateChecker from the same
        /// two tags instead of reusing traceChecker. Its selector builder is made from the shared
        /// selector, so it addresses the single element signal 0, result 0.
        /// </summary>
        private static IDriverAttribute CreateComplexSingleArrayAttribute()
        {
            return AttributeFactory.CreateComplexSingleArrayAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RefreshOnCreate | UpdateBehavior.RefreshBeforeSet | UpdateBehavior.RefreshOnGet,
                0,
                _selectorString,
                true,
                Resources.Strings.ConstellationTraceLabel,
                AttributeTag.ModAcc_Trace_ConstellationTrace.ToString(),             
                string.Empty,
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                new SingleElementSelectorStringsBuilder(_selectorString),
                new AttributeFactory.FetchComplexTraceArrayDelegate(StaticModeOperations.FetchModAccConstellationTrace),
                new DefaultMetricUnitsChecker(Units.None),
                Enumerable.Empty<string>());
        }

        /// <summary>
        /// Common factory for the three waveform traces. Only the label, tag, state checker, fetch
        /// delegate and units checker vary; access, refresh behavior, selector, Units.Dbm and
        /// double.NaN are the same for all of them.
        /// </summary>
        private static IDriverAttribute CreateAnalogWaveformAttribute(string label, string traceTag, IStateChecker stateChecker, AttributeFactory.FetchAnalogWaveformDelegate fetchAnalogWaveform, IUnitsChecker unitsChecker)
        {
            return AttributeFactory.CreateFloatWaveformAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RefreshOnCreate | UpdateBehavior.RefreshBeforeSet | UpdateBehavior.RefreshOnGet,
                0,
                _selectorString,
                true,
                label,
                traceTag,
                string.Empty,
                stateChecker,
                fetchAnalogWaveform,
                unitsChecker,
                Units.Dbm,
                double.NaN);
        }

        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            // Both lookups use this class's tags, so modeAttributes must hold the ModAcc
            // measurement-enabled and all-traces-enabled attributes.
            var measurementEnabledAttribute = AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementEnabledTag);
           var allTracesEnabledAttribute = AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementTraceEnabledTag);
            return new List<IDriverAttribute> { measurementEnabledAttribute, allTracesEnabledAttribute };
        }       
    }
}
