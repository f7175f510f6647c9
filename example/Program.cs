// The start: plays the host application's part for the GSM plug-in, and no more. It composes the
// plug-in through MEF, opens a driver stand-in session, loads the acquisition and the settings
// from a JSON file, runs a measurement and prints one section per job.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text.Json;
using NationalInstruments;
using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.Gsm;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn.Builders;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.GsmMX;
using NationalInstruments.RFmx.InstrMX;

// Reads the settings file named by the first argument, or sample.json beside the executable. It
// then walks the same path a host takes: it picks the single mode export, initializes its
// operations on the session, builds the mode attributes, collections and measurements, indexes
// them, and applies the file's values through Apply. After that it runs the operation sequence and
// reads results and panels back. The local functions share modeAttributes, modeCollections,
// measurements, driver and context with the top-level statements, so they see whatever those
// variables hold at the moment they are called.
var path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample.json");
// Property names match case-insensitively. A property missing from the JSON keeps its initializer
// in SampleFile, so an absent Settings or Collections block leaves an empty dictionary and the
// loops below do nothing.
var file = JsonSerializer.Deserialize<SampleFile>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

Section("Discovery");
// Only the assembly that holds ModeFactory is scanned for exports. The using declaration disposes
// the container when the top-level program ends.
using var container = new CompositionContainer(new AssemblyCatalog(typeof(ModeFactory).Assembly));
// Single throws InvalidOperationException unless exactly one export carries ModeName "Gsm". The
// metadata view maps that export attribute's properties onto IModeFactoryInformation.
var export = container.GetExports<IModeFactory, IModeFactoryInformation>().Single(mode => mode.Metadata.ModeName == "Gsm");
// Reading Value creates the factory part through the container.
var factory = export.Value;
Console.WriteLine($"mode {export.Metadata.DisplayName}; measurements: {string.Join(", ", factory.GetSupportedMeasurements())}");
factory.MeasurementEnabledAttributeIdentifiersByName.ForEach(pair => Console.WriteLine($"  {pair.Key}: {pair.Value}"));
Console.WriteLine($"selected port {factory.SelectedPortAttributeInfo.Tag} ({factory.SelectedPortAttributeInfo.Id}), de-embedding {factory.DeembeddingFilePathAttributeInfo.Tag}, "
    + $"limited configuration change {factory.LimitedConfigurationChangeAttributeInfo.Tag} ({factory.LimitedConfigurationChangeAttributeInfo.Id})");

// The session carries the acquisition loaded from the file, which is null when the JSON has no
// Acquisition. It is disposed when the program ends.
using var session = new RFmxInstrMX { Acquisition = file.Acquisition };
var modeOperations = factory.CreateModeOperations();
// Operations are initialized on the session before any attribute is built. DriverOperations then
// pairs the two for every Update and Write call below.
modeOperations.Initialize(file.SignalName, session);
var driver = new DriverOperations(modeOperations, session);
var info = new AttributeCreationInfo();
// ToList fixes one set of attribute objects, so every later lookup and dictionary shares them. It
// also lets the two host-side attributes below be appended to the same list.
var modeAttributes = factory.CreateModeAttributes(info).ToList();
// The selected-port and de-embedding path attributes are built from the factory's attribute info,
// each with an empty default. They are added before the collections and measurements are created,
// so both of those calls receive them along with the mode attributes.
modeAttributes.Add(HostAttribute(factory.SelectedPortAttributeInfo, string.Empty));
modeAttributes.Add(HostAttribute(factory.DeembeddingFilePathAttributeInfo, string.Empty));
var modeCollections = factory.CreateModeRepeatedAttributesCollections(modeAttributes).ToList();
var measurements = factory.CreateMeasurements(modeAttributes, factory.CreateModeMarkerCollection(), info).ToList();
// Each measurement is initialized before its Attributes, collections and ShortName are read into
// the dictionaries below.
measurements.ForEach(measurement => measurement.Initialize());
// ToDictionary throws ArgumentException if two measurements share a ShortName.
var measurement = measurements.ToDictionary(m => m.ShortName);
// Mode and measurement collections are keyed by the tag of their index attribute, for example
// SlotIndex. A duplicate index tag throws.
var collections = modeCollections.Concat(measurements.SelectMany(m => m.AttributeCollections)).ToDictionary(c => c.IndexAttribute.Tag);
// Candidates are taken in order: mode attributes, then measurement attributes, then each
// collection's count attribute. GroupBy keeps the first one for each tag, so if the mode and a
// measurement both expose tag X, byTag[X] is the mode's attribute.
var byTag = modeAttributes.Concat(measurements.SelectMany(m => m.Attributes)).Concat(collections.Values.Select(c => c.CountAttribute))
    .GroupBy(a => a.Tag).ToDictionary(g => g.Key, g => g.First());

