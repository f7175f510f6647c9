/*
 * Builds the GSM ORFS result attributes, whose values are fetched through converters rather than
 * stored. The array form pairs a DoubleArrayAttribute with OrfsResultArrayAttributesConverter, and
 * the scalar form pairs a DoubleAttribute with OrfsResultAttributesConverter. Both are created
 * with result access, a selector builder over GSMSignal and GSMResult indices that start at 0, and
 * an attribute ID of 0, which both converters ignore because they read through mode operations.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;


namespace NationalInstruments.InstrumentFramework.RFmx.Gsm
{
    /// <summary>
    /// Provides an interface to create attributes.
    /// </summary>
    public class AttributeFactory : RFSigAn.AttributeFactory
    {
        /// <summary>
        /// Provides an interface to create ORFS result attributes.
        /// </summary>
        public static IRFmxAttribute CreateOrfsResultArrayAttribute(string label, string tag, string grouping, IStateChecker stateChecker,
            IUnitsChecker unitsChecker, MeasurementType measurementType, OrfsModulationAndSwitchingResultAttributeType resultAttributeType)
        {
            // The default value is an empty array, and the range checker spans negative to
            // positive infinity, so no fetched trace is rejected. Values are formatted to 2
            // significant digits.
            var attribute = new DoubleArrayAttribute(AttributeAccess.Result, UpdateBehavior.Immediately, 0, new DefaultSelectorStringBuilder(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }), true, true, label, tag,
                grouping, stateChecker, new double[0], 0.0, new NoCoercionStrategy(), unitsChecker,
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), 2, DoubleFormattingMode.SignificantDigits, true)
            {
                // The object initializer sets the converter, so a read runs
                // FetchModulationResultsArray or FetchSwitchingResultsArray and keeps only the
                // trace chosen by resultAttributeType.
                AttributeDataConverter = new OrfsResultArrayAttributesConverter(measurementType, resultAttributeType),
            };
            return attribute;
        }

        /// <summary>
        /// Provides an interface to create ORFS result attributes.
        /// </summary>
        public static IRFmxAttribute CreateOrfsResultAttribute(string label, string tag, string grouping, IStateChecker stateChecker,
            IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, MeasurementType measurementType)
        {
            // Unlike the array form, the range checker and formatter come from the caller, and the
            // default value is NaN.
            var attribute = new DoubleAttribute(AttributeAccess.Result, UpdateBehavior.Immediately, 0, new DefaultSelectorStringBuilder(new Dictionary<string, int> { { "GSMSignal", 0 }, { "GSMResult", 0 } }), true, true, label, tag, grouping,
                stateChecker, double.NaN, unitsChecker, rangeChecker, doubleFormatter, true)
            {
                // This converter returns the peak power that the fetch produces, not one of its
                // traces.
                AttributeDataConverter = new OrfsResultAttributesConverter(measurementType)
            };
            return attribute;
        }
    }
}
