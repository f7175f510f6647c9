/*
 * Drives the GSM mode operations through a TestHost and its session. Results are created by
 * measuring under names, and selector strings are assembled from the signal, result, offset and
 * slot indexes. Measurement control calls go through the session. Several tests depend on call
 * order: a result is chosen with ChangeResult before Initiate or AnalyzeIQWaveform, and
 * ChangeSignalConfigurationName sets which result is current. Static fetch helpers are checked
 * separately against a result measured into the driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.InstrumentFramework.RFmx.Gsm;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.InstrMX;
using Xunit;

namespace Gsm.Tests
{
    public class ModeOperationsTests
    {
        [Fact]
        public void AllResultsListTheActiveResultFirstOnceAndTheDefaultResultAsStarResult()
        {
            using var host = new TestHost();
            // Three results are measured in the order b, empty, a. The assertions below expect a
            // to end up as the current result.
            host.Measure("b");
            host.Measure(string.Empty);
            host.Measure("a");

            // The signal is committed now, so the active result comes from the session.
            host.ModeOperations.ChangeSignalConfigurationName("sig", host.Session);

            Assert.Equal("a", host.ModeOperations.CurrentResultName);
            // The current result is listed first as DefaultResult, the others follow as plain
            // results, and the empty-named result is displayed as **Result.
            Assert.Equal(
                new[] { ("a", "a", ResultType.DefaultResult), ("b", "b", ResultType.Result), (string.Empty, "**Result", ResultType.Result) },
                host.ModeOperations.GetAllResults().Select(result => (result.ResultName, result.DisplayName, result.ResultType)));
        }

        [Fact]
        public void UncommittedSignalStartsOnTheDefaultResultAndMonitorModeOnTheGivenOne()
        {
            using var host = new TestHost();
            host.Measure("a");
            // Renaming to a signal that was never measured leaves the current result empty, which
            // is the default result.
            host.ModeOperations.ChangeSignalConfigurationName("other", host.Session);
            Assert.Equal(("other", string.Empty), (host.ModeOperations.ActiveSignalName, host.ModeOperations.CurrentResultName));

            host.ModeOperations.Initialize(string.Empty, host.Session);
            // Both the signal and the result are empty here, and the assembled selector comes out
            // empty as well.
            host.ModeOperations.GetSelectorString(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }, out var defaultSignal);
            Assert.Equal(string.Empty, defaultSignal);

            // Monitor mode takes both the signal and the result directly from its arguments.
            host.ModeOperations.InitializeForMonitorMode("sig", new Result("m", ResultType.Result), host.Session);
            Assert.Equal(("sig", "m"), (host.ModeOperations.ActiveSignalName, host.ModeOperations.CurrentResultName));
        }

        [Fact]
        public void SelectorStringsJoinSignalAppendActionsResultOffsetAndSlot()
        {
            using var host = new TestHost();
            host.ModeOperations.ChangeResult(new Result("r", ResultType.Result));
            var actions = new SelectorStringActionBuilder();
            // The append action runs right after the signal part and adds "carrier" plus the
            // signal index. This gives signal::sig/carrier0, which is placed before the result
            // part.
            actions.ModeSelectorStringAppendActions.Add((IModeOperations modeOperations, IDictionary<string, int> dictionary, ref string selector) => selector += "carrier" + dictionary["GSMSignal"]);

            // Each key adds one piece in a fixed order. GSMSignal gives signal::sig, GSMResult
            // gives result::r, GSMModoffset 1 gives offset1 and GSMslotResult 2 gives slot2.
            host.ModeOperations.GetSelectorString(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMModoffset", 1 }, { "GSMslotResult", 2 } }, out var plain);
            host.ModeOperations.GetSelectorString(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }, out var appended, actions);

            Assert.Equal("signal::sig/result::r/offset1/slot2", plain);
            Assert.Equal("signal::sig/carrier0/result::r", appended);
        }

        [Fact]
        public void SnapshotResultIsAddressedByItsSnapshotNameOnce()
        {
            using var host = new TestHost();
            // A snapshot result carries a separate snapshot name, snap, and selectors address it
            // by that name instead of r.
            host.ModeOperations.ChangeResult(new Result("r", "snap", ResultType.Snapshot));

            host.ModeOperations.GetSelectorString(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }, out var withResult);
            var signalOnly = "signal::sig";
            // A signal-only selector gets the snapshot result appended. A selector that already
            // holds it is left unchanged, so result::snap appears only once.
            host.ModeOperations.GetSnapshotStringSpecifiers(new Dictionary<string, int> { { "GSMSignal", 0 } }, ref signalOnly);
            host.ModeOperations.GetSnapshotStringSpecifiers(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }, ref withResult);

            Assert.Equal("signal::sig/result::snap", signalOnly);
            Assert.Equal("signal::sig/result::snap", withResult);
        }

        [Fact]
        public void MeasurementControlRunsThroughTheSession()
        {
            using var host = new TestHost();
            var modeOperations = host.ModeOperations;

            // EnableDefaultMeasurement returns 0 and sets the flag under the id that the discovery
            // test maps to Modulation Accuracy.
            Assert.Equal(0, modeOperations.EnableDefaultMeasurement());
            Assert.True(host.Session.TryGetAttribute("signal::sig", 4198400, out var modAccEnabled) && (bool)modAccEnabled);
            // The reference level is read back through Update from the driver before it is
            // expected to be -3.5.
            modeOperations.AutoLevel(0.01, 0);
            host[AttributeTag.ReferenceLevel].Update(host.Driver);
            Assert.Equal(-3.5, host[AttributeTag.ReferenceLevel].Value);

            modeOperations.ChangeResult(new Result("r", ResultType.Result));
            // No measurement has run for result r yet.
            Assert.False(modeOperations.IsMeasurementDone());
            Assert.Equal(0, modeOperations.Commit(string.Empty));
            Assert.Equal(0, modeOperations.Initiate());
            Assert.Equal(0, modeOperations.WaitForMeasurementComplete(1, null));
            Assert.True(modeOperations.IsMeasurementDone());

            // The port is written straight to the session under the SelectedPort id and read back
            // through GetSelectedPorts.
            host.Session.SetAttribute("signal::sig", 4198397, "if1");
            modeOperations.GetSelectedPorts(out var ports);
            Assert.Equal("if1", ports);
            Assert.Equal(0, modeOperations.ConfigureFrequencyStartStop(string.Empty, 1e9, 2e9));
            Assert.Equal(0, modeOperations.ImportGenerationConfiguration("file.tdms"));
            // Spectrum input is refused with a plain Exception carrying the resource message.
            var refusal = Assert.Throws<Exception>(() => modeOperations.AnalyzeSpectrumWaveform(new Spectrum<float>(new[] { 1f }, 0, 1)));
            Assert.Equal(NationalInstruments.InstrumentFramework.RFSigAn.Resources.Strings.SpectrumDataNotSupported, refusal.Message);

            // Dispose is called twice without throwing. After it, IsMeasurementDone throws
            // NullReferenceException.
            modeOperations.Dispose();
            modeOperations.Dispose();
            Assert.Throws<NullReferenceException>(() => modeOperations.IsMeasurementDone());
        }

        [Fact]
        public void SoftwareTriggerHoldsTheMeasurementUntilSentAndAbortDropsIt()
        {
            using var host = new TestHost();
            TestHost.Set(host[AttributeTag.Trigger_Type], "Software");
            // The software trigger type is written to the driver before the measurement is
            // initiated.
            host[AttributeTag.Trigger_Type].Write(host.Driver);

            host.ModeOperations.ChangeResult(new Result("t", ResultType.Result));
            host.ModeOperations.Initiate();
            Assert.False(host.ModeOperations.IsMeasurementDone());
            // While the trigger has not been sent, the measurement is not done, and a wait with
            // timeout 1 ends in TimeoutException.
            Assert.Throws<TimeoutException>(() => host.ModeOperations.WaitForMeasurementComplete(1, null));
            host.ModeOperations.SendSoftwareEdgeTrigger();
            Assert.True(host.ModeOperations.IsMeasurementDone());

            host.ModeOperations.ChangeResult(new Result("u", ResultType.Result));
            host.ModeOperations.Initiate();
            // Abort drops the pending measurement, so the trigger sent next completes nothing.
            host.ModeOperations.AbortMeasurements(string.Empty);
            host.ModeOperations.SendSoftwareEdgeTrigger();
            Assert.False(host.ModeOperations.IsMeasurementDone());
        }

        [Fact]
        public void ResetAttributeBringsTheDefaultBack()
        {
            using var host = new TestHost();
            var slotBurstType = host.CollectionsByIndexTag[AttributeTag.SlotIndex.ToString()].Groups[0].Attributes.GetAttributeFromTag(AttributeTag.BurstType.ToString());
            TestHost.Set(slotBurstType, "AB");
            // The changed burst type is written to the driver. The selector is then built from
            // slot 0's dictionary so ResetAttribute addresses that slot.
            slotBurstType.Write(host.Driver);
            host.ModeOperations.GetSelectorString(slotBurstType.SelectorDictionary, out var selector);

            host.ModeOperations.ResetAttribute(selector, slotBurstType.Id);
            // Update reads the reset value back from the driver, and NB is expected as the
            // default.
            slotBurstType.Update(host.Driver);

            Assert.Equal("NB", slotBurstType.ValueText);
        }

        [Fact]
        public void AnalyzeIqWaveformMeasuresIntoTheCurrentResultAndRefusesAnEmptyWaveform()
        {
            using var host = new TestHost();
            host.ModeOperations.ChangeResult(new Result("iq", ResultType.Result));
            // An empty waveform throws ArgumentException and leaves the current result unmeasured.
            Assert.Throws<ArgumentException>(() => host.ModeOperations.AnalyzeIQWaveform(new ComplexWaveform<ComplexSingle>(new ComplexSingle[0], 1e-6)));
            Assert.False(host.ModeOperations.IsMeasurementDone());

            host.ModeOperations.AnalyzeIQWaveform(new ComplexWaveform<ComplexSingle>(new[] { new ComplexSingle(1, 0) }, 1e-6));
            Assert.True(host.ModeOperations.IsMeasurementDone());
        }

        [Fact]
        public void PvtFetchesPickTheirTraceAndLabelIt()
        {
            using var host = new TestHost();
            host.Measure("r");
            AnalogWaveform<float> signal = null, upper = null, lower = null;

            // Each PVT fetch reads one trace from the same result selector and labels it through
            // its channel name.
            StaticModeOperations.FetchPvtSignalPowerTrace(host.Driver, "signal::sig/result::r", 1, ref signal);
            StaticModeOperations.FetchPvtUpperMaskTrace(host.Driver, "signal::sig/result::r", 1, ref upper);
            StaticModeOperations.FetchPvtLowerMaskTrace(host.Driver, "signal::sig/result::r", 1, ref lower);

            Assert.Equal(("Signal Power", -4f), (signal.ChannelName, signal.Samples[1]));
            Assert.Equal(("Upper Mask", -1f), (upper.ChannelName, upper.Samples[1]));
            Assert.Equal(("Lower Mask", -6f), (lower.ChannelName, lower.Samples[1]));
        }

        [Fact]
        public void OrfsTracesPairFrequencyWithPowerAndConstellationIsOneLabelledWaveform()
        {
            using var host = new TestHost();
            host.Measure("r");
            PointWaveform modulationRelative = null, switchingAbsolute = null;

            StaticModeOperations.FetchOrfsModulationRelativePowerTrace(host.Driver, "signal::sig/result::r", 1, ref modulationRelative);
            StaticModeOperations.FetchOrfsSwitchingAbsolutePowerTrace(host.Driver, "signal::sig/result::r", 1, ref switchingAbsolute);
            StaticModeOperations.FetchModAccConstellationTrace(host.Driver, new[] { "signal::sig/result::r" }, 1, out var constellation);

            // The points pair each offset, made negative for the lower side, with the matching
            // power: -36 at -200 kHz and -37 at +200 kHz.
            Assert.Equal(new[] { (-200e3, -36.0), (200e3, -37.0) }, modulationRelative.Points.Select(point => (point.X, point.Y)));
            Assert.Equal("Relative Power Vs Offset Frequency", modulationRelative.Label);
            Assert.Equal(new[] { (-400e3, -30.0), (400e3, -31.0) }, switchingAbsolute.Points.Select(point => (point.X, point.Y)));
            // The constellation fetch takes an array of selectors and yields one waveform labelled
            // Constellation Traces with two data points.
            Assert.Equal(("Constellation Traces", 2), (constellation.Single().Label, constellation.Single().Data.Length));
        }
    }
}
