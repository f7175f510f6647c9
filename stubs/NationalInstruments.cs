// Stand-in for the host's NationalInstruments base types: complex samples, waveforms and the
// collection extensions that the plug-in calls. Plain data holders; nothing here measures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments
{
    public struct ComplexSingle
    {
        public ComplexSingle(float real, float imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public float Real { get; set; }

        public float Imaginary { get; set; }

        public override string ToString() => $"({Real}, {Imaginary})";
    }

    /// <summary>Evenly sampled real waveform: samples, start time and sample interval.</summary>
    public class AnalogWaveform<T>
    {
        public AnalogWaveform(T[] samples, double x0, double dx)
        {
            Samples = samples;
            X0 = x0;
            Dx = dx;
        }

        public T[] Samples { get; }

        public double X0 { get; }

        public double Dx { get; }

        public string ChannelName { get; set; }
    }

    /// <summary>Evenly sampled complex (IQ) waveform.</summary>
    public class ComplexWaveform<T>
    {
        public ComplexWaveform(T[] samples, double dx)
        {
            Samples = samples;
            Dx = dx;
        }

        public T[] Samples { get; }

        public double Dx { get; }
    }

    /// <summary>Power spectrum: bins from a start frequency at a fixed increment.</summary>
    public class Spectrum<T>
    {
        public Spectrum(T[] data, double startFrequency, double frequencyIncrement)
        {
            Data = data;
            StartFrequency = startFrequency;
            FrequencyIncrement = frequencyIncrement;
        }

        public T[] Data { get; }

        public double StartFrequency { get; }

        public double FrequencyIncrement { get; }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        public static void RemoveWhere<T>(this ICollection<T> items, Func<T, bool> predicate)
        {
            foreach (var item in items.Where(predicate).ToList())
            {
                items.Remove(item);
            }
        }
    }
}
