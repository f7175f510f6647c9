/*
 * Builds the single PVT trace for the Gsm mode from three read-only float waveform attributes:
 * signal power, upper mask and lower mask. CreateMeasurementTraces pulls the reference-level
 * attribute and the two enable attributes from the mode's attribute list by tag. It passes them,
 * with the waveforms and labels, to TraceFactory.CreatePvtTrace. Each waveform fetches through its
 * own StaticModeOperations delegate, pairs decibel units with Units.Seconds, and shares one static
 * selector of GSMSignal 0 and GSMResult 0. The two enable tags are static fields used both in the
 * waveform state checkers and in the availability lookup, so both refer to the same two settings.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using PvtResources = NationalInstruments.InstrumentFramework.RFmx.Gsm.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Pvt.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Returns a list holding exactly one trace. The reference level is looked up in
        /// modeAttributes by the dBm reference-level tag, and the waveforms come from
        /// CreatePvtTraceAttribute.
        /// </summary>
        public static IEnumerable<ITrace> CreateMeasurementTraces(
            IEnumerable<IDriverAttribute> modeAttributes,
            IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections,
            IMarkerCollection modeMarkerCollection
        )
        {
            var traces = new List<ITrace>();

            var pvtTrace = TraceFactory.CreatePvtTrace(
                CreatePvtTraceAttribute(),
                AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.ReferenceLevelInDbmUnit.ToString()),
                CreateAttributesDeterminingTraceAvailability(modeAttributes),
                NationalInstruments.InstrumentFramework.RFSigAn.Resources.Strings.TraceLabel,
                ConfigurationLexicon.PVTTrace
            );

            traces.Add(pvtTrace);

            return traces;
        }

        /// <summary>
        /// Returns the three waveform attributes in the order signal power, upper mask, lower mask.
        /// They differ only in label, tag and fetch delegate. Each call allocates a fresh list and
        /// new attribute objects.
        /// </summary>
        public static IEnumerable<IDriverAttribute> CreatePvtTraceAttribute()
        {
            var traceAttributes = new List<IDriverAttribute>();

            // The state checker takes both the measurement-enabled and all-traces-enabled tags,
            // matching the two attributes that CreateAttributesDeterminingTraceAvailability looks
            // up.
            traceAttributes.Add(AttributeFactory.CreateFloatWaveformAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                0,
                _selectorString,
                true,
                PvtResources.SignalPowerTraceLabel,
                AttributeTag.PVT_Trace_SignalPowerTrace.ToString(),
                string.Empty,
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                StaticModeOperations.FetchPvtSignalPowerTrace,
                new DefaultMetricUnitsChecker(Units.Decibel),
                Units.Seconds,
                double.NaN
            ));

            traceAttributes.Add(AttributeFactory.CreateFloatWaveformAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                0,
                _selectorString,
                true,
                PvtResources.UpperMaskTraceLabel,
                AttributeTag.PVT_Trace_UpperMaskTrace.ToString(),
                string.Empty,
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                StaticModeOperations.FetchPvtUpperMaskTrace,
                new DefaultMetricUnitsChecker(Units.Decibel),
                Units.Seconds,
                double.NaN
            ));

            traceAttributes.Add(AttributeFactory.CreateFloatWaveformAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.OnDriverCall | UpdateBehavior.OnInitializationResults,
                0,
                _selectorString,
                true,
                PvtResources.LowerMaskTraceLabel,
                AttributeTag.PVT_Trace_LowerMaskTrace.ToString(),
                string.Empty,
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementTraceEnabledTag),
                StaticModeOperations.FetchPvtLowerMaskTrace,
                new DefaultMetricUnitsChecker(Units.Decibel),
                Units.Seconds,
                double.NaN
            ));

            return traceAttributes;
        }

        /// <summary>
        /// Looks up, in this order, the measurement-enabled attribute and the all-traces-enabled
        /// attribute among modeAttributes. The trace factory receives them as the attributes
        /// governing availability.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            return new List<IDriverAttribute>()
                    {
                        AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementEnabledTag),
                        AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementTraceEnabledTag)
                    };
        }

        private static readonly string _measurementTraceEnabledTag = AttributeTag.PVT_AllTracesEnabled.ToString();
        private static readonly string _measurementEnabledTag = AttributeTag.PVT_MeasurementEnabled.ToString();
        /// <summary>
        /// One dictionary instance shared by all three waveforms and by every call. It has no
        /// GSMslotResult entry, unlike the per-slot result selectors.
        /// </summary>
        private static readonly Dictionary<string, int> _selectorString = new Dictionary<string, int>()
        {
            { "GSMSignal", 0},
            { "GSMResult", 0}
        };
    }
}
