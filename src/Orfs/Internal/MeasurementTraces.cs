/*
 * Builds four ORFS power traces: modulation and switching power, each in absolute (dBm) and
 * relative (dB) form. For each trace a point-waveform attribute is made from a label, trace tag,
 * visibility checker, fetch delegate and units checker. That attribute is handed to
 * TraceFactory.CreateOrfsTrace along with the availability attributes, units, unit text, label and
 * a configuration entry. Each call builds one visibility checker for modulation and one for
 * switching, and each is shared by the two traces of its kind. Only the tag strings and the
 * selector dictionary are kept between calls.
 */
using NationalInstruments;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Orfs.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Tag names used twice: by the trace state check in each visibility checker and by the
        /// lookup of the availability attributes.
        /// </summary>
        private static readonly string _measurementTraceEnabledTag = AttributeTag.ORFS_AllTracesEnabled.ToString();
        private static readonly string _measurementEnabledTag = AttributeTag.ORFS_MeasurementEnabled.ToString();

        /// <summary>
        /// One selector dictionary, with "GSMSignal" and "GSMResult" each mapped to 0, is passed to
        /// every trace attribute; readonly fixes only the reference, so changing an entry would
        /// affect all four traces.
        /// </summary>
        private static readonly Dictionary<string, int> _selectorString =
            new Dictionary<string, int>
            {
                { "GSMSignal", 0 },
                { "GSMResult", 0 },
            };

        /// <summary>
        /// Creates measurement specific traces
        /// </summary>
        /// <param name="modeAttributes">mode driver attributes</param>
        /// <param name="modeRepeatedAttributesCollections">mode-level collection attributes</param>
        /// <param name="modeMarkerCollection">mode level marker collection</param>
        /// <returns>Traces measurement trace model items as ITraces</returns>
        public static IEnumerable<ITrace> CreateMeasurementTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections,
            IMarkerCollection modeMarkerCollection)
        {
            // Modulation checker: a trace state check on the measurement-enabled and
            // all-traces-enabled tags, plus a measurement type check listing
            // ModulationAndSwitching and Modulation, so Switching is not in its list.
            var modulationVisibilityStateChecker = new VisibilityStateChecker(new List<IStateChecker>()
            {
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                new MeasurementTypeStateChecker(new List<MeasurementType>()
                    {
                        MeasurementType.ModulationAndSwitching,
                        MeasurementType.Modulation,
                    })
            });
            // Same trace state check, but the type list holds ModulationAndSwitching and
            // Switching; ModulationAndSwitching is in the lists of both checkers.
            var switchingVisibilityStateChecker = new VisibilityStateChecker(new List<IStateChecker>()
            {
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                new MeasurementTypeStateChecker(new List<MeasurementType>()
                    {
                        MeasurementType.ModulationAndSwitching,
                        MeasurementType.Switching,
                    })
            });
            // Looked up once per call and the same list goes to all four traces, with the
            // measurement-enabled attribute first and the all-traces-enabled attribute second.
            var driverAttributesDeterminingTraceAvailability = CreateAttributesDeterminingTraceAvailability(modeAttributes);

            // Returned in the order modulation absolute, switching absolute, modulation relative,
            // switching relative. Absolute traces use Units.Dbm for both the units checker and the
            // trace; relative ones use Units.Db.
            return new List<ITrace>()
            {
                TraceFactory.CreateOrfsTrace(
                                             CreatePointWaveformAttribute(
                                                Resources.Strings.ModulationAbsolutePowerTraceLabel,
                                                AttributeTag.ORFS_Trace_ModulationAbsolutePowerTrace.ToString(),
                                                modulationVisibilityStateChecker,
                                                StaticModeOperations.FetchOrfsModulationAbsolutePowerTrace,
                                                new DefaultMetricUnitsChecker(Units.Dbm)),
                                             driverAttributesDeterminingTraceAvailability,
                                             Units.Dbm,
                                             Strings.Dbm,
                                             Resources.Strings.ModulationAbsolutePowerTraceLabel,
                                             ConfigurationLexicon.OrfsModulationAbsolutePowerTrace),

                 TraceFactory.CreateOrfsTrace(
                                              CreatePointWaveformAttribute(
                                              Resources.Strings.SwitchingAbsolutePowerTraceLabel,
                                              AttributeTag.ORFS_Trace_SwitchingAbsolutePowerTrace.ToString(),
                                              switchingVisibilityStateChecker,
                                              StaticModeOperations.FetchOrfsSwitchingAbsolutePowerTrace,
                                              new DefaultMetricUnitsChecker(Units.Dbm)),
                                              driverAttributesDeterminingTraceAvailability,
                                              Units.Dbm,
                                              Strings.Dbm,
                                              Resources.Strings.SwitchingAbsolutePowerTraceLabel,
                                              ConfigurationLexicon.OrfsSwitchingAbsolutePowerTrace),

                TraceFactory.CreateOrfsTrace(
                                            CreatePointWaveformAttribute(
                                                Resources.Strings.ModulationRelativePowerTraceLabel,
                                                AttributeTag.ORFS_Trace_ModulationRelativePowerTrace.ToString(),
                                                modulationVisibilityStateChecker,
                                                StaticModeOperations.FetchOrfsModulationRelativePowerTrace,
                                                new DefaultMetricUnitsChecker(Units.Db)),
                                            driverAttributesDeterminingTraceAvailability,
                                            Units.Db,
                                            Strings.Db,
                                            Resources.Strings.ModulationRelativePowerTraceLabel,
                                            ConfigurationLexicon.OrfsModulationRelativePowerTrace),

                TraceFactory.CreateOrfsTrace(
                                             CreatePointWaveformAttribute(
                                                Resources.Strings.SwitchingRelativePowerTraceLabel,
                                                AttributeTag.ORFS_Trace_SwitchingRelativePowerTrace.ToString(),
                                                switchingVisibilityStateChecker,
                                                StaticModeOperations.FetchOrfsSwitchingRelativePowerTrace,
                                                new DefaultMetricUnitsChecker(Units.Db)),
                                             driverAttributesDeterminingTraceAvailability,
                                             Units.Db,
                                             Strings.Db,
                                             Resources.Strings.SwitchingRelativePowerTraceLabel,
                                             ConfigurationLexicon.OrfsSwitchingRelativePowerTrace)
            };
        }

        /// <summary>
        /// Wraps AttributeFactory.CreatePointWaveformAttribute so that the four traces differ only
        /// in label, tag, visibility checker, fetch delegate and units checker.
        /// </summary>
        private static IDriverAttribute CreatePointWaveformAttribute(
          string label,
          string traceTag,
          IStateChecker stateChecker,
          AttributeFactory.FetchPointTraceDelegate pointWaveform,
          IUnitsChecker unitsChecker)
        {
            // Every trace gets the same access, update behavior, 0, shared selector dictionary,
            // true, empty string and Units.None; the per-trace unit is carried here by
            // unitsChecker and later by the units given to CreateOrfsTrace.
            return AttributeFactory.CreatePointWaveformAttribute(
                AttributeAccess.Get,
                UpdateBehavior.WhenRequiredByAcquisition,
                0,
                _selectorString,
                true,
                label,
                traceTag,
                string.Empty,
                stateChecker,
                pointWaveform,
                Units.None,
                unitsChecker);
        }


        /// <summary>
        /// The list is built eagerly, so both lookups in modeAttributes run when
        /// CreateMeasurementTraces is called rather than when a trace reads the list.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(
IEnumerable<IDriverAttribute> modeAttributes)
        {
            return new List<IDriverAttribute>()
            {
            AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementEnabledTag),
            AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementTraceEnabledTag)
            };
        }
    }
}
