// Stand-in for the warehouse host's SDK (Wms.RemotingObjects.ShippingLayers.Abstract): the base
// classes a shipping plug-in derives from, with the host's settings storage in a key=value file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Wms.RemotingObjects.DataFlow;
using Wms.RemotingObjects.Settings;

namespace Wms.RemotingObjects.ShippingLayers.Abstract
{
    public abstract class ShipperBase
    {
        protected ShipperInitInfo InitInfo { get; private set; }

        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string UniqueId { get; }
        public abstract Bitmap Logo48 { get; }
        public abstract Bitmap Logo64 { get; }
        public virtual bool SupportsRates => false;
        public virtual bool DimensionMandatory => false;
        public virtual string[] ColliSpecificationCodes => new string[0];

        public virtual void Initialize(ShipperInitInfo initInfo)
        {
            InitInfo = initInfo;
        }

        public abstract SystemSettings GetSettingsDirect();
        public virtual void OnSaveSettings()
        {
        }

        public abstract ShipmentBase NewShipment();
        public abstract bool VoidShipmentPackages(string[] trackingNumbers, byte[] customData, out string errors);
        public abstract int GetServiceLevels(out Services services);
        public virtual void ClearCache()
        {
        }

        /// <summary>Loads every public field of the settings from the settings file.</summary>
        protected void OnGetSettings(SystemSettings settings) => Load(settings, SettingFields(settings));

        /// <summary>Saves every public field of the settings to the settings file.</summary>
        protected void OnSaveSettings(SystemSettings settings) => Save(settings, SettingFields(settings));

        protected void OnGetSettingMember(FieldInfo field, SystemSettings settings) => Load(settings, new[] { field });

        protected void OnSaveSettingMember(FieldInfo field, SystemSettings settings) => Save(settings, new[] { field });

        /// <summary>Reads the settings file once and sets the fields it holds a value for.</summary>
        private void Load(SystemSettings settings, IEnumerable<FieldInfo> fields)
        {
            var values = ReadValues();
            foreach (var field in fields)
                if (values.TryGetValue(field.Name, out var text))
                    field.SetValue(settings, Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
        }

        /// <summary>Puts the fields' values among the file's other values and writes the file once.</summary>
        private void Save(SystemSettings settings, IEnumerable<FieldInfo> fields)
        {
            var values = ReadValues();
            foreach (var field in fields) values[field.Name] = Format(field.GetValue(settings));
            WriteValues(values);
        }

        private static IEnumerable<FieldInfo> SettingFields(SystemSettings settings) =>
            settings.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        private static string Format(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        private Dictionary<string, string> ReadValues()
        {
            var values = new Dictionary<string, string>();
            var path = InitInfo?.SettingsFile;
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return values;
            foreach (var line in File.ReadAllLines(path))
            {
                var at = line.IndexOf('=');
                if (at > 0 && !line.StartsWith("#")) values[line.Substring(0, at).Trim()] = line.Substring(at + 1);
            }
            return values;
        }

        private void WriteValues(Dictionary<string, string> values)
        {
            if (string.IsNullOrEmpty(InitInfo?.SettingsFile)) return;
            var comments = File.Exists(InitInfo.SettingsFile) ? File.ReadAllLines(InitInfo.SettingsFile).Where(l => l.StartsWith("#")) : new string[0];
            File.WriteAllLines(InitInfo.SettingsFile, comments.Concat(values.Select(v => v.Key + "=" + v.Value)).ToList());
        }
    }

    public abstract class ShipmentBase : Shipment
    {
        public ShipperBase Shipper { get; set; }
        public byte[] CustomData { get; set; }
        public List<Attachment> Documents { get; } = new List<Attachment>();
        public abstract Charge TotalCharge { get; protected set; }
        public abstract DataFlowObject<ProcessShipmentArgs> Process(DataFlowObject<ProcessShipmentArgs> dfObject);
        public abstract Services GetPossibleServices();
        public abstract PackageBase NewPackage();
    }

    public abstract class PackageBase
    {
        public abstract ShipmentBase Shipment { get; }
        public string OuterReference { get; set; }
        public string ColliSpecificationCode { get; set; }
        public PackageType PackageType { get; set; }
        public Dimensions Dimensions { get; set; } = new Dimensions();
        public decimal Weight { get; set; }
        public decimal CashAmount { get; set; }
        public string CashCurrency { get; set; }
        public References OrderReferences { get; set; } = new References();
        public List<DangerousItem> DangerousItems { get; set; } = new List<DangerousItem>();
        public List<PackingSlipLine> PackingSlipLines { get; set; } = new List<PackingSlipLine>();
        public string YourReference { get; set; }
        public string TrackingUrl { get; set; }
        public byte[] Label { get; set; }
        public byte[] LabelDuplicate { get; set; }
    }

    public abstract class ServiceBase
    {
        public abstract string Id { get; }
        public abstract string Name { get; }
        public abstract string Description { get; }
        public Charge TotalCharge { get; set; }
    }
}
