/*
 * Groups dimensions and weights as decimals, with their units kept as separate strings (MassUom,
 * LinearUom, NettExplosiveMassUom) beside the numbers.
 */
namespace TranssmartV2.Api.Models
{
    public class Measurements
    {
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Length { get; set; }
        public decimal Weight { get; set; }
        public string MassUom { get; set; }
        public string LinearUom { get; set; }
        public decimal NettExplosiveMass { get; set; }
        public string NettExplosiveMassUom { get; set; }
    }
}