foreach (var setting in file.Settings)
{
    // An unknown tag yields null here, which Apply reports as refused instead of stopping the run.
    // Top-level settings are applied before any collection entry.
    Apply(setting.Key, byTag.GetValueOrDefault(setting.Key), setting.Value);
}

foreach (var collection in file.Collections)
{
    // Each JSON entry is a list whose position i holds the settings for group i. For example,
    // "SlotIndex": [{...}, {...}] targets groups 0 and 1.
    for (var index = 0; index < collection.Value.Count; index++)
    {
        // An unknown collection key gives an empty group list, so each of its settings is reported
        // as refused.
        var groups = collections.TryGetValue(collection.Key, out var found) ? found.Groups : new List<IRepeatedAttributeGroup>();
        foreach (var setting in collection.Value[index])
        {
            // An index beyond the collection's current group count passes null and is refused. The
            // printed name takes the form SlotIndex[1].BurstType.
            Apply($"{collection.Key}[{index}].{setting.Key}", index < groups.Count ? groups[index].Attributes.GetAttributeFromTag(setting.Key) : null, setting.Value);
        }
    }
}

Section("Mode settings");
// Each line shows visibility and enabled state, checked against a freshly built list of all
// attributes.
modeAttributes.ForEach(attribute => Console.WriteLine("  " + Show(attribute)));
Console.WriteLine($"override driver default: {Tags(factory.GetAttributesThatOverrideDriverDefault(byTag, collections))}");
Console.WriteLine($"data capture: {string.Join(", ", factory.GetDataCaptureConfigurationAttributesTag())}");
Console.WriteLine($"queried in errored state: {Tags(factory.GetAttributesThatNeedToBeQueriedInErroredState(byTag, modeAttributes))}");
// Kept for the before and after comparison under Measurement control. The next line casts the
// auto-level button to ActionAttribute, which throws if it is another kind, and invokes it before
// AutoLevel is read back.
var referenceLevel = byTag[AttributeTag.ReferenceLevel.ToString()];
((ActionAttribute)byTag[AttributeTag.AutoLevel_ActionButton.ToString()]).Invoke();
Console.WriteLine($"auto-level button pressed: AutoLevel = {byTag[AttributeTag.AutoLevel.ToString()].ValueText}");

Section("Timeslots");
// The indexer throws KeyNotFoundException if no collection uses SlotIndex as its index tag.
var slots = collections[AttributeTag.SlotIndex.ToString()];
Console.WriteLine($"Number of Timeslots = {slots.CountAttribute.ValueText}");
for (var index = 0; index < slots.Groups.Count; index++)
{
    var attributes = slots.Groups[index].Attributes;
    var burstType = attributes.GetAttributeFromTag(AttributeTag.BurstType.ToString());
    // The selector is built from this attribute's own selector dictionary, so each slot prints its
    // own selector string. The returned status code is ignored.
    modeOperations.GetSelectorString(burstType.SelectorDictionary, out var selector);
    Console.WriteLine($"  slot {index} [{selector}] burst type {burstType.ValueText}, modulation {attributes.GetAttributeFromTag(AttributeTag.ModulationType.ToString()).ValueText}; "
        + $"{Show(attributes.GetAttributeFromTag(AttributeTag.HBFilterWidth.ToString()))}; {Show(attributes.GetAttributeFromTag(AttributeTag.TSC.ToString()))}");
}

