using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Gsm.Internal
{
    /// <summary>
    /// Defines all the constant values used in driver.
    /// </summary>
    internal sealed class Constants
    {
        /// <summary>
        /// Selector key for the signal; every attribute in this measurement pairs it with instance
        /// 0.
        /// </summary>
        public const string SignalSpecifier = "GSMSignal";

        /// <summary>
        /// Terminals that a digital edge trigger can come from, by terminal name and display name.
        /// </summary>
        public static Dictionary<string, string> DigitalEdgeSourceValuesDictionary { get; } = new Dictionary<string, string>
        {
            { "PFI0", "PFI 0" },
            { "PFI1", "PFI 1" },
            { "PXI_Trig0", "PXI Trigger Line 0" },
            { "PXI_Trig1", "PXI Trigger Line 1" },
            { "PXI_Trig2", "PXI Trigger Line 2" },
            { "PXI_Trig3", "PXI Trigger Line 3" },
            { "PXI_Trig4", "PXI Trigger Line 4" },
            { "PXI_Trig5", "PXI Trigger Line 5" },
            { "PXI_Trig6", "PXI Trigger Line 6" },
            { "PXI_Trig7", "PXI Trigger Line 7" },
            { "PXI_STAR", "PXI Star Trigger" },
        };
    }
}
