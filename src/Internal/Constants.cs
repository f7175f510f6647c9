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
    }
}