Section("Measurement control");
Console.WriteLine($"EnableDefaultMeasurement: {modeOperations.EnableDefaultMeasurement()}");
// Mode attributes, then mode collection attributes, then each measurement's own Write, are pushed
// through the driver.
Write();
Console.WriteLine($"reference level before auto level: {referenceLevel.ValueText}");
// Update reads the value back through the driver, so the second print shows what the driver
// reports after the writes.
referenceLevel.Update(driver);
Console.WriteLine($"reference level after auto level: {referenceLevel.ValueText}");
Console.WriteLine($"Commit: {modeOperations.Commit(string.Empty)}");
// After the commit, every mode and mode collection attribute is refreshed from the driver.
modeAttributes.Concat(modeCollections.SelectMany(c => c.AllAttributes)).ForEach(attribute => attribute.Update(driver));
var triggerType = byTag[AttributeTag.Trigger_Type.ToString()];
// The file's trigger type text is saved so it can be restored after the software-trigger and abort
// runs.
var trigger = triggerType.ValueText;
triggerType.ValueText = "Software";
triggerType.Write(driver);
// An empty name with DefaultResult selects the default result for the triggered run.
modeOperations.ChangeResult(new Result(string.Empty, ResultType.DefaultResult));
modeOperations.Initiate();
// The interpolation evaluates IsMeasurementDone now, after Initiate but before the software edge
// trigger is sent.
Console.WriteLine($"software trigger into the default result: done before trigger: {modeOperations.IsMeasurementDone()}");
modeOperations.SendSoftwareEdgeTrigger();
Console.WriteLine($"software trigger: done after trigger: {modeOperations.IsMeasurementDone()}");
// The abort run goes into its own named result, apart from the default result used above.
modeOperations.ChangeResult(new Result("aborted", ResultType.Result));
modeOperations.Initiate();
Console.WriteLine($"aborted: {modeOperations.AbortMeasurements(string.Empty)}; done: {modeOperations.IsMeasurementDone()}");
// The saved text is restored and written back, so the later Initiate into the file's result uses
// the configured trigger again.
triggerType.ValueText = trigger;
triggerType.Write(driver);
// With IqSamples null, the lifted comparison null > 0 is false, so no IQ analysis runs. An empty
// array is skipped the same way.
if (file.IqSamples?.Length > 0)
{
    modeOperations.ChangeResult(new Result(file.IqResultName, ResultType.Result));
    modeOperations.AnalyzeIQWaveform(new ComplexWaveform<ComplexSingle>(file.IqSamples, file.IqSampleInterval));
    Console.WriteLine($"AnalyzeIQWaveform of {file.IqSamples.Length} samples into '{file.IqResultName}': done: {modeOperations.IsMeasurementDone()}");
}

modeOperations.ChangeResult(new Result(file.ResultName, ResultType.Result));
// Interpolation holes are evaluated left to right, so this line initiates, waits with a timeout of
// 10 and no notification collection, and only then asks whether the measurement is done.
Console.WriteLine($"Initiate into '{file.ResultName}': {modeOperations.Initiate()}; wait: {modeOperations.WaitForMeasurementComplete(10, null)}; done: {modeOperations.IsMeasurementDone()}");
modeOperations.GetSelectedPorts(out var selectedPorts);
Console.WriteLine($"selected ports: '{selectedPorts}'");
try
{
    // A one-bin spectrum is passed. Any exception is caught and only its message printed, so the
    // run goes on.
    modeOperations.AnalyzeSpectrumWaveform(new Spectrum<float>(new float[] { 0 }, 0, 1));
}
catch (Exception e)
{
    Console.WriteLine($"AnalyzeSpectrumWaveform refused: {e.Message}");
}

