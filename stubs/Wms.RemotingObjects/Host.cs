// Stand-in for the warehouse host's SDK: data flow results, print queue, settings and extension
// methods (Wms.RemotingObjects.*) and the printing interface (TranCon.Printing.Interface).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TranCon.Printing.Interface;

namespace Wms.RemotingObjects
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

namespace Wms.RemotingObjects.DataFlow
{
    public class ProcessShipmentArgs
    {
    }

    public class DataFlowError
    {
        public string Message { get; set; }
        public string Details { get; set; }
    }

    /// <summary>The result of a step: errors collected, or success.</summary>
    public class DataFlowObject<T>
    {
        public T Args { get; set; }
        public bool Success { get; private set; }
        public List<DataFlowError> Errors { get; } = new List<DataFlowError>();

        public DataFlowObject<T> AddError(string message) => AddError(message, null);

        public DataFlowObject<T> AddError(string message, string details)
        {
            Success = false;
            Errors.Add(new DataFlowError { Message = message, Details = details });
            return this;
        }

        public DataFlowObject<T> SetSuccessResult()
        {
            Success = Errors.Count == 0;
            return this;
        }
    }
}

namespace Wms.RemotingObjects.DocumentQueue
{
    public enum PrintJobType
    {
        PrintJobTypeShippingLabel
    }

    public class AddPrintJob
    {
        public DocumentTypeEnum DocumentType { get; set; }
        public string Label { get; set; }
        public string JobType { get; set; }
        public IDocumentSource DocumentSource { get; set; }
        public SerializableDictionary<string, string> Attributes { get; set; }
    }

    /// <summary>The host's print queue.</summary>
    public interface IAddPrintJob
    {
        void AddPrintJob(AddPrintJob printJob);
    }
}

namespace Wms.RemotingObjects.Printing
{
    public class LicenseOptions
    {
        public string PdfPrintNetCompany { get; set; }
        public string PdfPrintNetLicenseKey { get; set; }
    }
}

namespace Wms.RemotingObjects.ExtensionMethods
{
    public static class ExtensionMethods
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

        public static string ReverseString(this string value)
        {
            var characters = value.ToCharArray();
            Array.Reverse(characters);
            return new string(characters);
        }

        public static string Truncate(this string value, int maxLength) =>
            value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }
}

namespace Wms.RemotingObjects.Settings
{
    /// <summary>Base of a plug-in's settings: its public fields are the settings.</summary>
    public class SystemSettings
    {
        private readonly Dictionary<string, Func<Hashtable>> _validValueDelegates = new Dictionary<string, Func<Hashtable>>();

        protected void AddValidValueDelegate(string name, Func<Hashtable> validValues)
        {
            _validValueDelegates[name] = validValues;
        }

        /// <summary>The values a ValidValues name offers, as the host reads them for a dropdown.</summary>
        public Hashtable GetValidValues(string name) =>
            _validValueDelegates.TryGetValue(name, out var validValues) ? validValues() : null;

        /// <summary>Each member keyed by its [Description] text (its name where it has none).</summary>
        public static Hashtable GetEnumAsHashtable(Type enumType)
        {
            var table = new Hashtable();
            foreach (var field in enumType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                table[description?.Description ?? field.Name] = field.Name;
            }
            return table;
        }
    }
}

namespace Wms.RemotingObjects.Settings.MetaData
{
    public enum RenderingTypes
    {
        Text,
        Password
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : Attribute
    {
        public LabelAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RendererAttribute : Attribute
    {
        public RendererAttribute(RenderingTypes renderingType)
        {
            RenderingType = renderingType;
        }

        public RenderingTypes RenderingType { get; }
    }
}

namespace Wms.RemotingObjects.MetaData
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ValidValuesAttribute : Attribute
    {
        public ValidValuesAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ForceSelectionAttribute : Attribute
    {
        public ForceSelectionAttribute(bool forceSelection)
        {
            ForceSelection = forceSelection;
        }

        public bool ForceSelection { get; }
    }
}

namespace TranCon.Printing.Interface
{
    public enum DocumentTypeEnum
    {
        Pdf,
        Zpl
    }

    public interface IDocumentSource
    {
        byte[] GetData();
    }

    public class ByteArrayDocumentSource : IDocumentSource
    {
        private readonly byte[] _data;

        public ByteArrayDocumentSource(byte[] data)
        {
            _data = data;
        }

        public byte[] GetData() => _data;
    }
}
