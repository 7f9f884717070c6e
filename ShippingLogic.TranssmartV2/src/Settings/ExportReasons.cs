using System.ComponentModel;

namespace ShippingLogic.TranssmartV2.Settings
{
    /// <summary>
    /// Reasons of export offered in the settings; the description is the value sent.
    /// </summary>
    public enum ExportReasons
    {
        [Description("Sale")]
        Sale,
        [Description("Gift")]
        Gift,
        [Description("Sample")]
        Sample,
        [Description("Return")]
        Return,
        [Description("Repair")]
        Repair,
        [Description("Other")]
        Other
    }
}