// The settings file path itself is handed to ImportGenerationConfiguration. Both calls print their
// returned status codes.
Console.WriteLine($"ConfigureFrequencyStartStop: {modeOperations.ConfigureFrequencyStartStop(string.Empty, 0, 1)}; ImportGenerationConfiguration: {modeOperations.ImportGenerationConfiguration(path)}");
var attenuation = byTag[AttributeTag.ExternalAttenuation.ToString()];
modeOperations.GetSelectorString(attenuation.SelectorDictionary, out var attenuationSelector);
// The attribute is reset in the driver by selector and identifier, and Update then reads back the
// value the driver now holds.
modeOperations.ResetAttribute(attenuationSelector, attenuation.Id);
attenuation.Update(driver);
Console.WriteLine($"external attenuation after ResetAttribute: {attenuation.ValueText}");

Section("Signal and results");
// The signal is switched to the name it already has.
modeOperations.ChangeSignalConfigurationName(file.SignalName, session);
Console.WriteLine($"signal '{modeOperations.ActiveSignalName}', current result '{modeOperations.CurrentResultName}'");
Console.WriteLine($"GetAllResults: {string.Join(", ", modeOperations.GetAllResults().Select(r => $"{r.DisplayName} ({r.ResultType})"))}");
// Two hand-built selector dictionaries show how keys and indices turn into selector strings, one
// for a slot result and one for a modulation offset.
foreach (var selector in new[] { new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 }, { "GSMslotResult", 1 } }, new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMModoffset", 2 } } })
{
    modeOperations.GetSelectorString(selector, out var value);
    Console.WriteLine($"selector for {string.Join(",", selector.Keys)}: {value}");
}

// A context is needed as the argument to Update. It is rebuilt afterward so that it reflects any
// groups the updates added or removed, and Visible and the panel builder use that newer list.
var context = AllAttributes();
measurements.ForEach(m => m.Update(driver, context));
context = AllAttributes();

foreach (var name in new[] { "ModAcc", "ORFS", "PvT" })
{
    // The indexer throws KeyNotFoundException if the factory created no measurement with this
    // short name.
    var m = measurement[name];
    Section(m.Name);
    Console.WriteLine($"enabled: {m.MeasurementEnabledAttribute.ValueText}; data capture: {string.Join(", ", m.GetDataCaptureConfigurationAttributesTag())}");
    foreach (var grouping in m.ResultsTablesGroupings)
    {
        Console.WriteLine($"  results '{grouping.Heading}':");
        // Only results that the Visible check passes against the current context are printed.
        grouping.Results.Where(Visible).ForEach(result => Console.WriteLine($"    {result.DisplayName} = {result.ValueText}"));
    }

    foreach (var collection in m.ResultCollections)
    {
        for (var index = 0; index < collection.Groups.Count; index++)
        {
            Console.WriteLine($"  slot {index}: {string.Join("; ", collection.Groups[index].Attributes.Select(result => $"{result.DisplayName} = {result.ValueText}"))}");
        }
    }

    foreach (var trace in m.Traces)
    {
        // Available is read through the IResult cast. The reference level part is printed only
        // when the trace names a reference level attribute.
        Console.WriteLine($"  trace '{trace.Label}' ({trace.SignalName}), available: {((IResult)trace).Available}{(trace.ReferenceLevelAttribute is null ? string.Empty : $", against {trace.ReferenceLevelAttribute.DisplayName} {trace.ReferenceLevelAttribute.ValueText}")}");
        trace.Attributes.ForEach(waveform => Console.WriteLine($"    {waveform.DisplayName}: {waveform.ValueText}{FirstPoints(waveform.Value)}"));
    }

    Console.WriteLine($"  default visible traces: {string.Join(", ", m.DefaultVisibleTraces.Select(trace => trace.Label))}");
}

