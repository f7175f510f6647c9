namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Provides a list of recommended signal names for the GSM mode.
    /// </summary>
    public static class ConfigurationLexicon
    {
        /// <summary>
        /// These keys are signal names other components can bind to. Renaming one breaks every
        /// consumer that uses the old string.
        /// </summary>
        private const string PVTTraceKey = "PVTTrace";
        private const string ModAccConstellationTraceKey = "ModAccConstellationTrace";
        private const string ModAccEVMTraceKey = "ModAccEVMTrace";
        private const string ModAccMagnitudeErrorTraceKey = "ModAccMagnitudeErrorTrace";
        private const string ModAccPhaseErrorTraceKey = "ModAccPhaseErrorTrace";
        private const string OrfsModulationAbsolutePowerTraceKey = "OrfsModulationAbsolutePowerTrace";
        private const string OrfsModulationRelativePowerTraceKey = "OrfsModulationRelativePowerTrace";
        private const string OrfsSwitchingAbsolutePowerTraceKey = "OrfsSwitchingAbsolutePowerTrace";
        private const string OrfsSwitchingRelativePowerTraceKey = "OrfsSwitchingRelativePowerTrace";

        /// <summary>
        /// Gets the recommended signal name for the PVT trace.
        /// </summary>
        public static string PVTTrace { get => PVTTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the Modulation Accuracy constellation trace.
        /// </summary>
        public static string ModAccConstellationTrace { get => ModAccConstellationTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the Modulation Accuracy EVM trace.
        /// </summary>
        public static string ModAccEVMTrace { get => ModAccEVMTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the Modulation Accuracy magnitude error trace.
        /// </summary>
        public static string ModAccMagnitudeErrorTrace { get => ModAccMagnitudeErrorTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the Modulation Accuracy phase error trace.
        /// </summary>
        public static string ModAccPhaseErrorTrace { get => ModAccPhaseErrorTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the ORFS modulation absolute power trace.
        /// </summary>
        public static string OrfsModulationAbsolutePowerTrace { get => OrfsModulationAbsolutePowerTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the ORFS modulation relative power trace.
        /// </summary>
        public static string OrfsModulationRelativePowerTrace { get => OrfsModulationRelativePowerTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the ORFS switching absolute power trace.
        /// </summary>
        public static string OrfsSwitchingAbsolutePowerTrace { get => OrfsSwitchingAbsolutePowerTraceKey; }

        /// <summary>
        /// Gets the recommended signal name for the ORFS switching relative power trace.
        /// </summary>
        public static string OrfsSwitchingRelativePowerTrace { get => OrfsSwitchingRelativePowerTraceKey; }
    }
}
