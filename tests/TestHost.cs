/*
 * Builds a Gsm test fixture by loading the mode factory through MEF, opening an instrument session
 * backed by canned acquisition data, and creating the mode's attributes, repeated collections and
 * measurements. Tests then look attributes up by tag, set their text values, ask their state
 * checkers for visibility and enablement, and call Measure to write every setting, run the
 * measurement and pull results back. The lookup helpers rebuild their dictionaries and lists on
 * every access, so they reflect collections added after construction. Dispose releases the mode
 * operations and then the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using NationalInstruments;
using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.Gsm;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.GsmMX;
using NationalInstruments.RFmx.InstrMX;

namespace Gsm.Tests
{
    /// <summary>Plays the host as the example does: MEF-composed factory, a session, attributes and measurements.</summary>
    internal sealed class TestHost : IDisposable
    {
        /// <summary>
        /// Static, so every TestHost shares one container whose catalog holds the assembly that
        /// defines ModeFactory.
        /// </summary>
        private static readonly CompositionContainer _container = new CompositionContainer(new AssemblyCatalog(typeof(ModeFactory).Assembly));

        public TestHost(string signalName = "sig")
        {
            // The session must exist with its acquisition before the mode operations are
            // initialized against it and before DriverOperations wraps both.
            Session = new RFmxInstrMX { Acquisition = Acquisition() };
            ModeOperations = Factory.CreateModeOperations();
            ModeOperations.Initialize(signalName, Session);
            Driver = new DriverOperations(ModeOperations, Session);
            // Mode attributes are materialized first because the collections and the measurements
            // are both built from this list.
            ModeAttributes = Factory.CreateModeAttributes(new AttributeCreationInfo()).ToList();
            ModeCollections = Factory.CreateModeRepeatedAttributesCollections(ModeAttributes).ToList();
            Measurements = Factory.CreateMeasurements(ModeAttributes, Factory.CreateModeMarkerCollection(), new AttributeCreationInfo()).ToList();
            Measurements.ForEach(measurement => measurement.Initialize());
        }

        /// <summary>
        /// Single throws if no export, or more than one, carries the mode name "Gsm", and the
        /// exports are queried again on every access.
        /// </summary>
        public static IModeFactory Factory => _container.GetExports<IModeFactory, IModeFactoryInformation>().Single(mode => mode.Metadata.ModeName == "Gsm").Value;

        public RFmxInstrMX Session { get; }

        public IModeOperations ModeOperations { get; }

        public DriverOperations Driver { get; }

        public List<IDriverAttribute> ModeAttributes { get; }

        public List<IRepeatedAttributesCollection> ModeCollections { get; }

        public List<IMeasurement> Measurements { get; }

        public IEnumerable<IRepeatedAttributesCollection> Collections => ModeCollections.Concat(Measurements.SelectMany(m => m.AttributeCollections));

        /// <summary>
        /// Merges mode attributes, measurement attributes and each collection's count attribute;
        /// when tags repeat, the first wins, so a mode attribute shadows a measurement attribute
        /// with the same tag.
        /// </summary>
        public Dictionary<string, IDriverAttribute> ByTag => ModeAttributes.Concat(Measurements.SelectMany(m => m.Attributes)).Concat(Collections.Select(c => c.CountAttribute))
            .GroupBy(attribute => attribute.Tag).ToDictionary(group => group.Key, group => group.First());

        /// <summary>
        /// ToDictionary throws if two collections share an index tag.
        /// </summary>
        public Dictionary<string, IRepeatedAttributesCollection> CollectionsByIndexTag => Collections.ToDictionary(collection => collection.IndexAttribute.Tag);

        /// <summary>
        /// Looks up by the tag's string form and throws KeyNotFoundException for a tag absent from
        /// ByTag.
        /// </summary>
        public IDriverAttribute this[AttributeTag tag] => ByTag[tag.ToString()];

        public IMeasurement Measurement(string shortName) => Measurements.Single(measurement => measurement.ShortName == shortName);

        /// <summary>
        /// Unlike ByTag, this also takes in results, result collections and every attribute inside
        /// each collection, giving the state checkers and Update the full picture.
        /// </summary>
        public List<IDriverAttribute> Context() => ModeAttributes.Concat(ModeCollections.SelectMany(c => c.AllAttributes))
            .Concat(Measurements.SelectMany(m => m.Attributes.Concat(m.Results).Concat(m.AttributeCollections.Concat(m.ResultCollections).SelectMany(c => c.AllAttributes)))).ToList();

        public static void Set(IDriverAttribute attribute, string value) => attribute.ValueText = value;

        public (bool Visible, bool Enabled) State(IDriverAttribute attribute)
        {
            // The context is rebuilt for each check, so values set just before are seen.
            attribute.StateChecker.CheckState(Context(), null, out var visible, out var enabled);
            return (visible, enabled);
        }

        /// <summary>Enables every measurement, writes all settings and measures into the named result.</summary>
        public void Measure(string resultName)
        {
            // Enabling comes first so that the enabled flags are included when the measurements
            // are written below.
            Measurements.ForEach(measurement => measurement.MeasurementEnabledAttribute.ValueText = "true");
            ModeAttributes.Concat(ModeCollections.SelectMany(c => c.AllAttributes)).ToList().ForEach(attribute => attribute.Write(Driver));
            Measurements.ForEach(measurement => measurement.Write(Driver));
            // The result is selected before Initiate so the run stores into the named result.
            ModeOperations.ChangeResult(new Result(resultName, ResultType.Result));
            ModeOperations.Initiate();
            // Update runs after Initiate and gets a fresh context so the results reflect this run.
            Measurements.ForEach(measurement => measurement.Update(Driver, Context()));
        }

        /// <summary>
        /// Returns a new object each call, so tests can change the arrays without affecting one
        /// another. The PVT power stays inside the masks at all four points, for example -4 lies
        /// between -6 and -1, and the peak power equals the highest PVT sample, -3.5.
        /// </summary>
        public static SimulatedAcquisition Acquisition() => new SimulatedAcquisition
        {
            PeakPower = -3.5,
            PvtSignalPower = new[] { -60f, -4f, -3.5f, -58f },
            PvtUpperMask = new[] { -50f, -1f, -1f, -50f },
            PvtLowerMask = new[] { -200f, -6f, -6f, -200f },
            PvtSampleInterval = 1e-6,
            Constellation = new[] { new ComplexSingle(1, 0), new ComplexSingle(0, -1) },
            EvmTrace = new[] { 1.5f, 2.5f, 3.5f },
            MagnitudeErrorTrace = new[] { 0.1f, 0.2f },
            PhaseErrorTrace = new[] { -0.3f },
            OrfsModulation = new OrfsAcquisition
            {
                TraceFrequency = new[] { -200e3f, 200e3f },
                TraceAbsolutePower = new[] { -40f, -41f },
                TraceRelativePower = new[] { -36f, -37f },
                CarrierPower = -4,
                LowerRelativePower = new[] { -36.0 },
                UpperRelativePower = new[] { -37.0 },
                LowerAbsolutePower = new[] { -40.0 },
                UpperAbsolutePower = new[] { -41.0 },
            },
            OrfsSwitching = new OrfsAcquisition
            {
                TraceFrequency = new[] { -400e3f, 400e3f },
                TraceAbsolutePower = new[] { -30f, -31f },
                TraceRelativePower = new[] { -26f, -27f },
                CarrierPower = -5,
                LowerRelativePower = new[] { -26.0 },
                UpperRelativePower = new[] { -27.0 },
                LowerAbsolutePower = new[] { -30.0 },
                UpperAbsolutePower = new[] { -31.0 },
            },
            Scalars = new Dictionary<string, double>
            {
                { "4198408", 1.25 },
                { "4198427", 22 },
                { "slot0/4198433", 2 },
                { "slot1/4198433", 6 },
                { "4206603", 1 },
                { "slot0/4206604", -3.75 },
                { "slot1/4206609", 1 },
            },
        };

        public void Dispose()
        {
            // Mode operations are disposed before the session they were initialized with.
            ModeOperations.Dispose();
            Session.Dispose();
        }
    }
}