Section("Settings panels");
// The builder is given the context rebuilt after the measurement updates.
var builder = new SettingsPanelBuilder(context);
var panel = factory.CreateSettingsPanel();
// The cast throws InvalidCastException if the mode panel lacks the multiple-measurement interface.
var modePanel = (NationalInstruments.InstrumentFramework.Plugin.IModeSettingsPanelMultipleMeasurements)panel;
Console.WriteLine($"{panel.ModeName} tier 1:");
Print(modePanel.CreatePersonalityTier1ViewModelAttributes(builder, byTag), "  ");
var triggerSection = new SettingsPanelViewModelAttributeBuilder();
// The callback prints the trigger type and force attributes through IDriverAttribute casts. It
// returns an object that prints the section's items when disposed, so only items added to
// triggerSection before that disposal appear.
panel.CreateTriggerSection(triggerSection, builder, byTag, (type, force) =>
{
    Console.WriteLine($"  trigger section ({((IDriverAttribute)type).DisplayName} {((IDriverAttribute)type).ValueText}, {((IDriverAttribute)force).DisplayName}):");
    return new Disposable(() => Print(triggerSection.Items, "    "));
});
// The four standard tier 2 pages come first, then the mode's additional pages, then each
// measurement's pages appended in the loop below.
var tier2 = new List<IInstrumentPanelsTierTwoListItem>
{
    InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem("Frequency", "Frequency", modePanel.CreateFrequencyTier2ViewModelAttributeListCreatorDelegate(builder, byTag, collections)),
    InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem("Amplitude", "Amplitude", modePanel.CreateAmplitudeTier2ViewModelAttributeListCreatorDelegate(builder, byTag, collections)),
    InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem("Bandwidth", "Bandwidth", modePanel.CreateBandwidthTier2ViewModelAttributeListCreatorDelegate(builder, byTag, collections)),
    InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem("Trigger", "Trigger", panel.CreateTriggerTier2ViewModelAttributeListCreatorDelegate(builder, byTag)),
};
tier2.AddRange(panel.CreateAdditionalModeTierTwoListItems(builder, byTag, collections));
foreach (var m in measurements)
{
    // Each measurement's panel is cast to the multiple-measurement interface. A panel of another
    // type throws InvalidCastException.
    var measurementPanel = (IMeasurementSettingsPanelMultipleMeasurements)m.SettingsPanel;
    Console.WriteLine($"{m.Name} tier 1:");
    Print(measurementPanel.CreateTier1ViewModelAttributes(builder, byTag, collections), "  ");
    tier2.AddRange(measurementPanel.CreateTierTwoListItems(builder, byTag, collections));
}

foreach (var item in tier2)
{
    Console.WriteLine($"tier 2 '{item.Label}':");
    // Each page's view models are created only here, when its creator delegate runs.
    Print(item.CreateViewModelAttributes(), "  ");
}

// Mode operations are disposed explicitly; the session and the container follow through their
// using declarations when the program ends.
modeOperations.Dispose();
Console.WriteLine("mode operations disposed");

void Write()
{
    // The order matches the write step under Measurement control: mode attributes and mode
    // collection attributes first, then each measurement.
    modeAttributes.Concat(modeCollections.SelectMany(c => c.AllAttributes)).ForEach(attribute => attribute.Write(driver));
    measurements.ForEach(m => m.Write(driver));
}

// Collects mode attributes, mode collection attributes, and each measurement's attributes,
// results, and attribute and result collection attributes, in that order, into a new list on each
// call.
List<IDriverAttribute> AllAttributes() => modeAttributes.Concat(modeCollections.SelectMany(c => c.AllAttributes))
    .Concat(measurements.SelectMany(m => m.Attributes.Concat(m.Results).Concat(m.AttributeCollections.Concat(m.ResultCollections).SelectMany(c => c.AllAttributes)))).ToList();

// Reads the captured context variable at call time, so results are checked against the list
// rebuilt after the measurement updates.
bool Visible(IDriverAttribute attribute)
{
    attribute.StateChecker.CheckState(context, null, out var visible, out _);
    return visible;
}

string Show(IDriverAttribute attribute)
{
    // Unlike Visible, this builds a full AllAttributes list on every call.
    attribute.StateChecker.CheckState(AllAttributes(), null, out var visible, out var enabled);
    return $"{attribute.Tag} = {attribute.ValueText} (visible {visible}, enabled {enabled})";
}

