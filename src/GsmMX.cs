#pragma warning disable CS1591
using System.Collections.Generic;
using NationalInstruments.RFmx.GsmMX;
using NationalInstruments.RFmx.InstrMX;
namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Members are grouped by prefix: ModAcc, ORFS, PVT and Trigger items, plus general acquisition
    /// settings. No member has an explicit value, so each one is numbered by its position from 0.
    /// Inserting or reordering a member therefore shifts the numeric value of every later member,
    /// which matters anywhere these tags are stored or compared as integers.
    /// </summary>
    public enum AttributeTag
    {
        Advanced_AutoLevelInitialReferenceLevel,
        Advanced_LimitedConfigurationChange,
        AutoLevel,
        AutoLevel_ActionButton,
        AutoLevel_Measurement_Interval,
        AutoTSCDetectionEnabled,
        Band,
        BurstSynchronizationType,
        BurstType,
        BurstType_ForFirstSlot,
        CenterFrequency,
        DeembeddingFilePath,
        ExternalAttenuation,
        HBFilterWidth,
        LinkDirection,
        ModAcc_AllTracesEnabled,
        ModAcc_Averaging_Count,
        ModAcc_Averaging_Enabled,
        ModAcc_DroopCompensationEnabled,
        ModAcc_MeasurementEnabled,
        ModAcc_NumberofAnalysisThreads,
        ModAcc_Results_DetectedTSC,
        ModAcc_Results_EVM_95thpercentile,
        ModAcc_Results_EVM_AmplitudeDroop_Maximum,
        ModAcc_Results_EVM_AmplitudeDroop_Mean,
        ModAcc_Results_EVM_FrequencyError_Maximum,
        ModAcc_Results_EVM_FrequencyError_Mean,
        ModAcc_Results_EVM_MagnitudeError_95thpercentile,
        ModAcc_Results_EVM_MagnitudeError_Maximum,
        ModAcc_Results_EVM_MagnitudeError_MaximumPeak,
        ModAcc_Results_EVM_MagnitudeError_MeanPeak,
        ModAcc_Results_EVM_MagnitudeError_Mean,
        ModAcc_Results_EVM_MaximumPeak,
        ModAcc_Results_EVM_MaximumRMS,
        ModAcc_Results_EVM_MeanPeak,
        ModAcc_Results_EVM_MeanRMS,
        ModAcc_Results_EVM_PeakEVMSymbol,
        ModAcc_Results_EVM_PhaseError_95thpercentile,
        ModAcc_Results_EVM_PhaseError_Maximum,
        ModAcc_Results_EVM_PhaseError_MaximumPeak,
        ModAcc_Results_EVM_PhaseError_Mean,
        ModAcc_Results_EVM_PhaseError_MeanPeak,
        ModAcc_Results_IQGainImbalance_Maximum,
        ModAcc_Results_IQGainImbalance_Mean,
        ModAcc_Results_IQOriginOffset_Maximum,
        ModAcc_Results_IQOriginOffset_Mean,
        ModAcc_Results_PFER_PhaseError_95thpercentile,
        ModAcc_Results_PFER_PhaseError_MaximumPeak,
        ModAcc_Results_PFER_PhaseError_MaximumRMS,
        ModAcc_Results_PFER_PhaseError_MeanPeak,
        ModAcc_Results_PFER_PhaseError_MeanRMS,
        ModAcc_Results_PFER_PhaseError_PeakSymbol,
        ModAcc_Results_PFER_FrequencyError_Maximum,
        ModAcc_Results_PFER_FrequencyError_Mean,
        ModAcc_Result_SlotIndex,
        ModAcc_Trace_ConstellationTrace,
        ModAcc_Trace_EVMTrace,
        ModAcc_Trace_MagnitudeErrorTrace,
        ModAcc_Trace_PhaseErrorTrace,
        ModulationType,
        ModulationType_ForFirstSlot,
        NumberofTimeslots,
        ORFS_AllTracesEnabled,
        ORFS_Averaging_Count,
        ORFS_Averaging_Enabled,
        ORFS_Averaging_Type,
        ORFS_EvaluationSymbols_IncludeTSC,
        ORFS_EvaluationSymbols_Scope,
        ORFS_EvaluationSymbols_Start,
        ORFS_EvaluationSymbols_Stop,
        ORFS_MeasurementEnabled,
        ORFS_MeasurementType,
        ORFS_Modulation_CarrierRBW,
        ORFS_Modulation_NumberofOffsets,
        ORFS_Modulation_OffsetFrequency,
        ORFS_Modulation_OffsetIndex,
        ORFS_Modulation_OffsetRBW,
        ORFS_NumberofAnalysisThreads,
        ORFS_NoiseCompensationEnabled,
        ORFS_OffsetFrequencyMode,
        ORFS_Results_Modulation_CarrierPower,
        ORFS_Results_Modulation_OffsetFrequency,
        ORFS_Results_Modulation_LowerAbsolutePower,
        ORFS_Results_Modulation_LowerRelativePower,
        ORFS_Results_Modulation_UpperAbsolutePower,
        ORFS_Results_Modulation_UpperRelativePower,
        ORFS_Results_Switching_CarrierPower,
        ORFS_Results_Switching_OffsetFrequency,
        ORFS_Results_Switching_LowerAbsolutePower,
        ORFS_Results_Switching_LowerRelativePower,
        ORFS_Results_Switching_UpperAbsolutePower,
        ORFS_Results_Switching_UpperRelativePower,
        ORFS_Switching_CarrierRBW,
        ORFS_Switching_NumberofOffsets,
        ORFS_Switching_OffsetFrequency,
        ORFS_Switching_OffsetIndex,
        ORFS_Switching_OffsetRBW,
        ORFS_Trace_ModulationAbsolutePowerTrace,
        ORFS_Trace_ModulationRelativePowerTrace,
        ORFS_Trace_SwitchingAbsolutePowerTrace,
        ORFS_Trace_SwitchingRelativePowerTrace,
        PowerControlLevel,
        PVT_AllTracesEnabled,
        PVT_Averaging_Count,
        PVT_Averaging_Enabled,
        PVT_Averaging_Type,
        PVT_MeasurementEnabled,
        PVT_NumberofAnalysisThreads,
        PVT_RBW_Filter_Bandwidth,
        PVT_Results_MeasurementStatus,
        PVT_Result_SlotIndex,
        PVT_Results_Slot_AveragePower,
        PVT_Results_Slot_BurstThreshold,
        PVT_Results_Slot_BurstWidth,
        PVT_Results_Slot_MaximumPower,
        PVT_Results_Slot_MeasurementStatus,
        PVT_Results_Slot_MinimumPower,
        PVT_Trace_LowerMaskTrace,
        PVT_Trace_SignalPowerTrace,
        PVT_Trace_UpperMaskTrace,
        ReferenceLevel,
        ReferenceLevelHeadroom,
        ReferenceLevelInDbmUnit,
        Results_NumberofTimeslots,
        SelectedPort,
        SignalStructure,
        SlotIndex,
        TimingAdvance,
        Trigger_Delay,
        Trigger_DigitalEdge_Edge,
        Trigger_DigitalEdge_Source,
        Trigger_IQPowerEdge_Level,
        Trigger_IQPowerEdge_LevelType,
        Trigger_IQPowerEdge_Slope,
        Trigger_IQPowerEdge_Source,
        Trigger_MinimumQuietTime_Duration,
        Trigger_MinimumQuietTime_Mode,
        Trigger_Type,
        TSC,
    }
    /// <summary>
    /// Implicit numbering gives TSC = 0, Amplitude = 1 and None = 2, so a default-initialized value
    /// of this type is TSC.
    /// </summary>
    public enum BurstSynchronizationType
    {
        TSC,
        Amplitude,
        None,
    }
    /// <summary>
    /// The values follow declaration order, NB = 0, HB = 1, AB = 2, and an unset field of this type
    /// therefore reads as NB.
    /// </summary>
    public enum BurstType
    {
        NB,
        HB,
        AB,
    }
    /// <summary>
    /// This selects which ORFS parts are measured. ModulationAndSwitching is 0, so
    /// default(MeasurementType) requests both parts rather than just one.
    /// </summary>
    public enum MeasurementType
    {
        ModulationAndSwitching,
        Modulation,
        Switching,
    }
    /// <summary>
    /// GMSK is 0 and is the default value, and 32QAM is 4. Adding a member anywhere except the end
    /// would renumber the ones after it.
    /// </summary>
    public enum ModulationType
    {
        ModTypeGMSK,
        ModType8PSK,
        ModTypeQPSK,
        ModType16QAM,
        ModType32QAM,
    }
    /// <summary>
    /// The values are explicit, so listing order does not matter. The four offset power kinds take
    /// 0 to 3 in the order lower relative, upper relative, lower absolute, upper absolute, which is
    /// the same order as the four array parameters of the modulation and switching result fetches.
    /// CarrierPower is 4 even though it is listed first, so
    /// default(OrfsModulationAndSwitchingResultAttributeType) is LowerRelativePower, not
    /// CarrierPower.
    /// </summary>
    public enum OrfsModulationAndSwitchingResultAttributeType
    {
        CarrierPower = 4,
        LowerRelativePower = 0,
        UpperRelativePower = 1,
        LowerAbsolutePower = 2,
        UpperAbsolutePower = 3,
    }
}
namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal
{
    /// <summary>
    /// The interface is internal, so only this assembly can implement or call these GSM-specific
    /// fetches. Callers reach everything else through the inherited IModeOperations members.
    /// </summary>
    internal interface IModeOperationsInternal : NationalInstruments.InstrumentFramework.RFmx.Mode.IModeOperations
    {
        /// <summary>
        /// The three PVT trace fetches pass the waveform by ref, so the caller supplies a waveform
        /// variable and the implementation may fill it or replace it.
        /// </summary>
        int FetchPvtSignalPowerTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> signalPowerTrace);
        int FetchPvtUpperMaskTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> upperMaskTrace);
        int FetchPvtLowerMaskTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> lowerMaskTrace);
        /// <summary>
        /// Unlike the other fetches, this one takes an array of selector strings and hands back a
        /// new sequence through out, so one call can cover several selectors. No caller-provided
        /// container is reused here.
        /// </summary>
        int FetchModAccConstellationTrace(string[] selectorString, double timeout, out IEnumerable<NationalInstruments.InstrumentFramework.RFSigAn.GenericWaveform<NationalInstruments.ComplexSingle>> constellationArray);
        /// <summary>
        /// The EVM, magnitude error and phase error traces share the same single-selector, ref
        /// float waveform shape as the PVT traces.
        /// </summary>
        int FetchModAccEvmTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> evmTrace);
        int FetchModAccMagnitudeErrorTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> magnitudeErrorTrace);
        int FetchModAccPhaseErrorTrace(string selectorString, double timeout, ref NationalInstruments.AnalogWaveform<float> phaseErrorTrace);
        /// <summary>
        /// ORFS traces use PointWaveform, not AnalogWaveform. The modulation and switching variants
        /// each come in an absolute and a relative power version.
        /// </summary>
        int FetchOrfsModulationAbsolutePowerTrace(string selectorString, double timeout, ref NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform absolutePowerPointWaveform);
        int FetchOrfsModulationRelativePowerTrace(string selectorString, double timeout, ref NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform relativePowerPointWaveform);
        int FetchOrfsSwitchingAbsolutePowerTrace(string selectorString, double timeout, ref NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform absolutePowerPointWaveform);
        int FetchOrfsSwitchingRelativePowerTrace(string selectorString, double timeout, ref NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform relativePowerPointWaveform);
        /// <summary>
        /// The carrier power is a single out value, while the four offset power arrays are ref
        /// parameters that the implementation may fill or replace. Their order matches
        /// OrfsModulationAndSwitchingResultAttributeType values 0 to 3, so an array indexed by that
        /// enum lines up with these parameters: index 2, LowerAbsolutePower, corresponds to the
        /// fifth parameter.
        /// </summary>
        int FetchModulationResultsArray(string selectorString, double timeout, out double modulationCarrierPower, ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower, ref double[] upperAbsolutePower);
        /// <summary>
        /// This mirrors the modulation fetch in shape and parameter order but returns the switching
        /// carrier power and switching offset results. Code written for one can be adapted to the
        /// other without reordering arguments.
        /// </summary>
        int FetchSwitchingResultsArray(string selectorString, double timeout, out double switchingCarrierPower, ref double[] lowerRelativePower, ref double[] upperRelativePower, ref double[] lowerAbsolutePower, ref double[] upperAbsolutePower);
    }
}
#pragma warning restore CS1591