// Builds a read-write string attribute with immediate updates, keyed by the info's identifier. Its
// selector dictionary maps the info's selector name to 0, and the tag serves as both tag and
// display name.
IDriverAttribute HostAttribute(RFmxAttributeInfo attributeInfo, string defaultValue) => NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory.CreateStringAttribute(AttributeAccess.ReadWrite, UpdateBehavior.Immediate, attributeInfo.Id,
    new Dictionary<string, int> { { attributeInfo.SelectorName, 0 } }, false, false, attributeInfo.Tag, attributeInfo.Tag, string.Empty, new DefaultStateChecker(), defaultValue, true);

static void Apply(string name, IDriverAttribute attribute, JsonElement value)
{
    try
    {
        // JSON strings are used unquoted and other values as raw text. For example, "Normal"
        // becomes Normal, 12.5 becomes "12.5" and true becomes "true".
        var text = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        (attribute ?? throw new KeyNotFoundException("no attribute has this tag")).ValueText = text;
    }
    catch (Exception e) when (e is ArgumentException or FormatException or InvalidCastException or OverflowException or KeyNotFoundException or InvalidOperationException)
    {
        // Only the listed exception types are reported here; any other exception propagates and
        // ends the run.
        Console.WriteLine($"setting {name} = {value.GetRawText()} refused: {e.Message}");
    }
}

static string Tags(IEnumerable<IDriverAttribute> attributes) => string.Join(", ", attributes.Select(attribute => attribute.Tag));

static string FirstPoints(object waveform) => waveform switch
{
    AnalogWaveform<float> analog => $", first {string.Join(" ", analog.Samples.Take(3))}, dx {analog.Dx}",
    PointWaveform points => $", first {string.Join(" ", points.Points.Take(3))}",
    IEnumerable<GenericWaveform<ComplexSingle>> constellation => string.Concat(constellation.Select(c => $", '{c.Label}' first {string.Join(" ", c.Data.Take(3))}")),
    _ => string.Empty,
};

static void Print(IEnumerable<IViewModelAttribute> items, string indent)
{
    foreach (var item in items)
    {
        // A view model with children prints only its label in brackets. A leaf prints its row,
        // value and state. Children are indented two more spaces at each level.
        Console.WriteLine(item.Children.Count > 0
            ? $"{indent}[{item.Label}]"
            : $"{indent}row {item.Row}: {item.Label} = {item.Value} (visible {item.Visible}, enabled {item.Enabled})");
        Print(item.Children, indent + "  ");
    }
}

// Each heading is preceded by a blank line.
static void Section(string title) => Console.WriteLine($"{Environment.NewLine}== {title} ==");

sealed class Disposable(Action dispose) : IDisposable
{
    /// <summary>
    /// Runs the wrapped action on every Dispose call, so disposing twice runs it twice.
    /// </summary>
    public void Dispose() => dispose();
}

/// <summary>
/// Target of the settings file. Acquisition and IqSamples stay null when absent, IqSampleInterval
/// stays 0, and IqResultName defaults to "iq".
/// </summary>
sealed class SampleFile
{
    public string SignalName { get; set; } = string.Empty;

    public string ResultName { get; set; } = string.Empty;

    public string IqResultName { get; set; } = "iq";

    public Dictionary<string, JsonElement> Settings { get; set; } = new Dictionary<string, JsonElement>();

    /// <summary>
    /// Each key is a collection index tag, and each list entry holds the tag-to-value settings for
    /// the group at that position.
    /// </summary>
    public Dictionary<string, List<Dictionary<string, JsonElement>>> Collections { get; set; } = new Dictionary<string, List<Dictionary<string, JsonElement>>>();

    public SimulatedAcquisition Acquisition { get; set; }

    public ComplexSingle[] IqSamples { get; set; }

    public double IqSampleInterval { get; set; }
}
